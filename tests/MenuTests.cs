/*
 * Runs menu flows from the title. ToMenu sets the tutorial step and changes scene, and ToSettings
 * goes on into the settings. Tests cover volume steps applied to the playing music and saved on
 * leaving, the licence scroll position, the notifications scheduled at boot, the how-to round
 * trip, and the exit dialog with the interstitial before quitting.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>Boots to the title with a finished tutorial and enters the menu as the game's callers do.</summary>
	private static void ToMenu(GameRun game)
	{
		game.ToTitle();
		DataManager.userData.tutorialStep = 999;
		SceneController.GetInstance().ChangeScene("MenuScene");
		game.Run(0.5f);
	}

	private static void ToSettings(GameRun game)
	{
		ToMenu(game);
		game.Tap("UI Root/MenuScene/Setting");
		game.Run(1.5f);
	}

	[Fact]
	public void VolumeChangeIsAppliedToThePlayingMusicAndSavedOnLeaving()
	{
		using (var game = new GameRun())
		{
			ToSettings(game);
			// Music is started by hand so that the Up tap has a playing track. One step Up logs
			// volume 0.4 and is saved as level 2 of 5.
			SoundPlayer.GetInstance().PlayBgm(SoundPlayer.BGM_GAME);
			game.Tap("UI Root/SettingScene/Main/Bgm/Up");
			Assert.True(game.Logged("[Sound] bgm_game vol 0.4"));
			game.Tap("UI Root/SettingScene/Main/Se/Down");
			// The Down tap's own button sound already plays at the new volume 0, and it is the
			// last log line.
			Assert.Equal("[Sound] play se_button vol 0", game.Log.Last());
			Assert.Equal("0/5", game.Get<UILabel>("UI Root/SettingScene/Main/Se/Level").text);
			game.Tap("UI Root/SettingScene/Main/Back");
			game.Run(1.5f);
			Assert.True(game.IsActive("UI Root/MenuScene"));
			UserData saved = SaveDataManager.LoadUser();
			Assert.Equal(2, saved.bgmVolume);
			Assert.Equal(0, saved.seVolume);
		}
	}

	[Fact]
	public void LicenceShowsThePolicyTextAtTheLicenceSection()
	{
		using (var game = new GameRun())
		{
			ToSettings(game);
			game.Tap("UI Root/SettingScene/Main/License");
			game.Run(1.5f);
			Assert.False(game.IsActive("UI Root/SettingScene/Main"));
			Transform scroll = game.Find("UI Root/SettingScene/UserPolicy/ScrollView").transform;
			UILabel title = scroll.GetComponentsInChildren<UILabel>().Single(l => l.text == TextMaster.GetText("TEXT_SETTING_LICENSE_TITLE"));
			Assert.NotEqual(0f, title.transform.localPosition.y);
			// The scroll view's y cancels the licence title's local y, to three decimal places, so
			// the title stands at the view's origin. The NotEqual check rules out a title that
			// sits at 0 anyway.
			Assert.Equal(0f, scroll.localPosition.y + title.transform.localPosition.y, 3);
			game.Tap("UI Root/SettingScene/UserPolicy/Back");
			game.Run(1.5f);
			Assert.True(game.IsActive("UI Root/SettingScene/Main/Back"));
		}
	}

	[Fact]
	public void BootSchedulesOneNotificationPerTableRowInPlaceOfEarlierOnes()
	{
		// A notification scheduled before boot must be gone after it. The scheduled list equals
		// the table rows in order, each firing its row's days after today.
		NotificationServices.scheduled.Add(new LocalNotification { alertBody = "earlier" });
		using (var game = new GameRun())
		{
			game.Run(1f);
			var rows = DataManager.notificationMaster.data;
			Assert.Equal(rows.Select(r => r.message), NotificationServices.scheduled.Select(n => n.alertBody));
			Assert.Equal(rows.Select(r => DateTime.Now.AddDays(r.days).Date), NotificationServices.scheduled.Select(n => n.fireDate.Date));
		}
	}

	[Fact]
	public void HowToOpensFromTheMenuAndBackReturnsToIt()
	{
		using (var game = new GameRun())
		{
			ToMenu(game);
			game.Tap("UI Root/MenuScene/HowTo");
			game.Run(1.5f);
			game.Tap("UI Root/HowToScene/Back");
			game.Run(1.5f);
			Assert.True(game.Get<UIButton>("UI Root/MenuScene/HowTo").isEnabled);
			// Back keeps HowToScene as the previous scene and leaves the menu's HowTo button
			// enabled.
			Assert.Equal("HowToScene", SceneController.GetInstance().GetPrevSceneName());
		}
	}

	[Fact]
	public void ExitAsksThenShowsTheInterstitialAndQuits()
	{
		using (var game = new GameRun())
		{
			ToMenu(game);
			game.Tap("UI Root/MenuScene/Exit");
			game.Run(1f);
			// Exit alone only asks. Only Yes shows the interstitial and sets QuitRequested.
			Assert.False(Engine.QuitRequested);
			game.Tap("UI Root/Dialog/DialogS/Contents/Yes");
			Assert.True(game.Logged("[Ads] interstitial shown"));
			Assert.True(Engine.QuitRequested);
		}
	}
}
