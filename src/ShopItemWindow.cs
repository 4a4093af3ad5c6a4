/*
 * Fills a shop item panel from an Info struct, finding each sprite by child path. It swaps the
 * button's sprites and its click script by name. It writes the number and consume values as one
 * digit sprite per decimal place, and lays out the consume digits and unit from fixed spacings.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemWindow : MonoBehaviour
{
	public struct Info
	{
		public string iconSpriteName;
		public string buttonOnSpriteName;
		public string buttonOffSpriteName;
		public string buttonScriptName;
		public string titleSpriteName;
		public string explainSpriteName;
		public string consumeSpriteName;
		public string consumeUnitSpriteName;
		public bool isConsumeUnitRight;
		public int consume;
		public string numberSpriteName;
		public string unitSpriteName;
		public int number;
		public int consumeNumberSpace;
		public int consumeUnitSpace;
	}

	/// <summary>
	/// Name of the component added to the button last time, so the next SetInfo removes it before
	/// adding the new one; it is null until the first call.
	/// </summary>
	private string mOldButtonScriptName;



	public void SetInfo(Info info)
	{
		SetSpriteName(info.iconSpriteName, "icon");
		SetSpriteName(info.titleSpriteName, "title");
		SetSpriteName(info.explainSpriteName, "explain");

		UISprite consumeUnit = SetSpriteName(info.consumeUnitSpriteName, "consume/unit");

		UISprite button = SetSpriteName(info.buttonOffSpriteName, "button");

		UIButton uiButton = button.GetComponent<UIButton>();
		uiButton.normalSprite = info.buttonOffSpriteName;
		uiButton.hoverSprite = info.buttonOffSpriteName;
		uiButton.pressedSprite = info.buttonOnSpriteName;
		uiButton.disabledSprite = info.buttonOffSpriteName;

		if(mOldButtonScriptName != null) {
			Destroy(button.gameObject.GetComponent(mOldButtonScriptName));
		}
		button.gameObject.AddComponent(info.buttonScriptName);
		mOldButtonScriptName = info.buttonScriptName;

		List<UISprite> numbers = new List<UISprite>();
		SetNumber (info.number, "number/num", info.numberSpriteName, numbers);
		UISprite number = GetSprite ("number/unit");
		// The unit is hidden whenever the number has no digit sprite name, since SetNumber then
		// hides all of its digits too.
		if(info.numberSpriteName == null) {
			number.gameObject.SetActive(false);
		} else {
			SetSpriteName(info.unitSpriteName, number);
			number.gameObject.SetActive(true);
		}

		List<UISprite> consumes = new List<UISprite>();
		int consumeDigit = SetNumber (info.consume, "consume/num", info.consumeSpriteName, consumes);

		// With consumeUnitSpace 30 and consumeNumberSpace 20, three digits land at -30, -50 and
		// -70 with the unit at 0; in the other branch they land at 0, -20 and -40 with the unit at
		// -70.
		if(info.isConsumeUnitRight) {
			// 右位置固定
			Vector3 p = consumeUnit.transform.localPosition;
			p.x = 0;
			consumeUnit.transform.localPosition = p;

			// 左に向かって配置
			for(int i = 0; i < consumeDigit; i++) {
				Vector3 p2 = consumes[i].transform.localPosition;
				if(i == 0) {
					// 1桁目は単位から一定間隔空ける
					p2.x = - info.consumeUnitSpace;
				} else {
					// 2桁目は数字間の間隔で配置
					p2.x = - info.consumeUnitSpace - info.consumeNumberSpace * i;
				}
				consumes[i].transform.localPosition = p2;
			}
		} else {
			// 左に向かって配置
			for(int i = 0; i < consumeDigit; i++) {
				Vector3 p2 = consumes[i].transform.localPosition;
				p2 .x = - info.consumeNumberSpace * i;
				consumes[i].transform.localPosition = p2;
			}

			// 単位は右に寄せる
			Vector3 p = consumeUnit.transform.localPosition;
			p.x = -info.consumeUnitSpace - info.consumeNumberSpace * (consumeDigit - 1);
			consumeUnit.transform.localPosition = p;
		}
	}

	private int SetNumber(int number, string path, string spriteName, List<UISprite> sprites)
	{
		sprites.Clear();

		int i = 0;
		UISprite sprite = null;
		// Collects children path1, path2 and so on until one is missing, so digit slots must be
		// numbered without gaps.
		do {
			i++;
			string p = path + i;
			sprite = GetSprite(p);
			if(sprite != null) {
				sprites.Add(sprite);
			}
		} while(sprite != null);

		if(spriteName == null) {
			foreach(UISprite s in sprites) {
				s.gameObject.SetActive(false);
			}
			return 0;
		}

		bool isEnd = false;
		int digit = 0;
		// Writes digits from the ones place up, one per slot: 305 gives sprite names ending in 5,
		// 0 and 3 and returns 3, while 0 still shows one 0. Digits beyond the last slot are
		// dropped, and slots past the top digit are hidden.
		for(i = 0; i < sprites.Count; i++) {
			if(isEnd) {
				sprites[i].gameObject.SetActive(false);
			} else {
				sprites[i].spriteName = spriteName + number % 10;
				sprites[i].MakePixelPerfect();
				sprites[i].gameObject.SetActive(true);

				digit++;
				number /= 10;
				if(number == 0) {
					isEnd = true;
				}
			}
		}

		return digit;
	}

	private UISprite GetSprite(string path)
	{
		Transform t = transform.FindChild(path);
		// Returns null for a missing child; SetNumber relies on this to stop its search.
		if(t == null) {
			return null;
		}

		return t.GetComponent<UISprite>();
	}

	private UISprite SetSpriteName(string spriteName, string path)
	{
		UISprite sprite = GetSprite(path);
		sprite.spriteName = spriteName;
		// Resizes the sprite to the native size of its new image.
		sprite.MakePixelPerfect();

		return sprite;
	}

	private UISprite SetSpriteName(string spriteName, UISprite sprite)
	{
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();

		return sprite;
	}
}
