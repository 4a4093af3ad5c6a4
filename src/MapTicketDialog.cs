/*
 * Builds ticket dialog content: a text label plus a nine-place count made of one sprite per
 * decimal place. Setup sets the message and count together. The count is capped at 999,999,999,
 * each place is shown only when the number reaches it, and each digit is written into its sprite's
 * name.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class MapTicketDialog : MonoBehaviour {
    [SerializeField]
    private UILabel label;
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

	void Start () {

	}
	
	void Update () {
	
	}

    public void Setup(string s, int num)
    {
        label.text = s;
        SetNum(num);
    }

    /// <summary>
    /// Each digit is (num / 10^k) % 10. For example, 4096 gives 4, 0, 9, 6 and shows places up to
    /// thousands. The ones sprite is never hidden, so 0 shows a single 0.
    /// </summary>
    private void SetNum(int num) {
		if (num >= 1000000000) {
			num = 999999999;
		}
		int n8 = (num / 100000000) % 10;
		int n7 = (num / 10000000) % 10;
		int n6 = (num / 1000000) % 10;
		int n5 = (num / 100000) % 10;
		int n4 = (num / 10000) % 10;
		int n3 = (num / 1000) % 10;
		int n2 = (num / 100) % 10;
		int n1 = (num / 10) % 10;
		int n0 = (num / 1) % 10;
		num100000000.gameObject.SetActive(num >= 100000000);
		num10000000.gameObject.SetActive(num >= 10000000);
		num1000000.gameObject.SetActive(num >= 1000000);
		num100000.gameObject.SetActive(num >= 100000);
		num10000.gameObject.SetActive(num >= 10000);
		num1000.gameObject.SetActive(num >= 1000);
		num100.gameObject.SetActive(num >= 100);
		num10.gameObject.SetActive(num >= 10);

        // Sprite names carry the digit as _0 followed by one digit; the regex swaps in the new
        // digit and keeps the rest of the name.
        Regex regex = new Regex("_0\\d");
        num100000000.spriteName = regex.Replace(num100000000.spriteName, "_0" + n8);
        num10000000.spriteName = regex.Replace(num10000000.spriteName, "_0" + n7);
        num1000000.spriteName = regex.Replace(num1000000.spriteName, "_0" + n6);
        num100000.spriteName = regex.Replace(num100000.spriteName, "_0" + n5);
        num10000.spriteName = regex.Replace(num10000.spriteName, "_0" + n4);
        num1000.spriteName = regex.Replace(num1000.spriteName, "_0" + n3);
        num100.spriteName = regex.Replace(num100.spriteName, "_0" + n2);
        num10.spriteName = regex.Replace(num10.spriteName, "_0" + n1);
        num1.spriteName = regex.Replace(num1.spriteName, "_0" + n0);
    }
}
