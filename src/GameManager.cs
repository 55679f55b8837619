/*
 * Runs the scene's home screen flow. GameManager's Awake adds a LivesSystem and instantiates each
 * panel prefab from Resources under itself, leaving only the tips and home panels visible.
 * LoginPanel handles the home screen's buttons and switches screens by calling back into the
 * static GameManager.Instance. The story panel is filled with StoryChapterItem objects the first
 * time it opens, and each chapter fills six level slots. Progress, lives, sound and purchase state
 * are read through GameData and PlayerPrefs, and the hint flag lives in the static
 * GameManager.IsDebugFreeHint.
 */
using DG.Tweening;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelvaVio.FancyScrollView;
/// <summary>
/// Home screen panel: caches its child widgets in Awake, refreshes counters and the story buttons
/// each time it is enabled, and routes button clicks to dialogs, purchases or GameManager.
/// </summary>
public class LoginPanel : MonoBehaviour
{
	private Text textTotalCrownCount;
	private Text textTotalStarCount;
	private GameObject settingBgA;
	private GameObject settingBgB;
	private Button btnSoundEffectA;
	private Button btnSoundMusicA;
	private Button btnSoundEffectB;
	private Button btnSoundMusicB;
	private GameObject top;
	/// <summary>
	/// Set through SetLockUI; while true, the music, sound effect and start buttons return at once,
	/// but the other buttons still respond.
	/// </summary>
	private bool _isLock;
	private GameObject debugMenu;
	private Text hintfreetext;
	private Text textGroupInfo;
	private GameObject gdprButtonA;
	private GameObject gdprButtonB;
	private GameObject btnStore;
	private GameObject btnSkin;
	private GameObject btnRank;
	private GameObject btnRestore;
	private GameObject lifeNode;
	private Text textLifeCount;
	private GameObject btnImpactA;
	private GameObject btnImpactB;
	private Transform energyTransform;
	private Transform energyFlyEndPos;
	private Animator energyAnimator;
	private RectTransform crossPromoViewIpad;
	private RectTransform crossPromoView;
	private GameObject btnNoAds;
	private LayoutGroup layoutGroup;
	private GameObject btnStart;
	private GameObject btnStoryLevel;
	private GameObject btnStoryLevelGrey;

	/// <summary>
	/// Every child is found by a fixed path under this panel, so renaming or moving a child in the
	/// prefab makes that line throw a NullReferenceException when it reaches .gameObject or
	/// .GetComponent.
	/// </summary>
	void Awake()
	{
		// Subscribes to a static event, so OnDestroy must unsubscribe or the event keeps calling
		// into a destroyed panel.
		GameData.OnLivesUpdate += OnLivesUpdate;
		debugMenu = transform.Find("Debug").gameObject;
		debugMenu.SetActive(false);
		hintfreetext = transform.Find("Debug/BtnHintFree/text").GetComponent<Text>();
		// The label shows the current static flag; OnClickHintFree later toggles by comparing
		// against these exact label strings.
		if(GameManager.IsDebugFreeHint)
		{
			hintfreetext.text = "HintFree:on";
		}
		else
		{
			hintfreetext.text = "HintFree:off";
		}
		top = transform.Find("Top").gameObject;
		textTotalCrownCount = transform.Find("Top/Crown/textCrownCount").GetComponent<Text>();
		textTotalStarCount = transform.Find("Top/Star/textStarCount").GetComponent<Text>();
		lifeNode = transform.Find("Top/LifeNode").gameObject;
		textLifeCount = transform.Find("Top/LifeNode/textLifeCount").GetComponent<Text>();
		textGroupInfo = transform.Find("Debug/BtnSwitchABC/text").GetComponent<Text>();
		lifeNode.gameObject.SetActive(GameData.IsOnlyLifeVersion());

		energyTransform = transform.Find("Energy");
		energyFlyEndPos = transform.Find("EnergyEndPos");
		energyAnimator = energyTransform.GetComponent<Animator>();
		crossPromoView = transform.Find("CrossPromoView").GetComponent<RectTransform>();
		crossPromoViewIpad = transform.Find("CrossPromoViewIpad").GetComponent<RectTransform>();
		btnNoAds = transform.Find("TopLeft/BtnNoAds").gameObject;

		btnStart = transform.Find("Center/BtnStart").gameObject;
		btnStoryLevel = transform.Find("Center/BtnStartStory").gameObject;
		btnStoryLevelGrey = transform.Find("Center/BtnStartStoryGrey").gameObject;
		settingBgA = transform.Find("SettingBgA").gameObject;
		settingBgB = transform.Find("SettingBgB").gameObject;
		btnSoundEffectA = transform.Find("SettingBgA/BtnSoundEffect").GetComponent<Button>();
		btnSoundMusicA = transform.Find("SettingBgA/BtnSoundMusic").GetComponent<Button>();
		btnImpactA = transform.Find("SettingBgA/BtnImpact").gameObject;
		btnSoundEffectB = transform.Find("SettingBgB/BtnSoundEffect").GetComponent<Button>();
		btnSoundMusicB = transform.Find("SettingBgB/BtnSoundMusic").GetComponent<Button>();
		btnImpactB = transform.Find("SettingBgB/BtnImpact").gameObject;

		// Runs once here; the offsets in DoUIAdaption are added to the current positions, so a
		// second call would move the widgets again.
		DoUIAdaption();
		// The iPad layout uses its own promo container; Update, ShowCrossPromo and this line pick
		// between the two containers the same way.
		API.ShowNewCrossForCenterBottomHop(0, Common.IsIpad() ? crossPromoViewIpad : crossPromoView);
	}
	void OnDestroy()
	{
		GameData.OnLivesUpdate -= OnLivesUpdate;
	}

	void Update()
	{
		// This refreshes the promo every three seconds of game time, whatever the frame rate:
		// once each time the time passes a multiple of three seconds.
		if ((int)(Time.time / 3f) != (int)((Time.time - Time.deltaTime) / 3f))
		{
			API.ShowNewCrossForCenterBottomHop(0, Common.IsIpad() ? crossPromoViewIpad : crossPromoView);
		}
	}

	void Start()
	{
		// Start runs after every Awake, so the GDPR tips are created once the whole panel setup is
		// done.
		TopGdprTips.Create(API.StartGame, API.GDPR_MT);
	}

	private void OnEnable()
	{
		// Kills any running breath tween by its id before starting a new one, so re-enabling the
		// panel never stacks two looping tweens on the same scale.
		DOTween.Kill("BtnStartBreath");
		// Resets the scale first so the yoyo always swings between 1 and 1.05, even if the panel
		// was disabled mid-swing.
		btnStart.transform.localScale = Vector3.one;
		DOTween.To(() => { return btnStart.transform.localScale; }, value => { btnStart.transform.localScale = value; }, new Vector3(1.05f, 1.05f, 1), 0.5f).SetId("BtnStartBreath").SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		textTotalCrownCount.text = GameData.GetTotalCrownCount().ToString();
		textTotalStarCount.text = GameData.GetTotalStarCount().ToString();
		Common.PlaySoundEffect("SFX:titleIn");
		btnNoAds.SetActive(!GameData.GetNoAds());
		textGroupInfo.text = "group_" + GameData.GetAbType();
		energyTransform.gameObject.SetActive(false);
		// Same decision as RefreshStoryButton: in the story version, the live button shows once
		// the max playable level passes 12, so 13 or more shows it and 12 shows the grey one;
		// otherwise both stay hidden.
		if(GameData.IsStoryLevelVersion())
		{
			if (GameData.GetMaxPlayableLevel() > 12)
			{
				btnStoryLevel.SetActive(true);
				btnStoryLevelGrey.SetActive(false);
			}
			else
			{
				btnStoryLevel.SetActive(false);
				btnStoryLevelGrey.SetActive(true);
			}
		}
		else
		{
			btnStoryLevel.SetActive(false);
			btnStoryLevelGrey.SetActive(false);
		}
	}

	public void ShowCrossPromo()
	{
		API.ShowNewCrossForCenterBottomHop(0, Common.IsIpad() ? crossPromoViewIpad : crossPromoView);
	}

	void DoUIAdaption()
	{
		// Offsets are in anchored UI units: the top bar and debug menu drop 80 on iPhone X series
		// screens.
		if(Common.IsIphoneXSeries())
		{
			top.GetComponent<RectTransform>().anchoredPosition3D += new Vector3(0f, -80f, 0f);
			debugMenu.GetComponent<RectTransform>().anchoredPosition3D += new Vector3(0f, -80f, 0f);
		}
		if(Common.IsIpad())
		{
			crossPromoView.anchoredPosition3D += new Vector3(0f, -20f, 0f);
		}
		// Height over width, e.g. 2436 / 1125 ≈ 2.17, which passes the test and raises the promo
		// by 150; a 1920 / 1080 screen gives about 1.78 and is left alone.
		if((float)Screen.height / Screen.width >= 2.0f)
		{
			crossPromoView.anchoredPosition3D += new Vector3(0f, 150f, 0f);
		}
	}

	/// <summary>
	/// The event argument is ignored; the label is rebuilt from GameData and LivesSystem, e.g. 3
	/// lives out of a maximum of 5 reads "3/5".
	/// </summary>
	void OnLivesUpdate(int totalCount)
	{
		textLifeCount.text = GameData.GetLivesCount().ToString() + "/" + LivesSystem.Instance.MaxLives;
	}

	public void OnClickSetttingButton()
	{
		Common.PlaySoundEffect("Common:button");
		// Hides the home panel before the settings dialog opens and also hides the cross promo,
		// which is drawn separately from the panel.
		this.gameObject.SetActive(false);
		API.HideNewCrossHop();
		SettingDialog.ShowDialog();
	}

	/// <summary>
	/// Writes progress straight into PlayerPrefs: with 50 templates, levels 1 to 49 each get one
	/// star, the star total becomes 49 and the max playable level 50.
	/// </summary>
	public void OnClickUnlockLevel()
	{
		for (int i = 1; i < BLevelCutTemplate.Dic().Count; i++)
		{
			PlayerPrefs.SetInt("FiftyFifty_SingleLevelStarCount" + i, 1);
		}
		PlayerPrefs.SetInt("FiftyFifty_StarCount", BLevelCutTemplate.Dic().Count - 1);
		PlayerPrefs.SetInt("FiftyFifty_MaxPlayableLevel", BLevelCutTemplate.Dic().Count);
		PlayerPrefs.Save();
		RefreshStoryButton();
	}

	public void OnClickClearData()
	{
		// Wipes all PlayerPrefs and the whole persistent data folder, including the cached share
		// icon that OnClickShare writes there, then gives 25 lives and re-evaluates the story
		// buttons.
		PlayerPrefs.DeleteAll();
		if (Directory.Exists(Application.persistentDataPath))
		{
			Directory.Delete(Application.persistentDataPath, true);
		}
		GameData.ModLivesCount(25);
		RefreshStoryButton();
	}

	public void OnClickSwitchAB()
	{
	}
	private void RefreshStoryButton()
	{
		if (GameData.IsStoryLevelVersion())
		{
			if (GameData.GetMaxPlayableLevel() > 12)
			{
				btnStoryLevel.SetActive(true);
				btnStoryLevelGrey.SetActive(false);
			}
			else
			{
				btnStoryLevel.SetActive(false);
				btnStoryLevelGrey.SetActive(true);
			}
		}
		else
		{
			btnStoryLevel.SetActive(false);
			btnStoryLevelGrey.SetActive(false);
		}
	}

	public void OnClickHintFree()
	{
		// The state is read back from the label text, so the label and GameManager.IsDebugFreeHint
		// stay paired only while both strings match the ones set in Awake.
		if(hintfreetext.text == "HintFree:off")
		{
			GameManager.IsDebugFreeHint = true;
			hintfreetext.text = "HintFree:on";
		}
		else
		{
			GameManager.IsDebugFreeHint = false;
			hintfreetext.text = "HintFree:off";
		}
	}

	private void RefreshSoundButtonsStatus()
	{
		// A stored value of 0, or a missing key, selects the "on" icon; any other value selects
		// the "off" icon. Both settings backgrounds get the same icons.
		btnSoundEffectA.GetComponent<Image>().sprite = PlayerPrefs.GetInt("isSound2DMuteSoundEffect", 0) == 0 ? Resources.Load<Sprite>("UI/Texture/Login/sound") : Resources.Load<Sprite>("UI/Texture/Login/soundoff");
		btnSoundMusicA.GetComponent<Image>().sprite = PlayerPrefs.GetInt("isSound2DMuteBackground", 0) == 0 ? Resources.Load<Sprite>("UI/Texture/Login/music") : Resources.Load<Sprite>("UI/Texture/Login/musicoff");
		btnSoundEffectB.GetComponent<Image>().sprite = PlayerPrefs.GetInt("isSound2DMuteSoundEffect", 0) == 0 ? Resources.Load<Sprite>("UI/Texture/Login/sound") : Resources.Load<Sprite>("UI/Texture/Login/soundoff");
		btnSoundMusicB.GetComponent<Image>().sprite = PlayerPrefs.GetInt("isSound2DMuteBackground", 0) == 0 ? Resources.Load<Sprite>("UI/Texture/Login/music") : Resources.Load<Sprite>("UI/Texture/Login/musicoff");
	}

	public void SetLockUI(bool isLock)
	{
		_isLock = isLock;
	}

	public void OnClickSoundMusic()
	{
		if (_isLock)
		{
			return;
		}
		// Reads the stored mute state, flips it and hands the new value to WJSound2D, then redraws
		// the icons from the stored keys.
		bool bIsMuteBackground = PlayerPrefs.GetInt("isSound2DMuteBackground", 0) == 1;
		bIsMuteBackground = !bIsMuteBackground;
		WJSound2D.MuteBackground = bIsMuteBackground;
		RefreshSoundButtonsStatus();
		Common.PlaySoundEffect("Common:button");
	}

	public void OnClickSoundEffect()
	{
		if (_isLock)
		{
			return;
		}
		bool bIsMuteSoundEffect = PlayerPrefs.GetInt("isSound2DMuteSoundEffect", 0) == 1;
		bIsMuteSoundEffect = !bIsMuteSoundEffect;
		WJSound2D.MuteSoundEffect = bIsMuteSoundEffect;
		RefreshSoundButtonsStatus();
		Common.PlaySoundEffect("Common:button");
	}

	public void OnClickStartGameButton()
	{
		if (_isLock)
		{
			return;
		}

		API.HideNewCrossHop();
		Common.PlaySoundEffect("Common:button");
		// If the last level in the template table already has a star, the player goes to the level
		// list instead of straight into a level.
		if (GameData.GetSingleLevelStar(BLevelCutTemplate.Dic().Count) > 0)
		{
			if (GameManager.Instance != null)
			{
				if (TipsPanel.Instance != null)
				{
					TipsPanel.Instance.HideTips();
				}
				GameManager.Instance.ShowLevelPanel();
			}
		}
		else
		{
			if (GameManager.Instance != null)
			{

				// In the lives-only version with no lives left, the add-life dialog opens and no
				// level starts.
				if (GameData.IsOnlyLifeVersion() && GameData.GetLivesCount() == 0)
				{
					if (TipsPanel.Instance != null)
					{
						TipsPanel.Instance.HideTips();
					}
					AddLifeDialog.ShowDialog(AddLifeDialog.EnumAddLifeSource.homepage);
					return;

				}
				// The level list is hidden first so it is not left active under the game view that
				// StartLevelFromLoginPanel opens.
				var levelPanel = GameManager.Instance.GetLevelPanel();
				if (levelPanel != null)
				{
					levelPanel.gameObject.SetActive(false);
				}

				if (TipsPanel.Instance != null)
				{
					TipsPanel.Instance.HideTips();
				}
				if (GameData.IsOnlyLifeVersion())
				{
					GameManager.Instance.StartLevelFromLoginPanel();
				}
				else
				{
					GameManager.Instance.StartLevelFromLoginPanel();
				}
			}
		}
	}

	/// <summary>
	/// Clears the click lock and hides the energy object before starting the level through
	/// GameManager.
	/// </summary>
	private void LoginPanelStartGameAfterEnergyFlyComplete()
	{
		_isLock = false;
		energyTransform.gameObject.SetActive(false);
		GameManager.Instance.StartLevelFromLoginPanel();
	}

	public void OnClickRank()
	{
		Common.PlaySoundEffect("Common:button");
		Social.ShowLeaderboardUI();
	}

	public void OnClickNoAds()
	{
		Common.PlaySoundEffect("Common:button");

        // The "NoAds" store entry supplies the IAP id and key used by every call below. The
        // tracker gets step 1 before the purchase and step 2 plus a "pay" event inside the
        // callback.
        var config = StoreTemplate.Tem("NoAds");
        RenveVanHelper.Level = GameData.GetMaxPlayableLevel();
        RenveVanHelper.Track("iap", 1, string.Empty, 0);
        WJUtils.InAppPurchase(9002,
				config.IapId,
				(int callbackTag, string callbackValue) =>
				{
                    // The price string is parsed with float.Parse, which follows the current
                    // culture's number format.
                    float price = float.Parse(Common.GetProductNumericPriceByIapId(config.IapId, false));
                    string currency = Common.GetProductCurrencyCodeByIapId(config.IapId);
                    EventTrackingHelper.TrackPurchaseEvent(price, currency, config.IapId, config.key);
                    // Grants the purchase through the same path the shop uses, which sets the
                    // flag, hides ads and hides this button.
                    OnShopPurchaseSuccess("NoAds");
                    Debug.Log(string.Format("===IAP Callback: Buy {0} Success", "NoAds" + "===Tag==" + callbackTag + "===Value===" + callbackValue));
                    RenveVanHelper.Level = GameData.GetMaxPlayableLevel();
                    RenveVanHelper.Track("iap", 2, string.Empty, 0);
                    RenveVanHelper.Track("pay", 0, config.key, Common.GetProductNumericPriceByIapId(config.IapId, true) + "." + currency);
                });	
	}

	public void OnShopPurchaseSuccess(string key)
	{
		var config = StoreTemplate.Tem(key);
		// A key missing from StoreTemplate is only logged. A known key other than "NoAds" has no
		// effect here.
		if(config != null)
		{
			if (key == "NoAds")
			{
				Debug.Log("NoAds购买成功");
				GameData.SetNoAds(true);
				WJUtils.HideAds();
				btnNoAds.SetActive(!GameData.GetNoAds());
			}
		}
		else
		{
			Debug.LogError("Invilid Shop purchase key " + key);
		}
	}

	public void OnClickRestorePurchase()
	{
		Common.PlaySoundEffect("Common:button");

		WJUtils.InAppRestore(9001,
				(int callbackTag, string callbackValue) =>
				{
					Debug.Log("InAppRestore callbackTag" + callbackTag + "callbackValue" + callbackValue);
					// Only a callback with tag 9001 and value "R" marks the restore and turns ads
					// off; any other result is only logged.
					if (callbackTag == 9001 && callbackValue == "R")
					{
						Debug.Log("恢复购买成功");
						GameData.SetRestoreIAP();
						GameData.SetNoAds(true);
						WJUtils.HideAds();
					}
				});
		Common.PlaySoundEffect("Common:button");
	}

	public void OnClickPrivacy()
	{
		Common.PlaySoundEffect("Common:button");
		// Clears the tips flag before switching to the GDPR page.
		TopGdprTips.isshow = false;
		Gdpr.ChangeToThis(1, API.StartGame, API.GDPR_MT);
	}

	public void OnClickSkin()
	{
		Common.PlaySoundEffect("Common:button");
		SkinDialog.ShowDialog();
	}

	public void OnClickAdd1000G()
	{
		Common.PlaySoundEffect("Common:button");
		GameData.ModGoldCount(1000);
	}

	public void OnClickMinus1000G()
	{
		Common.PlaySoundEffect("Common:button");
		GameData.ModGoldCount(-1000);
	}

	public void OnClickShop()
	{
		Common.PlaySoundEffect("Common:button");
		ShopDialog.ShowDialog();
	}

	public void OnClickLifeNode()
	{
		Common.PlaySoundEffect("Common:button");
		// At full lives a tip is shown instead of the add-life dialog.
		if (GameData.GetLivesCount() == LivesSystem.Instance.MaxLives)
		{
			TipsPanel.Instance.ShowTips(StringsTemplate.Tem("@1072").text);
		}
		else
		{
			AddLifeDialog.ShowDialog(AddLifeDialog.EnumAddLifeSource.homepage);
		}
	}

	public void OnClickUIImpactFeedback()
	{
		Common.PlaySoundEffect("Common:button");
		// Flips the stored setting; the device plays a feedback pulse only when the new value is
		// on.
		GameData.SetEnableImpact(!GameData.GetEnableImpact());
		if (GameData.GetEnableImpact())
		{
			WJUtils.PlayUIImpactFeedback(2);
		}
		RefreshImpactButton();
	}

	private void RefreshImpactButton()
	{
		// The impact button is shown only on iPhone. It updates whichever settings background is
		// active, checking A first, and uses btn_shake02 when impact is on.
		if (WJUtils.IsIPhone())
		{
			if (settingBgA.activeSelf)
			{
				btnImpactA.SetActive(true);
				btnImpactA.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameData.GetEnableImpact() ? "UI/Texture/Login/btn_shake02" : "UI/Texture/Login/btn_shake01");
			}
			else if (settingBgB.activeSelf)
			{
				btnImpactB.SetActive(true);
				btnImpactB.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameData.GetEnableImpact() ? "UI/Texture/Login/btn_shake02" : "UI/Texture/Login/btn_shake01");
			}
		}
		else
		{
			btnImpactA.SetActive(false);
			btnImpactB.SetActive(false);
		}
	}

	public void OnClickFullEnergy()
	{
		Common.PlaySoundEffect("Common:button");
		GameData.ModLivesCount(25);
	}

	public void OnClickEmptyEnergy()
	{
		Common.PlaySoundEffect("Common:button");
		// Sets the next refill time to now plus one refill interval before draining 25 lives, so
		// the refill countdown starts fresh from this moment.
		GameData.SetNextLifeRefillTime(LivesSystem.Instance.NowTimeSeconds() + LivesSystem.Instance.LifeRefillTime);
		GameData.ModLivesCount(-25);
	}

	public void OnClickShare()
	{
		// The share image is written to persistent storage once and reused after that; the loaded
		// texture is unloaded right after encoding.
		string url = Application.persistentDataPath + "/ShareIcon.png";
		if (!File.Exists(url))
		{
			Texture2D tex = Resources.Load<Texture2D>("ShareIcon");
			File.WriteAllBytes(url, tex.EncodeToPNG());
			Resources.UnloadAsset(tex);
		}

		NCUtils.ShareMore(StringsTemplate.Tem("@1076").text, "market://details?id=com.example.cutit", url);
	}

	/// <summary>
	/// The story chapter list is built inside ShowStoryLevelPanel; afterwards the tracker records
	/// the current max story level.
	/// </summary>
	public void OnClickStartStory()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.ShowStoryLevelPanel();
            RenveVanHelper.Level = GameData.GetMaxPlayableLevel();
            RenveVanHelper.Track("chooseStory", 2, GameData.GetMaxPlayableStoryLevel());
        }
	}
	public void OnClickStartStoryGrey()
	{
		TipsPanel.Instance.ShowTips(StringsTemplate.Tem("@1098").text);
	}
}


/// <summary>
/// One chapter page in the story list. Init must run before SetItemData, because SetItemData uses
/// the children that Init looks up.
/// </summary>
public class StoryChapterItem : MonoBehaviour
{
	private GameObject prefabItem;
	protected int mPageNo;
    private GameObject _chapterLevelPanel;
    private Transform _levelParentTransform;
    private Text textTheme;
    private Image imageTitleBg;
    private GameObject _titlePanel;
    private Text _titlePanelChapter;
    private Image _leftTitleBg;
    private Image _rightTitleBg;
    private Animator _animator;
    private GameObject _unlockNew;
    protected bool mIsUnlock = true;
    public void Init()
    {
        _chapterLevelPanel = transform.Find("Panel_1").gameObject;
        _levelParentTransform = transform.Find("Panel_1/Panel");
        _titlePanel = transform.Find("Title").gameObject;
        textTheme = transform.Find("Title/Chapter_theme").GetComponent<Text>();
        imageTitleBg = transform.Find("Title/ChapterBg").GetComponent<Image>();
        _animator = GetComponent<Animator>();
        _unlockNew = transform.Find("unlockNew").gameObject;
        // The animator stays off until PlayUnlockAnimation enables it and plays the unlock state
        // from its start.
        _animator.enabled = false;
    }

	/// <summary>
	/// Sets the page number, then the colour and theme from StoryChapterTemplate if an entry exists
	/// for that number, then fills the six level slots. InitPrefab must run before InitChapter,
	/// since new slots are made from the loaded prefab.
	/// </summary>
	public void SetItemData(int pageNo)
	{
		mPageNo = pageNo;
		mIsUnlock = InitIsUnlocked();
        SetPanelStatus();
        StoryChapterTemplate chapterTemplate = StoryChapterTemplate.Tem(pageNo.ToString());
        if (chapterTemplate != null)
        {
            imageTitleBg.color = HexToColor(chapterTemplate.levelColor);
            textTheme.text = chapterTemplate.titleTheme;
        }
        InitChapterTitle(pageNo);
		InitPrefab();
		InitChapter();
	}

    public int GetChapterId()
    {
        return mPageNo;
    }

    public void PlayUnlockAnimation()
    {
        _animator.enabled = true;
        _animator.Play("unlockNewStage", 0, 0);
    }

	private void InitPrefab()
	{
		if (prefabItem == null)
		{
			prefabItem = Resources.Load("UI/Prefab/StoryLevelItem") as GameObject;
		}
	}

    private void InitChapter()
    {
        for (int i = 1; i <= 6; i++)
        {
            // Level ids run in blocks of six from 10001: page 1 gets 10001 to 10006, and page 2
            // gets 10007 to 10012.
            ShowLevelItems(10000 + (mPageNo - 1) * 6 + i, i - 1);
        }
    }

    private void SetPanelStatus()
    {
        _chapterLevelPanel.SetActive(true);
        _titlePanel.SetActive(true);
    }

    protected void InitChapterTitle(int pageNo)
    {
  
    }

    /// <summary>
    /// Expects at least eight hex digits as RRGGBBAA, e.g. "FF8000FF" gives (1, about 0.5, 0, 1). A
    /// shorter string throws ArgumentOutOfRangeException, and non-hex digits throw FormatException.
    /// </summary>
    public Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float red = r / 255f;
        float green = g / 255f;
        float blue = b / 255f;
        float alpha = a / 255f;
        return new Color(red, green, blue, alpha);
    }

    protected bool InitIsUnlocked()
    {
        // Page 1 returns false and every other page returns true.
        if (mPageNo == 1)
            return false;
        return true;
    }

    private void ShowLevelItems(int level, int index)
    {
        // When the slot parent already has exactly six children, the child at the given index is
        // reused; otherwise a new instance is made from prefabItem.
        GameObject go = _levelParentTransform.childCount == 6 ? _levelParentTransform.GetChild(index).gameObject : GameObject.Instantiate(prefabItem);
		if (go != null)
		{
			StoryLevelItem vo = go.GetComponent<StoryLevelItem>();
			if (vo != null)
			{
				// The slot is refreshed only if the object carries a StoryLevelItem component.
				vo.RefreshLevel(level, mPageNo);
			}
		}
	}

    public void PlayUnlockSound()
    {
        Common.PlaySoundEffect("SFX:unlockStage");
    }
}


/// <summary>
/// The scene's root. It holds the tips, the home screen, the level list, the story panel, the game view and the
/// dialogs opened over them.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;
	public static bool IsDebugFreeHint;
	private GameObject loginPanel;
	private GameObject levelPanel;
	private GameObject storyLevelPanel;
	private GameObject gameView;
	private int currentLevel;

	/// <summary>
	/// Sets the static Instance first, so panels that look it up during their own Awake can find
	/// it.
	/// </summary>
	void Awake()
	{
		Instance = this;
		// Added before any panel is instantiated, because instantiating an active prefab runs its
		// Awake at once.
		gameObject.AddComponent<LivesSystem>();
		AddPanel("TipsPanel");
		loginPanel = AddPanel("LoginPanel");
		levelPanel = AddPanel("LevelPanel");
		storyLevelPanel = AddPanel("StoryLevelPanel");
		gameView = AddPanel("GameView");
		// Only the tips and home panels stay active after startup; the other panels are switched
		// on by the Show and Start methods.
		levelPanel.SetActive(false);
		storyLevelPanel.SetActive(false);
		gameView.SetActive(false);
	}

	public GameObject AddPanel(string prefabName)
	{
		// Loads the prefab from Resources/UI/Prefab by name and parents the instance to this
		// object.
		return Instantiate(Resources.Load<GameObject>("UI/Prefab/" + prefabName), transform);
	}

	public void ShowLevelPanel()
	{
		loginPanel.SetActive(false);
		levelPanel.SetActive(true);
	}

	public GameObject GetLevelPanel()
	{
		return levelPanel;
	}

	public void StartLevelFromLoginPanel()
	{
		loginPanel.SetActive(false);
		// Always starts the highest playable level, e.g. a max playable level of 7 shows "Level 7"
		// on the game view.
		currentLevel = GameData.GetMaxPlayableLevel();
		gameView.SetActive(true);
		gameView.transform.Find("textLevel").GetComponent<Text>().text = "Level " + currentLevel;
	}

	public void ShowStoryLevelPanel()
	{
		loginPanel.SetActive(false);
		storyLevelPanel.SetActive(true);
		// Chapter items are built only on the first open, when the panel has no children; later
		// opens show the existing items without refreshing them.
		if (storyLevelPanel.transform.childCount == 0)
		{
			foreach (string id in StoryChapterTemplate.Dic().Keys)
			{
				StoryChapterItem item = Instantiate(Resources.Load<GameObject>("UI/Prefab/StoryChapterItem"), storyLevelPanel.transform).GetComponent<StoryChapterItem>();
				item.Init();
				// Dictionary keys are parsed as chapter numbers, so a key that is not an integer
				// throws a FormatException here.
				item.SetItemData(int.Parse(id));
			}
		}
	}
}
