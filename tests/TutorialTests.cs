/*
 * Drives the game's tutorial end to end through a GameRun harness, tapping UI object paths and
 * asserting the step each tutorial window reports. CloseWindow waits for a window, reads the
 * controller's step, pages through and closes it. Catch taps field creatures until the summed
 * catch count rises by a given amount, and ToTutorialField goes from the title screen into the
 * field. The first test checks the window steps from 1 up to 16 in order, then the saved user. The
 * second starts from a save at step 9 and expects play to resume at step 7.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	private const string WINDOW = "UI Root/TutorialController/Window";

	/// <summary>Reads the open tutorial window to its end and closes it; returns its step.</summary>
	private static int CloseWindow(GameRun game)
	{
		// A window with a single page may show only Close, so either button counts as open; this
		// fails after 5 seconds.
		game.RunUntil(() => game.IsActive(WINDOW + "/Next") || game.IsActive(WINDOW + "/Close"), 5f, "no tutorial window");
		// The step is read before paging, so the result is the step at the moment the window
		// opened, not after closing it.
		int step = TutorialController.GetInstance().GetStep();
		while (game.IsActive(WINDOW + "/Next")) game.Tap(WINDOW + "/Next");
		game.Tap(WINDOW + "/Close");
		game.Run(1f);
		return step;
	}

	/// <summary>Taps the field's creatures until the given number more are caught.</summary>
	private static void Catch(GameRun game, int count)
	{
		// The target is the current total plus count, e.g. a total of 4 with count 3 gives 7; the
		// check uses >=, so catching more than asked still ends the wait.
		int caught = DataManager.userData.tsuchinokoCountInfos.Sum(c => c.count) + count;
		game.RunUntil(() =>
		{
			// Every creature on the field is tapped on each pass, then half a second passes before
			// the total is checked again, for up to 120 seconds.
			foreach (FieldTsuchinoko t in game.Find("UI Root/GameScene/Field").GetComponentsInChildren<FieldTsuchinoko>()) UICamera.Tap(t.gameObject);
			game.Run(0.5f);
			return DataManager.userData.tsuchinokoCountInfos.Sum(c => c.count) >= caught;
		}, 120f, "creatures not caught");
	}

	private static void ToTutorialField(GameRun game)
	{
		game.ToTitle();
		game.Tap();
		game.Run(1f);
		// Accepting this dialog starts the tutorial, as the restart test's label check shows.
		game.Tap("UI Root/Dialog/DialogS/Contents/Yes");
		game.RunUntil(() => game.IsActive("UI Root/GameScene"), 5f, "no field");
	}

	[Fact]
	public void TheWholeTutorialFromTheFirstCatchToThePresents()
	{
		using (var game = new GameRun())
		{
			System.Environment.SetEnvironmentVariable("LOCATION", "34.69,135.5");
			ToTutorialField(game);
			Assert.Equal(1, CloseWindow(game));
			// Step 1 also shows the Finger object under the tutorial controller.
			Assert.True(game.IsActive("UI Root/TutorialController/Finger"));
			Catch(game, 1);
			Assert.Equal(2, CloseWindow(game));
			game.Tap("UI Root/Dialog/DialogM/Bg");
			Assert.Equal(3, CloseWindow(game));

			game.Tap("UI Root/GameScene/TopButtons/ShopButton");
			game.Run(3f);
			// No window reports step 4 here; opening the shop leads from step 3 to step 5.
			Assert.Equal(5, CloseWindow(game));
			Assert.Equal(20, UserData.GetOmanjyuItem().num);
			game.Tap("UI Root/ShopScene/tatebue");
			game.Run(1f);
			game.Tap("UI Root/Dialog/DialogL/Contents/List/ScrollView/Item3/button");
			game.Run(1f);
			game.Tap("UI Root/Dialog/DialogL/Contents/Detail/Yes");
			Assert.Equal(6, CloseWindow(game));
			// The purchase leaves exactly one of the tutorial item.
			Assert.Equal(1, UserData.GetItem(TutorialController.TUTORIAL_ITEM_ID).num);
			game.Tap("UI Root/Dialog/DialogS/Bg");
			game.Run(1f);
			game.Run(1f);
			game.Tap("UI Root/Dialog/DialogL/Bg");
			game.Tap("UI Root/ShopScene/back");
			game.Run(3f);

			Assert.Equal(7, CloseWindow(game));
			game.Tap("UI Root/GameScene/TopButtons/ItemButton");
			Assert.Equal(8, CloseWindow(game));
			game.Tap("UI Root/ItemScene/FueList/Item" + TutorialController.TUTORIAL_ITEM_ID);
			Assert.Equal(9, CloseWindow(game));
			game.Run(1f);
			Assert.Equal(10, CloseWindow(game));
			Assert.True(game.IsActive("UI Root/GameScene/FrontObjects/BottomObjects/FueCounter"));
			// Using the item brings up FueCounter, and three more catches are then needed to reach
			// step 11.
			Catch(game, 3);

			Assert.Equal(11, CloseWindow(game));
			game.Tap("UI Root/GameScene/TopButtons/PictureBookButton");
			game.Run(2f);
			Assert.Equal(12, CloseWindow(game));
			game.Tap("UI Root/PictureBookScene/Grid/01");
			game.Run(1f);
			game.Tap("UI Root/Dialog/DialogL/Bg");
			Assert.Equal(13, CloseWindow(game));
			game.Tap("UI Root/PictureBookScene/Back");
			game.Run(2f);

			Assert.Equal(14, CloseWindow(game));
			game.Tap("UI Root/GameScene/TopButtons/MapButton");
			game.Run(3f);
			Assert.Equal(15, CloseWindow(game));
			game.Run(2f);
			// Three tickets are held before the map choice and none after the trip.
			Assert.Equal(3, UserData.GetTicketItem().num);
			game.Tap("UI Root/MapScene/ScrollView/Map/Selector/map_select_06");
			game.Run(1f);
			game.Tap("UI Root/Dialog/DialogS/Contents/Yes");
			game.RunUntil(() => game.IsActive("UI Root/GameScene"), 10f, "no trip to the GPS prefecture");
			Assert.Equal(0, UserData.GetTicketItem().num);
			Assert.Equal(16, CloseWindow(game));

			// The checks read the stored save, not the live state; prefecture 6 matches the
			// map_select_06 choice.
			UserData saved = SaveDataManager.LoadUser();
			Assert.Equal(TutorialController.STEP_FINISHED, saved.tutorialStep);
			Assert.Equal(6, saved.currentPrefectureId);
			foreach (TutorialPresentMasterData present in DataManager.tutorialPresentMaster.data)
			{
				Assert.Equal(present.itemNum, saved.items.Find(i => i.id == present.itemId).num);
			}
			// After the tutorial, the field holds as many creatures as the TSUTINOKO_INITIAL_NUM
			// constant.
			Assert.Equal(StringUtil.ToInt(ConstantsMaster.GetValue("TSUTINOKO_INITIAL_NUM")), game.Find("UI Root/GameScene/Field").GetComponentsInChildren<FieldTsuchinoko>().Length);
			Assert.True(game.Get<UIButton>("UI Root/GameScene/TopButtons/MapButton").isEnabled);
		}
	}

	[Fact]
	public void ARestartResumesAtTheStartOfItsSection()
	{
		// The save is a finished player whose tutorialStep is set back to 9.
		string dir = FieldTests.SaveFinishedPlayer(user => user.tutorialStep = 9);
		using (var game = new GameRun(dir))
		{
			game.ToTitle();
			game.Tap();
			game.Run(1f);
			Assert.Equal(TextMaster.GetText("TEXT_TUTORIAL_START_DIALOG"), game.Get<UILabel>("UI Root/Dialog/DialogS/Contents/Label").text);
			game.Tap("UI Root/Dialog/DialogS/Contents/Yes");
			game.RunUntil(() => game.IsActive("UI Root/GameScene"), 5f, "no field");
			// Resuming from step 9 goes back to 7, and the save is rewritten to 7 as well.
			Assert.Equal(7, CloseWindow(game));
			Assert.True(game.IsActive("UI Root/GameScene/TopButtons/ItemButton/Arrow"));
			Assert.Equal(7, SaveDataManager.LoadUser().tutorialStep);

			// The item used before the restart is held once again, and its use leaves 0.
			game.Tap("UI Root/GameScene/TopButtons/ItemButton");
			Assert.Equal(8, CloseWindow(game));
			string item = "UI Root/ItemScene/FueList/Item" + TutorialController.TUTORIAL_ITEM_ID;
			Assert.Equal("1", game.Get<UILabel>(item + "/Num").text);
			game.Tap(item);
			Assert.Equal(9, CloseWindow(game));
			Assert.Equal(0, SaveDataManager.LoadUser().items.Find(i => i.id == TutorialController.TUTORIAL_ITEM_ID).num);
			game.Run(1f);
			Assert.Equal(10, CloseWindow(game));
			Assert.True(game.IsActive("UI Root/GameScene/FrontObjects/BottomObjects/FueCounter"));
		}
	}
}
