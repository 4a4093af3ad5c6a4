/*
 * Builds one scrolling column of five title-and-body label pairs from TextMaster texts. Each time
 * the panel is enabled, it scrolls so the section chosen by SetViewTop sits at the top. Labels are
 * cloned from a template and built only on the first enable; later enables just reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingUserPolicy : MonoBehaviour
{
	public enum VIEW_TOP
	{
		USER_POLICY,
		PRIVACY_POLICY,
		ACT_ON_SETTLEMENT,
		LICENSE,
		ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS,
	}

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UILabel labelPrefab;

	/// <summary>
	/// Ten labels, in the order title then body for each section, so section n's title is at index
	/// 2n.
	/// </summary>
	private List<UILabel> labels = new List<UILabel>();

	private VIEW_TOP viewTop;

	/// <summary>
	/// Y of the first label, used as the scroll origin by Reposition.
	/// </summary>
	private float y0;

	private void Start()
	{
	
	}

	private void Update()
	{

	}

	private void OnEnable()
	{
		if(labels.Count == 0) {
			Setup();
		}
		Reposition();
	}

	public void Setup()
	{
		labels.Clear();

		// ユーザー規約
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_SETTING_USER_POLICY_TITLE", null)));
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_USER_POLICY", null)));

		// プライバシーポリシー
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_SETTING_PRIVACY_POLICY_TITLE", null)));
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_PRIVACY_POLICY", null)));

		// 資金決済法
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_SETTING_ACT_ON_SETTLEMENT_TITLE", null)));
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_ACT_ON_SETTLEMENT", null)));

		// ライセンス
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_SETTING_LICENSE_TITLE", null)));
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_LICENSE", null)));

		// 特定商取引に関する法律
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_SETTING_ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS_TITLE", null)));
		labels.Add(CreateLabel(TextMaster.GetText("TEXT_ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS", null)));

		// Every clone starts at the template position, so the first label keeps it and the rest
		// stack downward, with a gap of 10 after a title (even index) and 20 after a body. With y0
		// = 0, a 30-high title puts its body at -40, and a 200-high body puts the next title at
		// -260.
		y0 = labels[0].transform.localPosition.y;
		float y = y0;
		for(int i = 0; i < labels.Count; i++) {
			UILabel label = labels[i];

			Vector3 localPosition = label.transform.localPosition;
			localPosition.y = y;
			label.transform.localPosition = localPosition;

			y -= (label.height + (i % 2 == 0 ? 10 : 20));
		}
	}

	public void SetViewTop(VIEW_TOP viewTop)
	{
		this.viewTop = viewTop;
	}

	private void Reposition()
	{
		float y = labels[0].transform.localPosition.y;

		if(viewTop == VIEW_TOP.PRIVACY_POLICY) {
			y = labels[2].transform.localPosition.y;
		}
		if(viewTop == VIEW_TOP.ACT_ON_SETTLEMENT) {
			y = labels[4].transform.localPosition.y;
		}
		if (viewTop == VIEW_TOP.LICENSE) {
			y = labels [6].transform.localPosition.y;
		} 
		if(viewTop == VIEW_TOP.ACT_ON_SPECIFIED_COMMERCIAL_TRANSACTIONS) {
			y = labels[8].transform.localPosition.y;
		}

		Vector3 position = scrollView.transform.localPosition;
		// Moves the scroll content up by the section's distance below the first label; a title at
		// -260 with y0 = 0 gives y = 260.
		position.y = -y + y0;

		Utility.SetScrollViewPosition(scrollView, position);
	}

	private UILabel CreateLabel(string text)
	{
		UILabel label = Instantiate(labelPrefab) as UILabel;

		// Clones share the template's parent, scale and position; Setup then sets each y.
		label.transform.parent = labelPrefab.transform.parent;
		label.transform.localScale = labelPrefab.transform.localScale;
		label.transform.localPosition = labelPrefab.transform.localPosition;

		label.text = text;

		label.gameObject.SetActive(true);
		label.ResizeCollider();

		return label;
	}
}
