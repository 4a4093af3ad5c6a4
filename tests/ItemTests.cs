/*
 * Covers items through the field. ToFieldWithItems saves a finished player holding one each of
 * items 5 and 2 and boots into the field, and Use goes through the item scene and back. Field
 * reads private GameScene fields by reflection. The tests check the sake effect, cap and
 * countdown, that Back spends nothing, and that moving the server clock past expiry restores span,
 * cap and music.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ItemTests
{
	private const string SCENE = "UI Root/GameScene";
	private const string COUNTERS = SCENE + "/FrontObjects/BottomObjects/";

	/// <summary>A finished player holding one sake (id 5, cap 15 for 10 min) and one flute (id 2,
	/// span 15 s for 10 min), booted to the field.</summary>
	private static GameRun ToFieldWithItems()
	{
		// Both counts are set inside the save callback, so they are written into the saved user
		// that the next boot loads.
		string save = FieldTests.SaveFinishedPlayer(u => { UserData.GetItem(5).num = 1; UserData.GetItem(2).num = 1; });
		var game = new GameRun(save);
		game.ToTitle();
		game.Tap();
		game.RunUntil(() => game.IsActive(SCENE + "/Field"), 5f, "field not shown");
		return game;
	}

	/// <summary>From the field's item button, taps that item in the item scene and waits for the field.</summary>
	private static void Use(GameRun game, string item)
	{
		game.Tap(SCENE + "/TopButtons/ItemButton");
		game.Tap("UI Root/ItemScene/" + item);
		game.RunUntil(() => game.IsActive(SCENE + "/Field"), 5f, "field not back");
		game.Run(0.5f);
	}

	private static object Field(string name)
	{
		object scene = GameObject.Find("/" + SCENE).GetComponent<GameScene>();
		// The name must match a private instance field of GameScene. Otherwise GetField returns
		// null and the GetValue call throws.
		return typeof(GameScene).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene);
	}

	[Fact]
	public void UsingASakeInTheItemSceneStartsItsEffectInTheField()
	{
		using (var game = ToFieldWithItems())
		{
			game.Tap(SCENE + "/TopButtons/ItemButton");
			Assert.Equal("1", game.Get<UILabel>("UI Root/ItemScene/SakeList/Item5/Num").text);
			Assert.False(game.Get<UIButton>("UI Root/ItemScene/SakeList/Item6").isEnabled);
			game.Tap("UI Root/ItemScene/SakeList/Item5");
			game.RunUntil(() => game.IsActive(SCENE + "/Field"), 5f, "field not back");
			game.Run(0.5f);

			Assert.Equal("game_item_sake_01", game.Get<UISprite>(SCENE + "/SakeEffect").spriteName);
			Assert.True(game.Logged("play se_sake"));
			// The field comes back boxed, so Assert.Equal compares boxed types too: 15 passes only
			// for an int field, and 15f below only for a float one.
			Assert.Equal(15, Field("tsuchinokoMax"));
			Assert.Equal("10:00", game.Get<UILabel>(COUNTERS + "SakeCounter/Time").text);
			game.Run(3f);
			Assert.False(game.IsActive(SCENE + "/SakeEffect"));
			// Three seconds after use, the countdown has gone from 10:00 to 09:57 and the one-shot
			// effect sprite is gone.
			Assert.Equal("09:57", game.Get<UILabel>(COUNTERS + "SakeCounter/Time").text);
			Assert.Equal(0, SaveDataManager.LoadUser().items.Find(i => i.id == 5).num);
			Assert.True(UserData.GetItemUseInfo(3).lastUsedSakeTime > game.Find("Main").GetComponent<GameManager>().timeManager.nowDateTime);
		}
	}

	[Fact]
	public void BackLeavesTheItemSceneWithoutUsing()
	{
		using (var game = ToFieldWithItems())
		{
			game.Tap(SCENE + "/TopButtons/ItemButton");
			game.Tap("UI Root/ItemScene/Back");
			game.RunUntil(() => game.IsActive(SCENE + "/Field"), 5f, "field not back");
			game.Run(0.5f);
			Assert.Equal(1, UserData.GetItem(5).num);
			Assert.False(game.IsActive(COUNTERS + "SakeCounter"));
		}
	}

	[Fact]
	public void ExpiredItemsRestoreCapSpanAndMusic()
	{
		using (var game = ToFieldWithItems())
		{
			Use(game, "SakeList/Item5");
			Use(game, "FueList/Item2");
			Assert.True(game.Logged("play bgm_game_fue"));
			Assert.Equal(15f, Field("tsuchinokoSpan"));
			Assert.True(game.IsActive(COUNTERS + "FueCounter"));

			// Coming back 11 minutes later.
			game.Server.OffsetSeconds = 660;
			Engine.Pause(true);
			Engine.Pause(false);
			// Clearing the log matters because "play bgm_game" also matches the earlier "play
			// bgm_game_fue" line. Only a play made after the return can pass.
			game.Log.Clear();
			game.Run(2f);

			Assert.Equal(60f, Field("tsuchinokoSpan"));
			// On expiry the cap falls back to tsuchinokoLimit and the span to 60, both counters
			// hide, and lastUsedFueTime is reset to DateTime.MinValue.
			Assert.Equal(Field("tsuchinokoLimit"), Field("tsuchinokoMax"));
			Assert.False(game.IsActive(COUNTERS + "SakeCounter"));
			Assert.False(game.IsActive(COUNTERS + "FueCounter"));
			Assert.True(game.Logged("play bgm_game"));
			Assert.Equal(DateTime.MinValue, UserData.GetItemUseInfo(3).lastUsedFueTime);
		}
	}
}
