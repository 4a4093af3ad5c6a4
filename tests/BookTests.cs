/*
 * Drives the picture book and the share button through a booted game. A helper boots to the title
 * and grants catches directly in user data, or a saved field is walked into. The tests then assert
 * on labels, sprites, the saved user file, a written PNG and the log.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BookTests
{
	/// <summary>Boots to the title with a finished tutorial and the given catches (creature ids).</summary>
	private static GameRun TitleWithCatches(params int[] ids)
	{
		// ToTitle runs first so that the edits apply to the player the boot has put in
		// DataManager.userData. A repeated id, as in 1, 1, 4, adds to that creature's count again.
		var game = new GameRun();
		game.ToTitle();
		DataManager.userData.tutorialStep = TutorialController.STEP_FINISHED;
		foreach (int id in ids) UserData.AddTsuchinokoCount(id);
		return game;
	}

	[Fact]
	public void OpeningThePictureBookMarksCatchesSeenAndShowsTheirDetail()
	{
		using (var game = TitleWithCatches(1, 1, 4))
		{
			// Fresh catches count as new until the book scene is opened. Opening it clears the
			// flag, and the saved file then shows every entry marked isPictureBook.
			Assert.True(UserData.ExistsNewTsuchinokoCaptureInfo());
			SceneController.GetInstance().ChangeScene("PictureBookScene");
			game.Run(0.5f);
			Assert.False(UserData.ExistsNewTsuchinokoCaptureInfo());
			Assert.All(SaveDataManager.LoadUser().tsuchinokoCountInfos, info => Assert.True(info.isPictureBook));

			string grid = "UI Root/PictureBookScene/Grid/";
			// Catches 1, 1, 4 give cell 01 a count of 2 and cell 04 its name sprite. Cell 02,
			// never caught, shows only its NotFound face.
			Assert.Equal("2", game.Get<UILabel>(grid + "01/Found/Count").text);
			Assert.Equal("zukan_tutinoko_name_04", game.Get<UISprite>(grid + "04/Found/Name").spriteName);
			Assert.True(game.IsActive(grid + "02/NotFound"));
			Assert.False(game.IsActive(grid + "02/Found"));

			game.Tap(grid + "04");
			game.Run(1f);
			// Tapping a found cell opens the large dialog with that creature's master description.
			Assert.Equal(TsuchinokoMaster.GetTsuchinoko(4).description, game.Get<UILabel>("UI Root/Dialog/DialogL/Contents/Detail/Description").text);
		}
	}

	[Fact]
	public void TwitterShareWritesTheCreaturePngToTheCacheAndSharesIt()
	{
		// This is a finished player whose start field holds one creature with id 6 and power 1, so
		// a single tap catches it and opens the capture window.
		string dir = FieldTests.SaveFinishedPlayer(null, new TsuchinokoInfo(6, true, false, 1, false, false));
		using (var game = new GameRun(dir))
		{
			game.ToTitle();
			game.Tap();
			game.RunUntil(() => game.IsActive("UI Root/GameScene/Field"), 5f, "field not shown");
			UICamera.Tap(game.Find("UI Root/GameScene/Field").GetComponentInChildren<FieldTsuchinoko>().gameObject);
			game.RunUntil(() => game.IsActive(WINDOW + "TwitterButton"), 5f, "capture window not shown");
			game.Tap(WINDOW + "TwitterButton");

			string png = Path.Combine(dir, "cache", "tsuchinoko_06.png");
			// The first four bytes are the PNG file signature, so the cache file is a real image
			// named after the two-digit creature id.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
			Assert.True(game.Logged("[Share] message: 東京都で「ミヤコツチノコ」をつかまえたよ！\nつちのこハンター"));
			Assert.True(game.Logged("[Share] image: " + png + " (file exists)"));
		}
	}

	private const string WINDOW = "UI Root/Dialog/DialogM/Contents/TsuchinokoWindow/";
}
