/*
 * Exercises the map scene. ToMap boots to the title, fetches the time directly through the game's
 * time manager, sets the first-visit flag and the tickets, then switches scene. Tests cover a paid
 * trip and the return to the title, too few tickets, the day's tinted prefectures and the news,
 * the first trip chosen by the LOCATION variable, and the rules for moving the roaming super and
 * ultra creatures.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	private const string MAP = "UI Root/MapScene/";
	private const string DIALOG = "UI Root/Dialog/DialogS/Contents/";

	/// <summary>Boots to the title, fetches the time and opens the map (no tutorial) with the given tickets.</summary>
	private static GameManager ToMap(GameRun game, int tickets, bool firstVisit = false)
	{
		game.ToTitle();
		GameManager gm = GameObject.Find("Main").GetComponent<GameManager>();
		// The time is fetched before the scene change. RunUntil fails after 5 s if the time
		// manager never reports it.
		gm.timeManager.StartGetDateTime();
		game.RunUntil(() => gm.timeManager.isGetDateTime, 5f, "no time");
		DataManager.userData.isNotFirstMap = !firstVisit;
		UserData.GetTicketItem().num = tickets;
		SceneController.GetInstance().ChangeScene("MapScene");
		game.Run(1f);
		return gm;
	}

	private static string Label(GameRun game, string path) { return game.Get<UILabel>(path).text; }

	/// <summary>Each roaming creature's marker is shown at the player position of its current prefecture.</summary>
	private static void AssertMarkers(GameRun game)
	{
		// Zip pairs Super1 to Super3 with the super infos in order and stops at the shorter side.
		// The first ultra info is appended as Ultra.
		var markers = new[] { "Super1", "Super2", "Super3" }.Zip(DataManager.userData.superTsuchinokoInfos)
			.Append(("Ultra", DataManager.userData.ultraTsuchinokoInfos[0]));
		foreach (var (marker, info) in markers)
		{
			PrefectureMasterData prefecture = PrefectureMaster.GetPrefecture(info.currentId);
			Vector3 place = game.Find(MAP + "ScrollView/Map/Selector/map_select_0" + info.currentId).transform.localPosition;
			Assert.True(game.IsActive(MAP + "ScrollView/Map/" + marker), marker);
			// Each marker sits at its prefecture's selector position plus that prefecture's
			// playerX and playerY offset.
			Assert.Equal(place + new Vector3(prefecture.playerX, prefecture.playerY, 0f), game.Find(MAP + "ScrollView/Map/" + marker).transform.localPosition);
		}
	}

	[Fact]
	public void ATripSpendsTheTableTicketsAndMovesThePlayerAndTheRoamingCreatures()
	{
		using (var game = new GameRun())
		{
			ToMap(game, 10);
			AssertMarkers(game);
			int[] before = DataManager.userData.superTsuchinokoInfos.Select(s => s.currentId).ToArray();
			game.Tap(MAP + "ScrollView/Map/Selector/map_select_05");
			game.Run(1f);
			// The trip to 05 costs one ticket. The two digit sprites together read 10, with ones
			// in Num1 and tens in Num10.
			Assert.Equal(TextMaster.GetText("TEXT_USE_TICKET", "愛知県", "1"), Label(game, DIALOG + "TicketDialog/Label"));
			Assert.Equal("num_00", game.Get<UISprite>(DIALOG + "TicketDialog/Num1").spriteName);
			Assert.Equal("num_01", game.Get<UISprite>(DIALOG + "TicketDialog/Num10").spriteName);
			game.Tap(DIALOG + "Yes");
			Assert.Equal(9, UserData.GetTicketItem().num);
			Assert.Equal(5, DataManager.userData.currentPrefectureId);
			// After the trip, each super's originId equals the currentId it had before, so a move
			// records the old place as the origin.
			Assert.Equal(before, DataManager.userData.superTsuchinokoInfos.Select(s => s.originId));
			AssertMarkers(game);
			Assert.NotNull(DataManager.userData.lastNewsInfo);
			// The map goes back to the title by itself within 3 s after the walk.
			game.RunUntil(() => game.IsActive("UI Root/TitleScene"), 3f, "the map did not go back after the walk");
		}
	}

	[Fact]
	public void TooFewTicketsSpendNoneAndOfferTheShop()
	{
		using (var game = new GameRun())
		{
			// Three tickets do not cover the trip to 08. The Yes tap swaps in the not-enough
			// message, and neither tickets nor prefecture change.
			ToMap(game, 3);
			game.Tap(MAP + "ScrollView/Map/Selector/map_select_08");
			game.Run(1f);
			game.Tap(DIALOG + "Yes");
			game.Run(1f);
			Assert.Equal(TextMaster.GetText("TEXT_NOT_ENOUGH_TICKET"), Label(game, DIALOG + "TicketDialog/Label"));
			Assert.Equal(3, UserData.GetTicketItem().num);
			Assert.Equal(3, DataManager.userData.currentPrefectureId);
			game.Tap(DIALOG + "No");
			// Tapping the current prefecture 03 costs nothing and leads back to the title.
			game.Tap(MAP + "ScrollView/Map/Selector/map_select_03");
			game.RunUntil(() => game.IsActive("UI Root/TitleScene"), 2f, "the current prefecture did not go back");
		}
	}

	[Fact]
	public void TheDaysColoursTintTheirPrefecturesAndTheFirstVisitShowsTheIntroThenTheNews()
	{
		using (var game = new GameRun())
		{
			GameManager gm = ToMap(game, 0, true);
			foreach (HighProbabilityMapInfo info in DataManager.userData.highProbabilityMapInfo)
			{
				// Each prefecture in the day's list is tinted at alpha 0.7, and exactly four
				// colour sprites are active.
				Assert.Equal(0.7f, game.Get<UISprite>(MAP + "ScrollView/Map/ColorMap/map_select_0" + info.id + "/Sprite").alpha);
			}
			Assert.Equal(4, game.Find(MAP + "ScrollView/Map/ColorMap").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
			// The news flag is set by hand. After the first-visit intro's Ok, the news window
			// shows the last news message behind the black colour tag, and the News button reopens
			// the same text.
			gm.hasTsuchinokoNews = true;
			game.Run(1f);
			Assert.Equal(TextMaster.GetText("TEXT_MAP_FIRST_NEWS"), Label(game, DIALOG + "Label"));
			game.Tap(DIALOG + "Ok");
			game.Run(1f);
			string news = Label(game, DIALOG + "NewsWindow/Label");
			Assert.Equal("[000000]" + DataManager.userData.lastNewsInfo.message, news);
			game.Tap("UI Root/Dialog/DialogS/Bg");
			Assert.False(game.IsActive(DIALOG + "NewsWindow"));
			game.Tap(MAP + "News");
			game.Run(1f);
			Assert.Equal(news, Label(game, DIALOG + "NewsWindow/Label"));
		}
	}

	/// <summary>
	/// Only the first point resolves to a prefecture (6). No location, the second point and the far
	/// point all fall back to the saved prefecture 3, and gm.gpsPrefectureId stays -1 for them.
	/// </summary>
	[Theory]
	[InlineData("34.69,135.5", 6)]
	[InlineData(null, 3)]
	[InlineData("35.012,135.768", 3)]
	[InlineData("51.5,-0.12", 3)]
	public void TheTitlesNoMakesTheFirstTripToTheGpsPrefectureOrTheSavedOne(string location, int id)
	{
		using (var game = new GameRun())
		{
			Environment.SetEnvironmentVariable("LOCATION", location);
			game.ToTitle();
			game.Tap();
			game.Run(1f);
			game.Tap(DIALOG + "No");
			// Answering No to the tutorial question still ends with the tutorial finished and the
			// first trip made.
			game.RunUntil(() => DataManager.userData.tutorialStep == TutorialController.STEP_FINISHED, 5f, "no first trip");
			GameManager gm = GameObject.Find("Main").GetComponent<GameManager>();
			Assert.Equal(id == 6 ? id : -1, gm.gpsPrefectureId);
			Assert.Equal(id, DataManager.userData.gpsPrefectureId);
			Assert.Equal(id, DataManager.userData.currentPrefectureId);
			Vector3 antenna = game.Find(MAP + "ScrollView/Map/Antenna").transform.localPosition;
			Vector3 place = game.Find(MAP + "ScrollView/Map/Selector/map_select_0" + id).transform.localPosition;
			// The antenna stands at the chosen prefecture's selector, offset by -25, 30.
			Assert.Equal(place + new Vector3(-25f, 30f, 0f), antenna);
			game.RunUntil(() => game.IsActive("UI Root/GameScene/PlaceObjects/Antenna"), 3f, "the field did not open there with the antenna");
		}
	}

	[Fact]
	public void RoamingCreaturesMoveOnlyWhereTheMovableTableAllowsAndNeverOntoTheirKind()
	{
		using (var game = new GameRun())
		{
			game.Run(4f);
			GameManager gm = GameObject.Find("Main").GetComponent<GameManager>();
			var supers = DataManager.userData.superTsuchinokoInfos;
			// Over 30 rounds of MoveAllTsuchinoko, each move must be allowed by the table from its
			// origin, and no two supers may share a prefecture.
			for (int i = 0; i < 30; i++)
			{
				gm.MoveAllTsuchinoko();
				foreach (MoveTsuchinokoInfo info in supers.Concat(DataManager.userData.ultraTsuchinokoInfos))
				{
					Assert.True(MapMovableTableMaster.IsMovable(info.originId, info.currentId), info.originId + " -> " + info.currentId);
				}
				Assert.Equal(supers.Count, supers.Select(s => s.currentId).Distinct().Count());
			}
			int[] others = supers.Skip(1).Select(s => s.currentId).ToArray();
			// Moving one super by id changes only that one. The others keep their places.
			GameManager.MoveSuperTsuchinoko(supers[0].id);
			Assert.True(MapMovableTableMaster.IsMovable(supers[0].originId, supers[0].currentId));
			Assert.Equal(others, supers.Skip(1).Select(s => s.currentId));
		}
	}
}
