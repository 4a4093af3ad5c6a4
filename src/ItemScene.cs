using UnityEngine;

/// <summary>
/// Lists the sake and fue items with the player's counts. Using a held one takes one from its
/// count and goes to the field, which starts it from GameManager.useItem.
/// </summary>
public class ItemScene : AdjustTimeScene {

	[System.NonSerialized]
	public static string prevSceneName;

	/// <summary>Grid of sake items.</summary>
	[SerializeField]
	private UIGrid sakeGrid = null;

	/// <summary>Grid of fue items.</summary>
	[SerializeField]
	private UIGrid fueGrid = null;

	/// <summary>Row copied for each item (named "Item" + id): a button with Name and Num labels.</summary>
	[SerializeField]
	private UIButton itemPrefab = null;

	public override void SceneInit()
	{
		base.SceneInit();
		// Tutorial: the tutorial item is held once, as when the section is first reached (also on a resume).
		if (isTutorial)
		{
			UserData.GetItem(TutorialController.TUTORIAL_ITEM_ID).num = 1;
		}
		SetList(sakeGrid, ItemMasterData.TYPE_SAKE);
		SetList(fueGrid, ItemMasterData.TYPE_FUE);

		// Tutorial: only the tutorial's item can be used, after its window.
		if (isTutorial)
		{
			SetEnabledButtons(false);
			tc.OpenWindow(TutorialMessageMasterData.STEP_ITEM2, OnCloseTutorialWindow);
		}
	}

	private void OnCloseTutorialWindow()
	{
		UIButton button = fueGrid.transform.Find("Item" + TutorialController.TUTORIAL_ITEM_ID).GetComponent<UIButton>();
		tc.SetArrowParent(button.transform);
		tc.SetVisibleArrow(true);
		tc.SetArrowPosition(TutorialController.POSITION_ITEM2);
		button.isEnabled = true;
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

	private void SetList(UIGrid grid, int type)
	{
		foreach (ItemMasterData data in ItemMaster.GetItemsByType(type))
		{
			// A copy for the click callback, since the loop variable is shared in this C# version.
			ItemMasterData item = data;
			int num = UserData.GetItem(item.id).num;

			UIButton button = (UIButton)Instantiate(itemPrefab);
			button.name = "Item" + item.id;
			button.transform.parent = grid.transform;
			button.transform.localScale = itemPrefab.transform.localScale;
			button.gameObject.SetActive(true);
			button.transform.Find("Name").GetComponent<UILabel>().text = item.name;
			button.transform.Find("Num").GetComponent<UILabel>().text = num.ToString();
			// Items not held are listed but cannot be used.
			button.isEnabled = num > 0;
			button.onClick.Add(new EventDelegate(() => OnItemClick(item)));
		}
		grid.repositionNow = true;
	}

	private void OnItemClick(ItemMasterData item)
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		UseItem(item);

		// Tutorial: step 9 is saved with its window, and the field goes on from there.
		if (isTutorial)
		{
			SetEnabledButtons(false);
			tc.ResetArrow();
			tc.OpenWindow(TutorialMessageMasterData.STEP_ITEM3, GotoGame);
			return;
		}
		GotoGame();
	}

	private void UseItem(ItemMasterData item)
	{
		UserData.GetItem(item.id).num--;
		SaveDataManager.SaveUser(DataManager.userData);
		gm.useItem = item;
	}

	private void GotoGame()
	{
		SceneController.GetInstance().ChangeScene("GameScene");
	}

	public void OnBackClick()
	{
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SceneController.GetInstance().BackScene(false);
	}
}
