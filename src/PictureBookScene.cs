using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picture book: every creature by number; caught ones show name, stars and count, the others show
/// as not found. Opening it marks the catches seen; a caught one opens its detail.
/// </summary>
public class PictureBookScene : AdjustTimeScene
{
	[System.NonSerialized]
	public static string prevSceneName;

	/// <summary>Cell template; one copy per creature goes under the grid.</summary>
	[SerializeField]
	private GameObject cellPrefab = null;

	/// <summary>Grid of the cells.</summary>
	[SerializeField]
	private UIGrid grid = null;

	/// <summary>Detail contents, shown in DialogL.</summary>
	[SerializeField]
	private GameObject detail = null;

	/// <summary>Back button.</summary>
	[SerializeField]
	private UIButton backButton = null;

	/// <summary>Cells in number order.</summary>
	private List<UIButton> cells = new List<UIButton>();

	public override void SceneInit()
	{
		base.SceneInit();

		foreach (TsuchinokoMasterData data in TsuchinokoMaster.GetTsuchinokos())
		{
			cells.Add(CreateCell(data));
		}
		grid.repositionNow = true;

		// Every catch is seen now, so the field's new icon goes.
		foreach (TsuchinokoCaptureInfo info in user.tsuchinokoCountInfos)
		{
			info.isPictureBook = true;
		}
		SaveDataManager.SaveUser(user);
	}

	public override void SceneStart()
	{
		base.SceneStart();

		// Tutorial: the first creature's detail, then back.
		if (isTutorial)
		{
			SetEnabledButtons(false);
			tc.OpenWindow(TutorialMessageMasterData.STEP_PICTURE_BOOK2, OnCloseTutorialWindow);
		}
	}

	private void OnCloseTutorialWindow()
	{
		tc.SetArrowParent(cells[0].transform);
		tc.SetVisibleArrow(true);
		tc.SetArrowPosition(TutorialController.POSITION_PICTURE_BOOK2);
		cells[0].isEnabled = true;
	}

	public override void SceneDestroy()
	{
		base.SceneDestroy();
		Destroy(gameObject);
	}

	public override string GetPrevSceneName()
	{
		return prevSceneName;
	}

	public override void SetPrevSceneName(string name)
	{
		prevSceneName = name;
	}

	private UIButton CreateCell(TsuchinokoMasterData data)
	{
		GameObject cell = (GameObject)Instantiate(cellPrefab);
		cell.name = string.Format("{0:D2}", data.no);
		cell.transform.parent = grid.transform;
		cell.transform.localScale = Vector3.one;
		cell.SetActive(true);

		int count = UserData.GetTsuchinokoCount(data.id);
		SetText(cell.transform, "No", string.Format("No.{0:D2}", data.no));
		cell.transform.Find("Found").gameObject.SetActive(count > 0);
		cell.transform.Find("NotFound").gameObject.SetActive(count == 0);

		UIButton button = cell.GetComponent<UIButton>();
		if (count == 0)
		{
			return button;
		}
		SetImages(cell.transform.Find("Found"), data);
		SetText(cell.transform, "Found/Count", count.ToString());
		button.onClick.Add(new EventDelegate(() => OnSelect(data)));
		return button;
	}

	private void SetImages(Transform t, TsuchinokoMasterData data)
	{
		t.Find("Image").GetComponent<UI2DSprite>().sprite2D = GameUtil.LoadTsuchinoko(data.id);
		t.Find("Name").GetComponent<UISprite>().spriteName = GameUtil.GetTsuchinokoNameSpriteName(data.id);
		t.Find("Star").GetComponent<UISprite>().spriteName = GameUtil.GetTsuchinokoStarSpriteName(data.type);
	}

	private void SetText(Transform t, string path, string text)
	{
		t.Find(path).GetComponent<UILabel>().text = text;
	}

	/// <summary>
	/// Opens the detail of a caught creature.
	/// </summary>
	private void OnSelect(TsuchinokoMasterData data)
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);

		Transform t = detail.transform;
		SetImages(t, data);
		SetText(t, "NameText", data.name);
		SetText(t, "Feature", data.feature);
		SetText(t, "Birthplace", data.birthplace);
		SetText(t, "Stature", data.stature);
		SetText(t, "Weight", data.weight);
		SetText(t, "Description", data.description);
		OpenDialogL(detail, OnCloseDetail);
	}

	private void OnCloseDetail(Dialog.RESULT result)
	{
		if (isTutorial)
		{
			tc.ResetArrow();
			cells[0].isEnabled = false;
			tc.OpenWindow(TutorialMessageMasterData.STEP_PICTURE_BOOK3, OnCloseTutorialWindow2);
		}
	}

	private void OnCloseTutorialWindow2()
	{
		backButton.isEnabled = true;
	}

	public void OnBackClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SetEnabledButtons(false);
		SceneController.GetInstance().BackScene(false);
	}
}
