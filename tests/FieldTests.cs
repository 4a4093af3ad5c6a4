/*
 * Tests the creature field through saved fixtures. SaveFinishedPlayer writes a finished player
 * and, when creatures are given, the start prefecture's field. ToField boots on that folder,
 * optionally with the server clock moved ahead, and taps through the title into the field. Pull
 * taps a creature once per point of power, and the tests assert on counts, dialogs, logged music
 * and the saved user and prefecture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldTests
{
	private const string FIELD = "UI Root/GameScene/Field";

	/// <summary>A player who finished the tutorial, saved in a new folder; the field of the start
	/// prefecture holds the given creatures, last visited now (when any are given).</summary>
	public static string SaveFinishedPlayer(Action<UserData> change, params TsuchinokoInfo[] field)
	{
		// The save is built inside a GameRun that only boots. The files stay in its folder after
		// disposal, so the caller's next GameRun loads them.
		using (var game = new GameRun())
		{
			game.Run(4f);
			UserData user = DataManager.userData;
			user.isNotFirst = true;
			user.tutorialStep = TutorialController.STEP_FINISHED;
			if (change != null) change(user);
			SaveDataManager.SaveUser(user);
			if (field.Length > 0)
			{
				PrefectureInfo p = new PrefectureInfo();
				p.Init(user.currentPrefectureId);
				// The visit time is UTC moved nine hours ahead, so a later boot at offset zero
				// counts no time away and the field holds exactly the given creatures.
				p.lastVisitTime = new DateTime(DateTime.UtcNow.AddHours(9).Ticks);
				p.tsuchinokos.AddRange(field);
				SaveDataManager.SavePrefecture(p);
			}
			return game.SaveDir;
		}
	}

	/// <summary>Boots on that save and taps the title, which goes straight to the field.</summary>
	private static GameRun ToField(string saveDir, long offsetSeconds = 0)
	{
		var game = new GameRun(saveDir, offsetSeconds: offsetSeconds);
		game.ToTitle();
		game.Tap();
		game.RunUntil(() => game.IsActive(FIELD), 5f, "field not shown");
		return game;
	}

	private static TsuchinokoInfo Creature(int id, int power = 1, bool ticket = false, bool omanjyu = false)
	{
		// Ids under 100 get the second flag true. x is id * 7 mod 200, so id 2 stands at 14 and id
		// 101 at 107 (707 mod 200).
		return new TsuchinokoInfo(id, id < 100, false, power, ticket, omanjyu) { x = id * 7 % 200, y = 0 };
	}

	private static List<FieldTsuchinoko> OnField(GameRun game)
	{
		return game.Find(FIELD).GetComponentsInChildren<FieldTsuchinoko>().ToList();
	}

	/// <summary>Taps the creature as often as its power asks, waiting for each stretch.</summary>
	private static void Pull(GameRun game, FieldTsuchinoko t, int power)
	{
		// Each tap is followed by 0.7 s of game time so that the next one lands after the previous
		// stretch.
		for (int i = 0; i < power; i++)
		{
			UICamera.Tap(t.gameObject);
			game.Run(0.7f);
		}
	}

	[Fact]
	public void APullCountsTheCaptureAndTheFirstOneOpensTheWindow()
	{
		string dir = SaveFinishedPlayer(null, Creature(1));
		using (var game = ToField(dir))
		{
			UICamera.Tap(OnField(game)[0].gameObject);
			game.Run(0.2f);
			// The sprite is taken mid-pull. Two seconds later the old reference must compare equal
			// to null, which is how Unity reports a destroyed object.
			Sprite cropped = OnField(game)[0].GetComponentInChildren<SpriteRenderer>().sprite;
			game.Run(2f);
			Assert.True(cropped == null, "a replaced cropped sprite stays");
			Assert.Equal(1, UserData.GetTsuchinokoCount(1));
			Assert.True(game.IsActive("UI Root/Dialog/DialogM/Contents/TsuchinokoWindow"));
			Assert.Equal("1", game.Get<UILabel>("UI Root/Dialog/DialogM/Contents/TsuchinokoWindow/Count").text);
			game.Tap("UI Root/Dialog/DialogM/Bg");
			game.Run(2f);
			// The saved files are read only after the pause. The prefecture's field must be empty
			// once its one creature is caught.
			Engine.Pause(true);
			Assert.Equal(1, SaveDataManager.LoadUser().tsuchinokoCountInfos.Find(c => c.id == 1).count);
			Assert.Empty(SaveDataManager.LoadPrefecture(3).tsuchinokos);
		}
	}

	[Fact]
	public void ComingBackLaterAddsTheCreaturesDueForTheTimeAwayUpToTheCap()
	{
		string dir = SaveFinishedPlayer(null, Creature(1), Creature(2, 2));
		// Offset 210 s moves the server clock ahead. Starting from two creatures the field shows
		// 5, so the time away added three, and the power-2 creature is kept.
		using (var game = ToField(dir, 210))
		{
			Assert.Equal(5, OnField(game).Count);
			Assert.Contains(OnField(game), t => t.info.id == 2 && t.info.power == 2);
			Engine.Pause(true);
		}
		// The count of five is in the save after the pause and the end of the run, so the next
		// boot starts from it.
		Assert.Equal(5, SaveDataManager.LoadPrefecture(3).tsuchinokos.Count);
		using (var game = ToField(dir, 3600))
		{
			// An hour away would add far more than five, but the field stops at 10.
			Assert.Equal(10, OnField(game).Count);
		}
	}

	[Fact]
	public void LeavesGiveTicketsAndSweetsOnlyUpToTheirCaps()
	{
		// Tickets at 98 and omanjyu at 9998 leave room for one each. Two ticket leaves and two
		// omanjyu leaves of power 3 are pulled, and the totals stop at 99 and 9999 while every
		// leaf still leaves the field.
		string dir = SaveFinishedPlayer(user => { UserData.GetTicketItem().num = 98; UserData.GetOmanjyuItem().num = 9998; },
			Creature(101, 3, ticket: true), Creature(102, 3, ticket: true), Creature(103, 3, omanjyu: true), Creature(101, 3, omanjyu: true));
		using (var game = ToField(dir))
		{
			foreach (FieldTsuchinoko leaf in OnField(game)) Pull(game, leaf, 3);
			game.Run(3f);
			Assert.Equal(99, UserData.GetTicketItem().num);
			Assert.Equal(9999, UserData.GetOmanjyuItem().num);
			Assert.Empty(OnField(game));
		}
	}

	[Fact]
	public void AFeverCreatureFillsTheFieldWithItsMusicAndHoldsNewCatchesUntilItIsOver()
	{
		// Creature 16 is already counted once through the change callback before the boot.
		string dir = SaveFinishedPlayer(user => UserData.AddTsuchinokoCount(16), Creature(16), Creature(1));
		using (var game = ToField(dir))
		{
			Pull(game, OnField(game).First(t => t.info.id == 16), 1);
			game.Run(4f);
			Assert.True(game.Logged("play bgm_samba"));
			// The fever fills the field to 20. A catch of creature 1 during it is counted at once,
			// but its window stays closed until the 120 s wait ends the fever. Then the window
			// shows creature 01 and the last music played is bgm_game again.
			Assert.Equal(20, OnField(game).Count);
			Pull(game, OnField(game).First(t => t.info.id == 1), 1);
			game.Run(3f);
			Assert.Equal(1, UserData.GetTsuchinokoCount(1));
			Assert.False(game.IsActive("UI Root/Dialog/DialogM"));
			game.Run(120f);
			Assert.Equal("zukan_tutinoko_name_01", game.Get<UISprite>("UI Root/Dialog/DialogM/Contents/TsuchinokoWindow/Name").spriteName);
			Assert.StartsWith("play bgm_game vol", game.Log.Last(l => l.Contains("play bgm_")).Replace("[Sound] ", ""));
		}
	}

	[Fact]
	public void EveryTenThousandthBaseCatchBringsTheKing()
	{
		// Creature 1 starts at 9999 catches, so this pull makes 10000. The field closes for
		// creature 55's window, comes back after the window is dismissed, and 55 is counted by
		// then.
		string dir = SaveFinishedPlayer(user => { UserData.AddTsuchinokoCount(1); UserData.GetTsuchinokoCaptureInfo(1).count = 9999; }, Creature(1));
		using (var game = ToField(dir))
		{
			Pull(game, OnField(game)[0], 1);
			game.Run(4f);
			Assert.False(game.IsActive(FIELD));
			Assert.Equal("zukan_tutinoko_name_55", game.Get<UISprite>("UI Root/Dialog/DialogM/Contents/TsuchinokoWindow/Name").spriteName);
			game.Tap("UI Root/Dialog/DialogM/Bg");
			game.Run(3f);
			Assert.True(game.IsActive(FIELD));
			Assert.Equal(1, UserData.GetTsuchinokoCount(55));
		}
	}

	[Fact]
	public void WaitingAddsOneCreatureAMinuteUpToTheCap()
	{
		// With nine creatures, 62 s brings one more and reaches the cap of 10. Another 62 s adds
		// none.
		string dir = SaveFinishedPlayer(null, Enumerable.Range(1, 9).Select(i => Creature(1)).ToArray());
		using (var game = ToField(dir))
		{
			game.Run(62f);
			Assert.Equal(10, OnField(game).Count);
			game.Run(62f);
			Assert.Equal(10, OnField(game).Count);
		}
	}
}
