/*
 * Drives the home screen, story, settings, debug and shop flows by building a scene through a
 * GameManager component and sending button handler names down its hierarchy with BroadcastMessage.
 * After advancing frames with UnityPlayer.Frame, the tests read texts, sprites, active flags,
 * PlayerPrefs, files and the captured console log. The constructor puts static switches back to
 * defaults before every test. The assembly attribute runs tests one at a time because that state
 * is static. Every lookup helper resolves paths from GameManager.Instance, so Open must run first.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the scene as GameManager builds it, as the host does.
public class GameTests
{
	/// <summary>
	/// Console output goes here so tests can assert on the tagged lines the scene writes, such as
	/// "[Track]", "[Consent]" and "[CrossPromo]".
	/// </summary>
	private readonly StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every one and stops
	/// purchases, platform switches or prefs from one test leaking into the next.
	/// </summary>
	public GameTests()
	{
		UnityPlayer.Reset();
		// Removes files from earlier tests, such as ShareIcon.png; the recursive Directory.Delete
		// throws if the folder does not exist at this point.
		Directory.Delete(Application.persistentDataPath, true);
		WJUtils.StorePays = false;
		WJUtils.IPhone = false;
		Common.Price = "";
		GameManager.IsDebugFreeHint = false;
		// Redirecting after the reset means each test's log starts empty.
		Console.SetOut(log);
	}

	/// <summary>
	/// Destroys every existing root so a second Open inside one test starts from an empty scene,
	/// then adds a GameManager, which builds the panels the helpers look up.
	/// </summary>
	private static void Open()
	{
		// ToList snapshots the roots so the loop does not enumerate a collection that Destroy may
		// change.
		foreach (var root in UnityPlayer.Roots.ToList()) UnityEngine.Object.Destroy(root);
		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>
	/// BroadcastMessage calls the named method on every component under the GameManager object, so
	/// a handler fires wherever its panel sits; the optional argument carries a button object or a
	/// shop key.
	/// </summary>
	private static void Click(string method, object argument = null) => GameManager.Instance.gameObject.BroadcastMessage(method, argument);
	/// <summary>
	/// Paths are relative to the GameManager transform. A missing path yields null, which Active
	/// reports as false, while TextAt and SpriteAt would throw.
	/// </summary>
	private static RectTransform Find(string path) => (RectTransform)GameManager.Instance.transform.Find(path);
	/// <summary>
	/// activeInHierarchy counts a child under an inactive parent as hidden, so a closed panel hides
	/// all its buttons.
	/// </summary>
	private static bool Active(string path) => Find(path)?.gameObject.activeInHierarchy == true;
	private static string TextAt(string path) => Find(path).GetComponent<Text>().text;
	private static string SpriteAt(string path) => Find(path).GetComponent<Image>().sprite?.name;

	/// <summary>
	/// Turning the object off and on runs its disable and enable handlers, letting tests check what
	/// a panel recomputes or restarts when it reappears.
	/// </summary>
	private static void Reenable(string path)
	{
		Find(path).gameObject.SetActive(false);
		Find(path).gameObject.SetActive(true);
	}

	[Fact]
	public void HomeScreenOpensWithTotalsLivesAndButtons()
	{
		// Prefs are seeded before Open so the panel reads them while it builds.
		PlayerPrefs.SetInt("FiftyFifty_CrownCount", 3);
		PlayerPrefs.SetInt("FiftyFifty_StarCount", 7);
		PlayerPrefs.SetInt("FiftyFifty_MaxPlayableLevel", 12);
		Open();
		UnityPlayer.Frame();
		Assert.Equal("3", TextAt("LoginPanel/Top/Crown/textCrownCount"));
		Assert.Equal("7", TextAt("LoginPanel/Top/Star/textStarCount"));
		// Lives are not seeded here, yet the label reads 5/5.
		Assert.Equal("5/5", TextAt("LoginPanel/Top/LifeNode/textLifeCount"));
		Assert.Equal("group_A", TextAt("LoginPanel/Debug/BtnSwitchABC/text"));
		Assert.True(Active("LoginPanel/TopLeft/BtnNoAds"));
		// With max playable level 12 only the grey story button shows; the next test shows that 13
		// switches to the live one.
		Assert.True(Active("LoginPanel/Center/BtnStartStoryGrey"));
		Assert.False(Active("LoginPanel/Center/BtnStartStory"));
		Assert.False(Active("LoginPanel/Debug"));
		Assert.Contains("[Consent] TopGdprTips.Create", log.ToString());
		Assert.Contains("[CrossPromo] Show 0 at CrossPromoView", log.ToString());
		// Frame() plus 178 more makes 179 frames with a single promo Show; the next frame, number
		// 180, brings the second.
		UnityPlayer.Frame(178);
		Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("[CrossPromo] Show"));
		UnityPlayer.Frame();
		Assert.Equal(2, log.ToString().Split('\n').Count(line => line.StartsWith("[CrossPromo] Show")));
	}

	[Fact]
	public void StoryButtonsFollowMaxLevelAndStoryVersionAndNoAdsHidesItsButton()
	{
		PlayerPrefs.SetInt("FiftyFifty_MaxPlayableLevel", 13);
		GameData.SetNoAds(true);
		Open();
		Assert.True(Active("LoginPanel/Center/BtnStartStory"));
		Assert.False(Active("LoginPanel/Center/BtnStartStoryGrey"));
		Assert.False(Active("LoginPanel/TopLeft/BtnNoAds"));
		// Zeroing both version keys hides both story buttons on re-enable, and the life node is
		// hidden once the scene is rebuilt.
		PlayerPrefs.SetInt("FiftyFifty_StoryLevelVersion", 0);
		PlayerPrefs.SetInt("FiftyFifty_OnlyLifeVersion", 0);
		Reenable("LoginPanel");
		Assert.False(Active("LoginPanel/Center/BtnStartStory"));
		Assert.False(Active("LoginPanel/Center/BtnStartStoryGrey"));
		Open();
		Assert.False(Active("LoginPanel/Top/LifeNode"));
	}

	[Fact]
	public void StartButtonBreathesAndRestartsWithoutStackingOnReenable()
	{
		Open();
		// Fifteen frames into the breathing tween, the scale sits between 1.02 and 1.03.
		UnityPlayer.Frame(15);
		Assert.InRange(Find("LoginPanel/Center/BtnStart").localScale.x, 1.02f, 1.03f);
		// Re-enabling snaps the scale back to one and leaves exactly one playing tween, so the
		// loop restarts rather than adding a second; 45 frames later it is back in range.
		Reenable("LoginPanel");
		Assert.Equal(Vector3.one, Find("LoginPanel/Center/BtnStart").localScale);
		Assert.Equal(1, DOTween.TotalPlayingTweens());
		UnityPlayer.Frame(45);
		Assert.InRange(Find("LoginPanel/Center/BtnStart").localScale.x, 1.02f, 1.03f);
	}

	[Fact]
	public void NotchedTallAndIpadScreensMoveTopBarAndPromo()
	{
		// A 1125x2436 screen (height/width about 2.17) drops the top bar and debug row by 80 and
		// raises the promo to 150.
		Screen.width = 1125;
		Screen.height = 2436;
		Open();
		Assert.Equal(-80f, Find("LoginPanel/Top").anchoredPosition3D.y);
		Assert.Equal(-80f, Find("LoginPanel/Debug").anchoredPosition3D.y);
		Assert.Equal(150f, Find("LoginPanel/CrossPromoView").anchoredPosition3D.y);
		// A 1536x2048 screen (ratio 4:3) keeps the top bar at 0, moves the promo to -20 and shows
		// it at the CrossPromoViewIpad anchor.
		Screen.width = 1536;
		Screen.height = 2048;
		Open();
		Assert.Equal(0f, Find("LoginPanel/Top").anchoredPosition3D.y);
		Assert.Equal(-20f, Find("LoginPanel/CrossPromoView").anchoredPosition3D.y);
		Assert.Contains("[CrossPromo] Show 0 at CrossPromoViewIpad", log.ToString());
	}

	[Fact]
	public void LivesLabelFollowsUpdatesAndRefillsUntilDestroyed()
	{
		PlayerPrefs.SetInt("FiftyFifty_LivesCount", 2);
		// A refill time of long.MaxValue stops the timer from adding a life in the first frame, so
		// the label shows exactly the seeded 2.
		GameData.SetNextLifeRefillTime(long.MaxValue);
		Open();
		UnityPlayer.Frame();
		Assert.Equal("2/5", TextAt("LoginPanel/Top/LifeNode/textLifeCount"));
		// The label follows ModLivesCount at once, with no frame needed.
		GameData.ModLivesCount(1);
		Assert.Equal("3/5", TextAt("LoginPanel/Top/LifeNode/textLifeCount"));
		// A refill time one second in the past makes the next frame grant a life (3 to 4) and
		// schedule the following refill in the future.
		GameData.SetNextLifeRefillTime(LivesSystem.Instance.NowTimeSeconds() - 1);
		UnityPlayer.Frame();
		Assert.Equal("4/5", TextAt("LoginPanel/Top/LifeNode/textLifeCount"));
		Assert.True(GameData.GetNextLifeRefillTime() > LivesSystem.Instance.NowTimeSeconds());
		var label = Find("LoginPanel/Top/LifeNode/textLifeCount").GetComponent<Text>();
		// Once the panel is destroyed, later lives changes no longer reach the cached label, which
		// stays at 4/5.
		UnityEngine.Object.Destroy(Find("LoginPanel").gameObject);
		GameData.ModLivesCount(-4);
		Assert.Equal("4/5", label.text);
	}

	[Fact]
	public void SettingsHidesHomeAndShowsDialog()
	{
		Open();
		Click("OnClickSetttingButton");
		Assert.False(Active("LoginPanel"));
		Assert.True(Active("SettingDialog"));
	}

	[Fact]
	public void MusicAndSoundTogglesStoreMuteAndSwapSprites()
	{
		Open();
		// Each toggle flips a mute pref (1 means muted) and swaps sprites on both the SettingBgA
		// and SettingBgB copies of the buttons.
		Click("OnClickSoundMusic");
		Assert.Equal(1, PlayerPrefs.GetInt("isSound2DMuteBackground"));
		Assert.Equal("musicoff", SpriteAt("LoginPanel/SettingBgA/BtnSoundMusic"));
		Assert.Equal("sound", SpriteAt("LoginPanel/SettingBgB/BtnSoundEffect"));
		Click("OnClickSoundEffect");
		Assert.Equal(1, PlayerPrefs.GetInt("isSound2DMuteSoundEffect"));
		Assert.Equal("soundoff", SpriteAt("LoginPanel/SettingBgB/BtnSoundEffect"));
		Click("OnClickSoundMusic");
		Assert.Equal(0, PlayerPrefs.GetInt("isSound2DMuteBackground"));
		Assert.Equal("music", SpriteAt("LoginPanel/SettingBgB/BtnSoundMusic"));
	}

	[Fact]
	public void LockedHomeIgnoresStartMusicAndSound()
	{
		Open();
		// While locked, none of the three handlers writes an isSound2D pref or leaves the home
		// screen.
		Find("LoginPanel").GetComponent<LoginPanel>().SetLockUI(true);
		Click("OnClickSoundMusic");
		Click("OnClickSoundEffect");
		Click("OnClickStartGameButton");
		Assert.DoesNotContain(PlayerPrefs.All.Keys, key => key.StartsWith("isSound2D"));
		Assert.True(Active("LoginPanel"));
		Assert.False(Active("GameView"));
	}

	[Fact]
	public void HapticsToggleShowsButtonOnlyOnIphone()
	{
		Open();
		// While WJUtils.IPhone is false, the click leaves impact off and both impact buttons
		// hidden. Once it is true, the click enables impact, sets the btn_shake02 sprite and logs
		// haptic feedback.
		Click("OnClickUIImpactFeedback");
		Assert.False(GameData.GetEnableImpact());
		Assert.False(Active("LoginPanel/SettingBgA/BtnImpact"));
		Assert.False(Active("LoginPanel/SettingBgB/BtnImpact"));
		WJUtils.IPhone = true;
		Click("OnClickUIImpactFeedback");
		Assert.True(GameData.GetEnableImpact());
		Assert.Equal("btn_shake02", SpriteAt("LoginPanel/SettingBgA/BtnImpact"));
		Assert.Contains("[Haptics] PlayUIImpactFeedback 2", log.ToString());
	}

	[Fact]
	public void StartOpensLevelPanelAddLifeDialogOrMaxLevel()
	{
		// With max level 4 and lives available, Start skips LevelPanel and opens GameView on level
		// 4.
		PlayerPrefs.SetInt("FiftyFifty_MaxPlayableLevel", 4);
		Open();
		Click("OnClickStartGameButton");
		Assert.False(Active("LoginPanel"));
		Assert.False(Active("LevelPanel"));
		Assert.Equal("Level 4", TextAt("GameView/textLevel"));
		Assert.True(Active("GameView"));

		Open();
		// With no lives left, Start opens AddLifeDialog over the home screen instead of a game.
		GameData.ModLivesCount(-25);
		Click("OnClickStartGameButton");
		Assert.True(Active("AddLifeDialog"));
		Assert.True(Active("LoginPanel"));
		Assert.False(Active("GameView"));

		// A star stored under the key suffixed with the level-template count makes Start open
		// LevelPanel instead.
		PlayerPrefs.SetInt("FiftyFifty_SingleLevelStarCount" + BLevelCutTemplate.Dic().Count, 1);
		Open();
		Click("OnClickStartGameButton");
		Assert.True(Active("LevelPanel"));
		Assert.False(Active("LoginPanel"));
		Assert.False(Active("GameView"));
	}

	[Fact]
	public void StoryButtonOpensChapterCardsAndGreyButtonShowsTip()
	{
		Open();
		Click("OnClickStartStoryGrey");
		Assert.Equal(StringsTemplate.Tem("@1098").text, TextAt("TipsPanel/Tips/textTips"));
		Assert.True(Active("TipsPanel/Tips"));
		// The pref is raised between clicks, and the story handler still sees the new value.
		PlayerPrefs.SetInt("FiftyFifty_MaxPlayableLevel", 13);
		Click("OnClickStartStory");
		Assert.False(Active("LoginPanel"));
		var panel = Find("StoryLevelPanel");
		Assert.True(panel.gameObject.activeInHierarchy);
		// StoryLevelPanel holds one card per StoryChapterTemplate key, in the dictionary's order,
		// with each key parsed to the card's chapter id.
		Assert.Equal(StoryChapterTemplate.Dic().Keys.Select(int.Parse), Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<StoryChapterItem>().GetChapterId()));
		Assert.Contains("[Track] level 13: chooseStory 2 10001", log.ToString());
	}

	[Fact]
	public void ChapterCardFillsSlotsTitleAndPlaysUnlock()
	{
		PlayerPrefs.SetInt("FiftyFifty_MaxPlayableStoryLevel", 10014);
		Open();
		Click("OnClickStartStory");
		// With the story level pref seeded, the third card (index 2) shows slots 1 to 6, and only
		// the first two are unlocked.
		var card = Find("StoryLevelPanel").GetChild(2).GetComponent<StoryChapterItem>();
		var slots = card.transform.Find("Panel_1/Panel");
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Enumerable.Range(0, 6).Select(i => slots.GetChild(i).GetComponent<Text>().text));
		Assert.Equal(new[] { false, false, true, true, true, true }, Enumerable.Range(0, 6).Select(i => slots.GetChild(i).Find("Lock").gameObject.activeSelf));
		var title = card.transform.Find("Title/ChapterBg").GetComponent<Image>();
		Assert.Equal(new Color(0.8f, 0.2f, 0.8f, 1f), title.color);
		Assert.Equal("Castle", card.transform.Find("Title/Chapter_theme").GetComponent<Text>().text);
		// SetItemData(99) leaves the title colour and theme as they were but locks the first slot.
		card.SetItemData(99);
		Assert.Equal(new Color(0.8f, 0.2f, 0.8f, 1f), title.color);
		Assert.Equal("Castle", card.transform.Find("Title/Chapter_theme").GetComponent<Text>().text);
		Assert.True(slots.GetChild(0).Find("Lock").gameObject.activeSelf);
		// The Animator stays disabled until PlayUnlockAnimation enables it and plays
		// unlockNewStage.
		Assert.False(card.GetComponent<Animator>().enabled);
		card.PlayUnlockAnimation();
		card.PlayUnlockSound();
		Assert.True(card.GetComponent<Animator>().enabled);
		Assert.Contains("[Animator] StoryChapterItem Play unlockNewStage 0 0", log.ToString());
		Assert.Contains("[Sound] SFX:unlockStage", log.ToString());
	}

	[Fact]
	public void LeaderboardPrivacySkinsAndLifeNodeOpenTheirScreens()
	{
		Open();
		UnityPlayer.Frame();
		Click("OnClickRank");
		Assert.Contains("[Social] ShowLeaderboardUI", log.ToString());
		Click("OnClickPrivacy");
		// The privacy handler clears TopGdprTips.isshow as it switches consent screens.
		Assert.False(TopGdprTips.isshow);
		Assert.Contains("[Consent] Gdpr.ChangeToThis 1 GDPR_MT", log.ToString());
		Click("OnClickSkin");
		Assert.Equal("Skin 1", TextAt("SkinDialog/textSelect"));
		// With full lives the life node only shows tip @1072; one life fewer makes it open
		// AddLifeDialog.
		Click("OnClickLifeNode");
		Assert.Equal(StringsTemplate.Tem("@1072").text, TextAt("TipsPanel/Tips/textTips"));
		Assert.False(Active("AddLifeDialog"));
		GameData.ModLivesCount(-1);
		Click("OnClickLifeNode");
		Assert.True(Active("AddLifeDialog"));
	}

	[Fact]
	public void RemoveAdsAndRestoreChangeNothingUntilTheStorePays()
	{
		Open();
		// While WJUtils.StorePays is false, neither handler sets NoAds, so the button stays
		// visible.
		Click("OnClickNoAds");
		Click("OnClickRestorePurchase");
		Assert.False(GameData.GetNoAds());
		Assert.True(Active("LoginPanel/TopLeft/BtnNoAds"));
		WJUtils.StorePays = true;
		Click("OnClickNoAds");
		Assert.True(GameData.GetNoAds());
		Assert.False(Active("LoginPanel/TopLeft/BtnNoAds"));
		// Clearing the flag and then restoring sets it again and records FiftyFifty_RestoreIAP as
		// 1.
		GameData.SetNoAds(false);
		Click("OnClickRestorePurchase");
		Assert.True(GameData.GetNoAds());
		Assert.Equal(1, PlayerPrefs.GetInt("FiftyFifty_RestoreIAP"));
	}

	[Fact]
	public void ShareWritesTheIconOnceAndSharesTheMessage()
	{
		Open();
		Click("OnClickShare");
		string icon = Application.persistentDataPath + "/ShareIcon.png";
		// The first share copies the bundled icon byte for byte into persistent data.
		Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/ShareIcon.png")), File.ReadAllBytes(icon));
		// After overwriting the file, a second share leaves it alone, so an existing icon is never
		// replaced.
		File.WriteAllText(icon, "kept");
		Click("OnClickShare");
		Assert.Equal("kept", File.ReadAllText(icon));
		Assert.Contains("[Share] " + StringsTemplate.Tem("@1076").text, log.ToString());
	}

	[Fact]
	public void DebugMenuTogglesHintsUnlocksClearsAndSetsGoldAndLives()
	{
		Open();
		Click("OnClickHintFree");
		Assert.True(GameManager.IsDebugFreeHint);
		Click("OnClickHintFree");
		Assert.False(GameManager.IsDebugFreeHint);
		Assert.Equal("HintFree:off", TextAt("LoginPanel/Debug/BtnHintFree/text"));

		// Unlock stars every level up to index count-1 but not count, giving count-1 stars in
		// total. It also sets max playable to count, which brings up the live story button.
		int count = BLevelCutTemplate.Dic().Count;
		Click("OnClickUnlockLevel");
		Assert.Equal(1, GameData.GetSingleLevelStar(count - 1));
		Assert.Equal(0, GameData.GetSingleLevelStar(count));
		Assert.Equal(count - 1, GameData.GetTotalStarCount());
		Assert.Equal(count, GameData.GetMaxPlayableLevel());
		Assert.True(Active("LoginPanel/Center/BtnStartStory"));

		Click("OnClickAdd1000G");
		Assert.Equal(1000, GameData.GetGoldCount());
		Click("OnClickMinus1000G");
		Assert.Equal(0, GameData.GetGoldCount());

		Click("OnClickEmptyEnergy");
		Assert.Equal(0, GameData.GetLivesCount());
		// Emptying energy sets zero lives and schedules the refill 1799 to 1800 seconds ahead.
		Assert.InRange(GameData.GetNextLifeRefillTime() - LivesSystem.Instance.NowTimeSeconds(), 1799, 1800);
		Click("OnClickFullEnergy");
		Assert.Equal(5, GameData.GetLivesCount());

		Click("OnClickEmptyEnergy");
		Click("OnClickShare");
		// Clear data restores five lives and level 1, greys the story button and deletes the share
		// icon written just before.
		Click("OnClickClearData");
		Assert.Equal(5, GameData.GetLivesCount());
		Assert.Equal(1, GameData.GetMaxPlayableLevel());
		Assert.True(Active("LoginPanel/Center/BtnStartStoryGrey"));
		Assert.False(File.Exists(Application.persistentDataPath + "/ShareIcon.png"));
	}

	[Fact]
	public void ShopOpensWithSuperGiftUntilBoughtAndPriceByCurrency()
	{
		Open();
		Click("OnClickShop");
		var tab = ShopCoinTab.Instance;
		Assert.True(Active("ShopDialog/CoinTab"));
		// On a fresh profile the super gift and remove-ads roots show while the video coin button
		// is hidden.
		Assert.True(tab.Root_SuperGift.activeSelf);
		Assert.True(tab.Root_RemoveAdAndWatchVideo.activeSelf);
		Assert.False(tab.Btn_VideoCoin.gameObject.activeSelf);
		Assert.False(tab.Root_NoAds.activeSelf);
		Assert.Equal("$ 4.99", tab.Label_NowAds_Default.text);
		// The price "￥30.00" appears as "￥ 30": the symbol, a space and the whole amount.
		Common.Price = "￥30.00";
		GameData.SetSuperGift();
		Click("OnClickShop");
		// Each OnClickShop builds a new ShopCoinTab, and with SuperGift owned its root starts
		// hidden.
		Assert.NotSame(tab, ShopCoinTab.Instance);
		Assert.Equal("￥ 30", ShopCoinTab.Instance.Label_NowAds_Default.text);
		Assert.False(ShopCoinTab.Instance.Root_SuperGift.activeSelf);
	}

	[Fact]
	public void CoinPurchasePaysOnlyWhenStorePaysAndFliesCoinsToTheCounter()
	{
		Open();
		Click("OnClickShop");
		var tab = ShopCoinTab.Instance;
		var button = GameObject.Find("Coin900");
		// LastClickBtnPurchase records the clicked button, whose local position becomes the start
		// of the coin flight.
		button.transform.localPosition = new Vector3(0, -300, 0);
		tab.coinIcon.transform.localPosition = new Vector3(200, 500, 0);
		Click("ButtonEvent_LastClickBtnPurchase", button);
		// Without store payment no gold is added, though the iap event is still tracked.
		Click("ButtonEvent_Purchase", "Coin900");
		Assert.Equal(0, GameData.GetGoldCount());
		Assert.Contains("[Track] level 1: iap 1  1", log.ToString());

		WJUtils.StorePays = true;
		Click("ButtonEvent_Purchase", "Coin900");
		Assert.Equal(900, GameData.GetGoldCount());
		UnityPlayer.Frame();
		// Frame 1 puts the coin at the button (y -300); at frames 16 and 56 it is in flight and
		// the counter is mid-count; by frame 76 the label reads 900 and the coins are gone.
		Assert.Equal(new Vector3(0, -300, 0), tab.Root_CoinAnime.GetChild(0).localPosition);
		UnityPlayer.Frame(15);
		Assert.InRange(int.Parse(tab.lblCoinCount.text), 1, 899);
		Assert.InRange(tab.Root_CoinAnime.GetChild(0).localPosition.y, -299f, 499f);
		UnityPlayer.Frame(40);
		Assert.InRange(int.Parse(tab.lblCoinCount.text), 1, 899);
		UnityPlayer.Frame(20);
		Assert.Equal("900", tab.lblCoinCount.text);
		Assert.Equal(0, tab.Root_CoinAnime.childCount);
		Assert.Contains("[AppsFlyer] purchase 0 Coin900", log.ToString());
	}

	[Fact]
	public void SuperGiftAndNoAdsPurchasesSetFlagsSkinAndRoots()
	{
		WJUtils.StorePays = true;
		Open();
		Click("OnClickSkin");
		Click("OnClickShop");
		var tab = ShopCoinTab.Instance;
		// SuperGift grants NoAds, the super gift flag, and skin 12 both owned and selected. It
		// also adds the StoreTemplate coins and swaps the offer roots for the video coin button.
		tab.ButtonEvent_LastClickBtnPurchase(tab.Root_SuperGift);
		tab.ButtonEvent_Purchase("SuperGift");
		Assert.True(GameData.GetNoAds());
		Assert.True(GameData.GetSuperGift());
		Assert.Equal(1, PlayerPrefs.GetInt("FiftyFifty_OwnedSkin12"));
		Assert.Equal(12, GameData.GetCurrentSkinId());
		Assert.Equal("Skin 12", TextAt("SkinDialog/textSelect"));
		Assert.Equal(StoreTemplate.Tem("SuperGift").GetCoin, GameData.GetGoldCount());
		Assert.False(tab.Root_SuperGift.activeSelf);
		Assert.False(tab.Root_RemoveAdAndWatchVideo.activeSelf);
		Assert.True(tab.Btn_VideoCoin.gameObject.activeSelf);

		// Clearing prefs lets NoAds be bought alone: ads hide, but the super gift stays on offer.
		PlayerPrefs.DeleteAll();
		Open();
		Click("OnClickShop");
		tab = ShopCoinTab.Instance;
		tab.ButtonEvent_LastClickBtnPurchase(GameObject.Find("NoAds"));
		tab.ButtonEvent_Purchase("NoAds");
		Assert.True(GameData.GetNoAds());
		Assert.False(GameData.GetSuperGift());
		Assert.True(tab.Root_SuperGift.activeSelf);
		Assert.False(tab.Root_RemoveAdAndWatchVideo.activeSelf);
		Assert.True(tab.Btn_VideoCoin.gameObject.activeSelf);
		Assert.Contains("[Ads] HideAds", log.ToString());
	}

	[Fact]
	public void VideoGivesHundredCoinsFlyingFromTheButtonsCoin()
	{
		Open();
		Click("OnClickShop");
		var tab = ShopCoinTab.Instance;
		var video = GameObject.Find("Video");
		// The flight starts from the Video button's Text/Coin child, so moving it to (10, 20)
		// moves the first coin.
		video.transform.Find("Text/Coin").localPosition = new Vector3(10, 20, 0);
		tab.ButtonEvent_LastClickBtnPurchase(video);
		tab.ButtonEvent_VidoeCoin();
		Assert.Equal(100, GameData.GetGoldCount());
		UnityPlayer.Frame();
		Assert.Equal(new Vector3(10, 20, 0), tab.Root_CoinAnime.GetChild(0).localPosition);
	}

	[Fact]
	public void UnknownShopKeyChangesNothingAndLogsTheError()
	{
		Open();
		Click("OnClickShop");
		// An unrecognised key adds no gold and logs the error text as written.
		ShopCoinTab.Instance.OnShopPurchaseSuccess("Coin1");
		Assert.Equal(0, GameData.GetGoldCount());
		Assert.Contains("Error: Invilid Shop purchase key Coin1", log.ToString());
	}
}
