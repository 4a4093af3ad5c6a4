/*
 * Controls the scene's background images, water tint, dim mask and pot object, and exposes the
 * most recent instance through a static accessor set in Awake. SetBg loads a prefecture's
 * background images and water color from the master table. The show and hide methods switch the
 * pot and background between views.
 */
using UnityEngine;

public class PotBgController : MonoBehaviour {

	[SerializeField]
	private GameObject bg;
	[SerializeField]
	private SpriteRenderer bgSprite;
	[SerializeField]
	private SpriteRenderer bgTopSprite;
	public Pot pot;
	public SpriteRenderer waterSprite;
	public UITexture mask;

	private static PotBgController instance;
	/// <summary>
	/// Id of the background already applied; it starts at 0, so the first SetBg call with any other
	/// id loads.
	/// </summary>
	private int prefectureId;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static PotBgController GetInstance()
	{
		return instance;
	}

	public void SetActive(bool b)
	{
		pot.gameObject.SetActive(b);
		bg.SetActive(b);
		if(b) {
			pot.Setup(false, -1);
		}
	}

	public void SetBg(int id)
	{
		// Asking for the same prefecture again skips the reload, and the water keeps its current
		// alpha.
		if(id == prefectureId) {
			return;
		}

		PrefectureMasterData prefecture = PrefectureMaster.GetPrefecture(id);
		SetWaterColor(prefecture.waterR, prefecture.waterG, prefecture.waterB);
		// The new color has full alpha, so alpha is set back to 0 straight after, which also hides
		// the water.
		SetWaterAlpha(0f);
		SetBgSprite(bgSprite, prefecture.bg);
		SetBgSprite(bgTopSprite, prefecture.bgTop);
		prefectureId = id;
	}

	private void SetBgSprite(SpriteRenderer sr, string name)
	{
		Sprite sprite = Resources.Load<Sprite>("Prefabs/Bg/" + name);
		// Assigns a copy of the loaded sprite rather than the asset itself.
		sr.sprite = (Sprite)Instantiate(sprite);
	}

	/// <summary>
	/// Clamps to 0..1, and exactly 0 hides the water object instead of drawing it transparent; e.g.
	/// -0.2 becomes 0 and hides it.
	/// </summary>
	public void SetWaterAlpha(float a)
	{
		if(a < 0f) {
			a = 0f;
		}

		if(a > 1f) {
			a = 1f;
		}

		if(a == 0f) {
			waterSprite.gameObject.SetActive(false);
		} else {
			waterSprite.gameObject.SetActive(true);
			Color color = waterSprite.color;
			color.a = a;
			waterSprite.color = color;
		}
	}

	private void SetWaterColor(float r, float g, float b)
	{
		waterSprite.color = new Color(r, g, b);
	}

	public void SetMask(bool b)
	{
		Color color = mask.color;
		color.a = (b ? 0.5f : 0f);
		mask.color = color;
	}

	public void SetActivePot(bool b)
	{
		pot.gameObject.SetActive(b);
	}

	/// <summary>
	/// Showing the background also dims the mask and hides the pot that SetActive had just shown;
	/// hiding does the reverse and leaves the pot visible.
	/// </summary>
	public void SetActiveBg(bool b)
	{
		SetActive(b);
		SetMask(b);
		SetActivePot(! b);
	}

	public void ResetPotPosition()
	{
		Transform t = pot.gameObject.transform;
		Vector3 pos = t.localPosition;
		pos.y = -590f;
		t.localPosition = pos;
	}
}
