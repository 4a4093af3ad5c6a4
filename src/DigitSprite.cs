/*
 * Shows an integer across up to nine fixed digit sprites set in the inspector, one per decimal
 * place. SetNum caps the value and takes each place's digit by division and modulo. It writes each
 * digit into that sprite's name and hides places above the number's highest digit, so no leading
 * zeros appear.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class DigitSprite : MonoBehaviour {
	[SerializeField]
	private UISprite num100000000;
	[SerializeField]
	private UISprite num10000000;
	[SerializeField]
	private UISprite num1000000;
	[SerializeField]
	private UISprite num100000;
	[SerializeField]
	private UISprite num10000;
	[SerializeField]
	private UISprite num1000;
	[SerializeField]
	private UISprite num100;
	[SerializeField]
	private UISprite num10;
	[SerializeField]
	private UISprite num1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	// 数値のスプライト送り（9桁まで対応）
	public void SetNum(int num)
	{
		// Values of ten digits or more are capped at nine nines, the largest the nine sprites can
		// show.
		if(num >= 1000000000) {
			num = 999999999;
		}

		// Each place is (num / place) % 10; e.g. 4072 gives thousands 4, hundreds 0, tens 7 and
		// ones 2.
		int l100000000 = (num / 100000000) % 10;
		int l10000000 = (num / 10000000) % 10;
		int l1000000 = (num / 1000000) %10;
		int l100000 = (num / 100000) % 10;
		int l10000 = (num / 10000) % 10;
		int l1000 = (num / 1000) % 10;
		int l100 = (num / 100) % 10;
		int l10 = (num / 10) % 10;
		int l1 = (num / 1) % 10;

		Regex reg = new Regex("_0\\d");
		// The ones sprite is never hidden, so zero shows as a single 0.
		num1.spriteName = reg.Replace(num1.spriteName, "_0" + l1);
		
		// Places are filled from low to high and stop at the first unassigned slot, so a shorter
		// display only needs its lower slots set.
		if(num10 == null) { return; }
		// A place is shown only once num reaches its value, e.g. 72 shows tens and ones but hides
		// hundreds and above.
		num10.gameObject.SetActive(num >= 10);
		num10.spriteName = reg.Replace(num10.spriteName, "_0" + l10);
		if(num100 == null) { return; }
		num100.gameObject.SetActive(num >= 100);
		num100.spriteName = reg.Replace(num100.spriteName, "_0" + l100);
		if(num1000 == null) { return; }
		num1000.gameObject.SetActive(num >= 1000);
		num1000.spriteName = reg.Replace(num1000.spriteName, "_0" + l1000);
		if(num10000 == null) { return; }
		num10000.gameObject.SetActive(num >= 10000);
		num10000.spriteName = reg.Replace(num10000.spriteName, "_0" + l10000);
		if(num100000 == null) { return; }
		num100000.gameObject.SetActive(num >= 100000);
		num100000.spriteName = reg.Replace(num100000.spriteName, "_0" + l100000);
		if(num1000000 == null) { return; }
		num1000000.gameObject.SetActive(num >= 1000000);
		num1000000.spriteName = reg.Replace(num1000000.spriteName, "_0" + l1000000);
		if(num10000000 == null) { return; }
		num10000000.gameObject.SetActive(num >= 10000000);
		num10000000.spriteName = reg.Replace(num10000000.spriteName, "_0" + l10000000);
		if(num100000000 == null) { return; }
		num100000000.gameObject.SetActive(num >= 100000000);
		num100000000.spriteName = reg.Replace(num100000000.spriteName, "_0" + l100000000);
	}
}
