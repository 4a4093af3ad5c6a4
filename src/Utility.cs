using UnityEngine;

/// <summary>
/// Small helpers shared by the scenes.
/// </summary>
public class Utility
{
	/// <summary>
	/// Picks an index at random in proportion to the weights; zero weights are never picked.
	/// </summary>
	public static int Choose(float[] rates)
	{
		float total = 0f;
		foreach (float rate in rates)
		{
			total += rate;
		}

		float value = Random.value * total;
		for (int i = 0; i < rates.Length; i++)
		{
			if (rates[i] > 0f && value < rates[i])
			{
				return i;
			}
			value -= rates[i];
		}

		// Rounding can leave the value just past the last weight: the last index with a weight wins.
		for (int i = rates.Length - 1; i >= 0; i--)
		{
			if (rates[i] > 0f)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// True when the id is one of the ids.
	/// </summary>
	public static bool IsOverlap(int id, int[] ids)
	{
		return System.Array.IndexOf(ids, id) >= 0;
	}

	/// <summary>
	/// Moves the scroll view's contents so that the given position is shown.
	/// </summary>
	public static void SetScrollViewPosition(UIScrollView scrollView, Vector3 position)
	{
		scrollView.transform.localPosition = position;
	}
}
