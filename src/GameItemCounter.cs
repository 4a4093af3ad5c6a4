using UnityEngine;
using System;

/// <summary>
/// Shows the time left of a sake or fue item in the field, and hides itself when it runs out.
/// </summary>
public class GameItemCounter : MonoBehaviour {
	[SerializeField]
	private UILabel timeLabel = null;

	private GameManager gm;
	private DateTime endTime;

	public void Setup(int id, DateTime startTime)
	{
		gm = GameObject.Find("Main").GetComponent<GameManager>();
		endTime = GameUtil.GetItemValidTime(id, startTime);
		gameObject.SetActive(true);
		UpdateTime();
	}

	// Update is called once per frame
	void Update()
	{
		UpdateTime();
	}

	private void UpdateTime()
	{
		// Seconds are rounded up, so 00:00 never shows while the item still works.
		int rest = (int)Math.Ceiling((endTime - gm.timeManager.nowDateTime).TotalSeconds);
		if(rest <= 0) {
			gameObject.SetActive(false);
			return;
		}
		timeLabel.text = string.Format("{0:D2}:{1:D2}", rest / 60, rest % 60);
	}
}
