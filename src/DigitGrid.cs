/*
 * Shows a non-negative integer as a row of digit sprites in a grid, cloning a template sprite for
 * each extra digit and reusing the clones across calls. SetNum updates the digits at once but
 * defers the grid's relayout to the next Update through a one-shot delegate, so the layout runs
 * after the new sprites are active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class DigitGrid : MonoBehaviour {
	[SerializeField]
	private UISprite numberPrefab;

	private UIGrid grid;

	private List<UISprite> numberList = new List<UISprite>();

	private delegate void UpdateDelegate();
	/// <summary>
	/// Actions queued for the next frame; RunUpdateOnce calls them once and then clears the field.
	/// </summary>
	private UpdateDelegate UpdateOnce;

	// Use this for initialization
	void Awake () {
		grid = GetComponent<UIGrid>();
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		RunUpdateOnce();
	}

	private void RunUpdateOnce()
	{
		if(UpdateOnce == null) {
			return;
		}
		UpdateOnce();
		UpdateOnce = null;
	}

	public void SetNum(int num)
	{
		numberPrefab.gameObject.SetActive(false);
		foreach(UISprite sprite in numberList) {
			sprite.gameObject.SetActive(false);
		}

		// Digits are split off lowest first and then reversed, e.g. 305 gives 5,0,3 and then
		// 3,0,5. Zero is handled on its own because the loop would add nothing for it.
		List<int> numList = new List<int>();
		if (num == 0)
		{
			numList.Add(0);
		}
		else
		{
			while (num > 0)
			{
				numList.Add(num % 10);
				num /= 10;
			}
			numList.Reverse();
		}

		for(int i = 0; i < numList.Count; i ++) {
			// Clones beyond the digit count stay hidden by the loop above, so a shorter number
			// leaves the extra clones inactive.
			UISprite sprite = (i < numberList.Count) ? numberList[i] : CreateSprite();
			SetupSprite(sprite, numList[i]);
		}

		// Repeated SetNum calls in one frame add Reposition several times; all of them run
		// together on the next Update.
		UpdateOnce += Reposition;
	}

	private void Reposition()
	{
		grid.repositionNow = true;
	}

	private UISprite CreateSprite()
	{
		UISprite sprite = (UISprite)Instantiate(numberPrefab);
		sprite.transform.parent = numberPrefab.transform.parent;
		sprite.transform.localScale = numberPrefab.transform.localScale;
		sprite.gameObject.SetActive(true);
		numberList.Add(sprite);
		return sprite;
	}

	private void SetupSprite(UISprite sprite, int n)
	{
		// Rewrites each '_0' plus digit in the template's name; the template itself is never
		// renamed, so the pattern is always there to replace.
		Regex reg = new Regex("_0\\d");
		sprite.spriteName = reg.Replace(numberPrefab.spriteName, "_0" + n);
		sprite.gameObject.SetActive(true);
	}
}
