/*
 * Covers boot and the title. A first boot with no save writes one, and a second boot on the same
 * folder loads it. A title tap either reaches the tutorial question once the time is fetched, or
 * shows the communication error when GameRun's server is stopped.
 */
using System.IO;
using System.Text;
using Xunit;

public class BootTitleTests
{
	[Fact]
	public void FirstBootCreatesAndSavesAPlayerThatTheNextBootLoads()
	{
		string saveDir;
		using (var game = new GameRun())
		{
			saveDir = game.SaveDir;
			game.Run(4f);
			Assert.True(game.Logged("SAVE DATA LOAD : False"));
			byte[] bytes = File.ReadAllBytes(Path.Combine(saveDir, "user.bin"));
			Assert.DoesNotContain("tutorialStep", Encoding.UTF8.GetString(bytes));
			// A brand new player starts in prefecture 3, the id other tests read back as the start
			// field.
			Assert.Equal(3, DataManager.userData.currentPrefectureId);
			Assert.True(game.IsActive("UI Root/CiScene/Logo2"));
			game.Tap();
			game.Run(0.1f);
			Assert.True(game.IsActive("UI Root/TitleScene"));
		}
		// A second GameRun on the kept folder must log that the save was found.
		using (var game = new GameRun(saveDir))
		{
			game.Run(4f);
			Assert.True(game.Logged("SAVE DATA LOAD : True"));
		}
	}

	[Fact]
	public void TitleTapFetchesTheTimeThenAsksAboutTheTutorial()
	{
		using (var game = new GameRun())
		{
			game.ToTitle();
			game.Tap();
			game.Run(1f);
			Assert.Equal(TextMaster.GetText("TEXT_TUTORIAL_START_DIALOG"), game.Get<UILabel>("UI Root/Dialog/DialogS/Contents/Label").text);
			Assert.True(game.IsActive("UI Root/Dialog/DialogS/Contents/Yes"));
			// The title tap itself sets isNotFirst, before any answer to the tutorial question.
			Assert.True(DataManager.userData.isNotFirst);
		}
	}

	[Fact]
	public void TitleTapWithTheTimeServiceDownShowsTheCommunicationError()
	{
		// With server: false the local server is stopped right after it starts, while http_proxy
		// still points at its port, so the time request fails.
		using (var game = new GameRun(server: false))
		{
			game.ToTitle();
			game.Tap();
			game.Run(1f);
			Assert.Equal(TextMaster.GetText("TEXT_COMMUNICATION_ERROR"), game.Get<UILabel>("UI Root/Dialog/DialogS/Contents/Label").text);
			Assert.True(game.IsActive("UI Root/Dialog/DialogS/Contents/Ok"));
		}
	}
}
