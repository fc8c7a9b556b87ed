/*
 * Tests store entries of each item kind without the real store screens. Store starts the game in
 * English and adds a text under the buy popup so that its message can be read. Item builds an
 * entry with the shape the item scripts use, and fills their fields by reflection. Click and Buy
 * press the entry and confirm the popup. On and Label read the outline and button label that show
 * whether an entry is owned or in use. The tests check prices against the starting 50 coins, what
 * is written to ObscuredPrefs, and how entries change state after a purchase or a rebuild.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
	static UIManager Store()
	{
		StartGame();
		LanguageManager.Instance.ChangeLanguage("en");
		Scenes.Make<Text>("BuyItemText", UIManager.Instance.pupBuyItem.transform);
		return UIManager.Instance;
	}

	// A store entry as the store windows hold it: its button (with a label) first, its cost under a panel.
	static Component Item(Type kind, string title, int cost, bool isDefault = false)
	{
		Component item = null;
		Host.Build(() =>
		{
			item = new GameObject(title).AddComponent(kind);
			item.gameObject.AddComponent<Outline>();
			Button btn = Scenes.Make<Button>("Btn", item.transform);
			Scenes.Make<Text>("Label", btn.transform);
			Set(item, "itemBtn", btn);
			Set(item, "costText", Scenes.Make<Text>("Cost", Scenes.Make<Image>("CostPanel", item.transform).transform));
			Set(item, "title", (ObscuredString)title);
			Set(item, "cost", (ObscuredInt)cost);
			Set(item, "isDefaultItem", (ObscuredBool)isDefault);
		});
		Host.Frame();
		return item;
	}

	/// <summary>
	/// Fields a kind does not declare are skipped, which lets one builder serve every item kind.
	/// </summary>
	static void Set(Component item, string field, object value) { item.GetType().GetField(field)?.SetValue(item, value); }

	static void Click(Component item) { item.SendMessage("StoreItemBtnClick"); }

	static void Buy(Component item) { Click(item); UIManager.Instance.pupBuyItemYesBtnClick(); }

	/// <summary>
	/// An enabled outline is the mark of the entry in use.
	/// </summary>
	static bool On(Component item) { return item.GetComponent<Outline>().enabled; }

	/// <summary>
	/// The button is the entry's first child, and its label is the first Text under it.
	/// </summary>
	static string Label(Component item) { return item.transform.GetChild(0).GetComponentInChildren<Text>().text; }

	[Fact]
	public void StoreItems()
	{
		UIManager ui = Store();
		var classic = (CustomCoinItem)Item(typeof(CustomCoinItem), "Classic", 0, true);
		var gold = (CustomCoinItem)Item(typeof(CustomCoinItem), "Gold", 30);
		Assert.Equal("In use", Label(classic));
		Assert.Equal("Buy", Label(gold));

		// Gold costs 30 from a wallet of 50, leaving 20. The purchase records ownership, puts Gold
		// in use and frees the default entry.
		gold.StoreItemBtnClick();
		Assert.True(ui.pupBuyItem.GetBool("IsOpen"));
		Assert.Equal("Buy this item for 30 coins?", ui.pupBuyItem.GetComponentInChildren<Text>().text);
		Assert.Same(gold.texture, ui.purchaseImage.sprite);
		ui.pupBuyItemYesBtnClick();
		Assert.True(ui.pupPurchaseCompleted.GetBool("IsOpen"));
		Assert.Equal(20, UserSessionScript.Instance.Coin);
		Assert.Equal(20, ObscuredPrefs.GetInt("Coin"));
		Assert.Equal("Gold", ObscuredPrefs.GetString("OwnedCoins"));
		Assert.Equal("Gold", ObscuredPrefs.GetString("CurrentCoinTexture"));
		Assert.Equal("Use", Label(classic));
		Assert.False(On(classic));

		// The store built again reads ownership and the coin in use back.
		Load("MainMenu");
		classic = (CustomCoinItem)Item(typeof(CustomCoinItem), "Classic", 0, true);
		gold = (CustomCoinItem)Item(typeof(CustomCoinItem), "Gold", 30);
		Assert.Equal("In use", Label(gold));
		Assert.False(gold.costText.transform.parent.gameObject.activeSelf);
		classic.StoreItemBtnClick();
		Assert.Equal("Classic", ObscuredPrefs.GetString("CurrentCoinTexture"));
		Assert.Equal("Use", Label(gold));
		Assert.Equal(20, UserSessionScript.Instance.Coin);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(typeof(CustomCoinItem))]
	[InlineData(typeof(CustomFlagItem))]
	[InlineData(typeof(DayNightModeItem))]
	[InlineData(typeof(CreateYourAreaItem))]
	[InlineData(typeof(CloudSaveItem))]
	[InlineData(typeof(RemoveAdsItem))]
	public void TooFewCoinsOpenBuyCoinsAndExactlyEnoughOpenThePurchase(Type kind)
	{
		UIManager ui = Store();
		Component item = Item(kind, "NightTime", 51);
		Click(item);
		Assert.True(ui.winBuyCoin.GetBool("IsOpen"));
		Assert.Equal("You don't have enough coins.", ui.buyCoinText.text);
		Assert.False(ui.pupBuyItem.GetBool("IsOpen"));
		UserSessionScript.Instance.Coin = 51;
		Click(item);
		Assert.Equal("Buy this item for 51 coins?", ui.pupBuyItem.GetComponentInChildren<Text>().text);
		Assert.Equal(51, UserSessionScript.Instance.Coin);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(typeof(CustomFlagItem), "CurrentFlagTexture")]
	[InlineData(typeof(DayNightModeItem), "CurrentDayNightMode")]
	[InlineData(typeof(CreateYourAreaItem), "CurrentUsedArea")]
	public void BuyingPutsTheItemInUseAndOwnedItemsSwitchOnClick(Type kind, string current)
	{
		Store();
		Component day = Item(kind, "Daytime", 0, true);
		Component night = Item(kind, "NightTime", 30);
		Assert.True(On(day));
		Buy(night);
		Assert.Equal(20, UserSessionScript.Instance.Coin);
		Assert.True(ObscuredPrefs.GetBool("NightTime"));
		Assert.Equal("NightTime", ObscuredPrefs.GetString(current));
		Assert.True(On(night));
		Assert.False(On(day));
		Click(day);
		Assert.Equal("Daytime", ObscuredPrefs.GetString(current));
		Assert.True(On(day));
		Assert.False(On(night));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OwnedAreaIsEditedThenOpensCreateYourArea()
	{
		Store();
		ObscuredPrefs.SetBool("CreateYourArea", true);
		Component def = Item(typeof(CreateYourAreaItem), "Default", 0, true);
		Component area = Item(typeof(CreateYourAreaItem), "CreateYourArea", 100);
		Click(def);
		Click(area);
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("Edit", Label(area));
		Assert.False(On(def));
		Click(area);
		Host.Frame();
		Assert.Equal("CreateYourArea", Application.loadedLevelName);
		Assert.True(UserSessionScript.Instance.wasSceneCreateYourArea);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RemoveAdsDropsTheBannerForGood()
	{
		// 50 - 40 = 10. The banner is hidden and dropped, and it does not come back when the store
		// is closed.
		UIManager ui = Store();
		BannerView banner = AdManager.Instance.banner;
		Assert.True(banner.Visible);
		Buy(Item(typeof(RemoveAdsItem), "RemoveAds", 40));
		Assert.False(banner.Visible);
		Assert.Null(AdManager.Instance.banner);
		Assert.Equal(1, (int)UserSessionScript.Instance.removeAds);
		ui.winStoreBackBtnClick();
		Assert.Null(AdManager.Instance.banner);
		Assert.Equal(10, UserSessionScript.Instance.Coin);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CloudSaveBoughtWhileSignedInSavesToTheCloud()
	{
		Store();
		Buy(Item(typeof(CloudSaveItem), "CloudSave", 40));
		// The auto-save written by the purchase must hold the new balance and the CloudSave flag.
		string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "SavedGames", "AutoSave.sav"));
		Assert.Contains("Coin:10;", saved);
		Assert.Contains("CloudSave:True;", saved);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TeamFlagIsBoughtOnClickWithoutThePopup()
	{
		UIManager ui = Store();
		ObscuredPrefs.SetBool("Red", true);
		ObscuredPrefs.SetString("CurrentTeamFlag", "Red");
		Component red = Item(typeof(TeamFlagItem), "Red", 0);
		Component blue = Item(typeof(TeamFlagItem), "Blue", 30);
		Click(Item(typeof(TeamFlagItem), "Gold", 100));
		Assert.False(ObscuredPrefs.GetBool("Gold"));
		Click(blue);
		Assert.False(ui.pupBuyItem.GetBool("IsOpen"));
		Assert.Equal(20, UserSessionScript.Instance.Coin);
		Assert.True(ObscuredPrefs.GetBool("Blue"));
		Assert.Equal("KULLANILAN", Label(blue));
		Assert.Equal("KULLAN", Label(red));
		Click(red);
		Assert.Equal("Red", ObscuredPrefs.GetString("CurrentTeamFlag"));
		Assert.Equal("KULLAN", Label(blue));
		Assert.Empty(Host.errors);
	}
}
