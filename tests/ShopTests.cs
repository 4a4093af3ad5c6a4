/*
 * Checks the shop. EnterShop boots to the title, sets omanjyu and tickets and switches to the
 * shop, Tap waits for a dialog to open, and Digits reads numbers from digit sprites. Tests cover
 * an exchange that pays and saves, refusals for too few omanjyu, for the ticket cap and for the
 * omanjyu cap, and paid and unpaid pack purchases.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	private const string SHOP = "UI Root/ShopScene/";
	private const string LIST = "UI Root/Dialog/DialogL/Contents/List/ScrollView/";
	private const string DETAIL = "UI Root/Dialog/DialogL/Contents/Detail/";
	private const string DIALOG = "UI Root/Dialog/DialogS/";

	/// <summary>Boots to the title, gives the player omanjyu and tickets and enters the shop as the game's callers do.</summary>
	private static GameRun EnterShop(int omanjyu, int tickets)
	{
		var game = new GameRun();
		game.ToTitle();
		UserData.GetOmanjyuItem().num = omanjyu;
		UserData.GetTicketItem().num = tickets;
		SceneController.GetInstance().ChangeScene("ShopScene");
		game.Run(1f);
		return game;
	}

	/// <summary>Taps and lets the dialog's opening animation run.</summary>
	private static void Tap(GameRun game, string path)
	{
		game.Tap(path);
		game.Run(1f);
	}

	/// <summary>The digits a row of digit sprites shows, in the order they stand in the view.</summary>
	private static string Digits(GameRun game, string path)
	{
		// Digits keeps each sprite name's last character when it is a digit, in child order. The
		// list cards hold their digits ones first, so a price of 35 reads "53" there.
		return string.Concat(game.Find(path).GetComponentsInChildren<UISprite>().Select(s => s.spriteName.Last()).Where(char.IsDigit));
	}

	private static string DialogText(GameRun game) { return game.Get<UILabel>(DIALOG + "Contents/Label").text; }

	private static void OpenFirstProduct(GameRun game, string category)
	{
		Tap(game, SHOP + category);
		Tap(game, LIST + "Item1/button");
		Tap(game, DETAIL + "Yes");
	}

	[Fact]
	public void ExchangeWithEnoughOmanjyuGivesTheItemsSavesAndBackLeavesTheShop()
	{
		using (var game = EnterShop(100, 0))
		{
			// The clerk's message ends with one of the texts in the shop message table.
			Assert.Contains(DataManager.shopMessageMaster.data, m => game.Get<UILabel>(SHOP + "Clerk/Message").text.EndsWith(TextMaster.GetText(m.text)));
			Assert.False(game.IsActive("UI Root/Door/Left"));
			Tap(game, SHOP + "ryokouken");
			// the ticket products, most omanjyu first: 10 tickets for 35 (ones digit first in the card)
			Assert.Equal("shop_s_listthum_ticket_03", game.Get<UISprite>(LIST + "Item1/icon").spriteName);
			// Read ones first, the cards show 35, 20 and 5.
			Assert.Equal("53", Digits(game, LIST + "Item1/consume"));
			Assert.Equal("02", Digits(game, LIST + "Item2/consume"));
			Assert.Equal("5", Digits(game, LIST + "Item3/consume"));
			Tap(game, LIST + "Item1/button");
			Assert.Equal("0", Digits(game, DETAIL + "Num"));
			Assert.Equal("35", Digits(game, DETAIL + "Required"));
			Tap(game, DETAIL + "Yes");
			Assert.Equal(TextMaster.GetText("TEXT_SHOP_EXCHANGE_SUCCESS"), DialogText(game));
			Assert.Equal(10, UserData.GetTicketItem().num);
			// 100 - 35 leaves 65 omanjyu and adds 10 tickets, shown in the header and already in
			// the saved user.
			Assert.Equal(65, UserData.GetOmanjyuItem().num);
			Assert.Equal("65", Digits(game, SHOP + "Header/Omanjyu"));
			Assert.Equal("10", Digits(game, SHOP + "Header/Ticket"));
			UserData saved = SaveDataManager.LoadUser();
			Assert.Equal(65, saved.items.Find(i => i.id == UserData.GetOmanjyuItem().id).num);
			Tap(game, DIALOG + "Bg");
			Tap(game, "UI Root/Dialog/DialogL/Bg");
			// Leaving shows the door's left half at once and logs the change to the title a second
			// later.
			game.Tap(SHOP + "back");
			Assert.True(game.IsActive("UI Root/Door/Left"));
			game.Run(1f);
			Assert.True(game.Logged("ChangeScene(TitleScene) <- ShopScene"));
		}
	}

	[Fact]
	public void TooFewOmanjyuOffersTheOmanjyuListSortedByPrice()
	{
		using (var game = EnterShop(10, 0))
		{
			OpenFirstProduct(game, "osake");
			Assert.Equal(TextMaster.GetText("TEXT_SHOP_EXCHANGE_FAILURE"), DialogText(game));
			Assert.Equal(10, UserData.GetOmanjyuItem().num);
			Assert.Equal(0, UserData.GetItem(7).num);
			// The failure dialog's Yes opens the omanjyu pack list. Read ones first, its cards
			// give 100, 500 and 1000, rising in order.
			Tap(game, DIALOG + "Contents/Yes");
			Assert.Equal("shop_s_category_omanjyuu", game.Get<UISprite>("UI Root/Dialog/DialogL/Contents/List/Plate").spriteName);
			Assert.Equal("001", Digits(game, LIST + "Item1/consume"));
			Assert.Equal("005", Digits(game, LIST + "Item2/consume"));
			Assert.Equal("0001", Digits(game, LIST + "Item3/consume"));
		}
	}

	[Fact]
	public void TicketExchangePastTheTicketCapIsRefused()
	{
		// 95 tickets plus the first product's 10 would pass the cap, so neither count changes.
		using (var game = EnterShop(100, 95))
		{
			OpenFirstProduct(game, "ryokouken");
			Assert.Equal(TextMaster.GetText("TEXT_SHOP_OVER_TICKET"), DialogText(game));
			Assert.Equal(95, UserData.GetTicketItem().num);
			Assert.Equal(100, UserData.GetOmanjyuItem().num);
		}
	}

	[Fact]
	public void UnpaidPurchaseLeavesTheOmanjyu()
	{
		using (var game = EnterShop(0, 0))
		{
			Tap(game, SHOP + "omanjyuu");
			Tap(game, LIST + "Item1/button");
			// Without the test flag the purchase is logged as not paid, and no omanjyu are added.
			Assert.True(game.Logged("[Billing] purchase not paid"));
			Assert.Equal(0, UserData.GetOmanjyuItem().num);
			Assert.Equal("0", Digits(game, SHOP + "Header/Omanjyu"));
		}
	}

	[Fact]
	public void PaidPurchaseAddsThePackAndIsConsumed()
	{
		// The flag is static, so finally resets it for later tests; GameRun's assembly attribute
		// keeps tests from running in parallel.
		GoogleIAB.testPurchaseSucceeds = true;
		try
		{
			using (var game = EnterShop(0, 0))
			{
				Tap(game, SHOP + "omanjyuu");
				Tap(game, LIST + "Item2/button");
				// Item2 is the 550 pack. It is consumed, added, shown in the header and saved.
				Assert.True(game.Logged("[Billing] com.example.tsuchinoko.omanjyu550 consumed"));
				Assert.Equal(550, UserData.GetOmanjyuItem().num);
				Assert.Equal("550", Digits(game, SHOP + "Header/Omanjyu"));
				Assert.Equal(550, SaveDataManager.LoadUser().items.Find(i => i.id == UserData.GetOmanjyuItem().id).num);
			}
		}
		finally
		{
			GoogleIAB.testPurchaseSucceeds = false;
		}
	}

	[Fact]
	public void PackPastTheOmanjyuCapIsRefused()
	{
		// 9950 plus the first pack would pass the omanjyu cap, so the refusal comes before any
		// purchase is logged.
		using (var game = EnterShop(9950, 0))
		{
			Tap(game, SHOP + "omanjyuu");
			Tap(game, LIST + "Item1/button");
			Assert.Equal(TextMaster.GetText("TEXT_SHOP_OVER_OMANJYU"), DialogText(game));
			Assert.False(game.Logged("[Billing] purchase of"));
			Assert.Equal(9950, UserData.GetOmanjyuItem().num);
		}
	}
}
