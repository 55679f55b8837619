/*
 * Runs the coin tab of the shop. On its first enable it shows or hides the super-gift, remove-ads
 * and video-coin controls from saved purchase flags, and sets a fixed price label. Purchase
 * buttons send a start-of-purchase tracking event and begin an in-app purchase; the success
 * callback tracks the payment and hands off to OnShopPurchaseSuccess, which grants coins and any
 * flags. The rewarded video grants 100 coins. ButtonEvent_LastClickBtnPurchase must run before a
 * purchase or video succeeds, because both success paths start the coin animation from that stored
 * button's transform.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopCoinTab : MonoBehaviour
{
    #region Const Int
    public const int RESTORE_TAG = 9001;
    /// <summary>
    /// Tag passed to WJUtils.InAppPurchase for purchases.
    /// </summary>
    public const int PURCHASED_TAG = 9002;
    #endregion

    #region Public Member
    public static ShopCoinTab Instance { get; private set; }
    public RectTransform ViewportRectTransform;
    public Text Label_NowAds_Default;
    public Button Btn_VideoCoin;
    public GameObject Root_NoAds;
    public GameObject Root_SuperGift;
    public Button Btn_NoAds;

    /// <summary>
    /// Makes the OnEnable setup run only once per component, so later purchases refresh the
    /// visibility themselves.
    /// </summary>
    private bool b_IsInit;
    /// <summary>
    /// Set by ButtonEvent_LastClickBtnPurchase and read when a reward or purchase succeeds. It must
    /// be non-null by then, since its transform is dereferenced.
    /// </summary>
    private GameObject m_LastClickBtnPurchase;

    public CoinAnimation Obj_CoinAnime;
    public Transform Root_CoinAnime;
    public GameObject coinIcon;
    public Text lblCoinCount;


    public GameObject Root_RemoveAdAndWatchVideo;
    #endregion

    #region Private Method

    private void Awake()
    {
        DoUIAdaption();
    }

    void DoUIAdaption()
    {
        // On iPhone X series devices the viewport's bottom edge is moved 80 units below its
        // anchor.
        if (Common.IsIphoneXSeries())
        {
            ViewportRectTransform.offsetMin = new Vector2(0, -80);
        }
    }

    private void OnEnable()
    {
        if (b_IsInit) return;

        Instance = this;

        Root_SuperGift.SetActive(!GameData.GetSuperGift() );
        // The remove-ads/video group shows only while ads are not removed, and the separate video
        // button shows only when that group is hidden.
        Root_RemoveAdAndWatchVideo.SetActive(!GameData.GetNoAds() );

        Btn_VideoCoin.gameObject.SetActive(
            !Root_RemoveAdAndWatchVideo.activeSelf);
        Root_NoAds.SetActive(!Root_RemoveAdAndWatchVideo.activeSelf && !GameData.GetNoAds());

        // The label is picked by whether the store price string for SuperGift contains the yuan
        // sign; any other currency gets the dollar text.
        var price = Common.GetProductPriceByIapId(StoreTemplate.Tem("SuperGift").IapId);
        if (price.Contains("￥"))
        {
            Label_NowAds_Default.text = "￥ 30";
        }
        else
        {
            Label_NowAds_Default.text = "$ 4.99";
        }
        
        b_IsInit = true;
    }

    private void OnDestroy()
    {
    }
    #endregion

    #region Button Event Handle Method
    public void ButtonEvent_LastClickBtnPurchase(GameObject go)
    {
        m_LastClickBtnPurchase = go;
    }

    public void ButtonEvent_Purchase(string key)
    {
        Debug.Log("Goto IAP Source: " + ShopDialog.Instance.IAPSource);

        RenveVanHelper.Level = GameData.GetMaxPlayableLevel();

        var config = StoreTemplate.Tem(key);

        // Only the listed keys send a start event; any other key goes straight to the purchase.
        switch (key)
        {
            case "SuperGift":
                RenveVanHelper.Track("iap",
                    (int)MagicTracker.BuyFlag.StartBuySpecialPackage,
                    string.Empty, 1);
                break;
            case "Coin900":
            case "Coin5000":
            case "Coin11000":
            case "Coin24000":
                RenveVanHelper.Track("iap",
                    (int)MagicTracker.BuyFlag.StartBuyCoin,
                    string.Empty, 1);
                break;
            case "NoAds":
                RenveVanHelper.Track("iap",
                    (int) MagicTracker.BuyFlag.StartBuyRemoveAds,
                    string.Empty, 1);
                break;
        }
        
        // The callback runs on purchase success. The "pay" value joins the numeric price and
        // currency code with a dot, so "4.99" and "USD" give "4.99.USD".
        WJUtils.InAppPurchase( PURCHASED_TAG , config.IapId , ( callbackTag , callbackValue ) =>
        {
	        RenveVanHelper.Level = GameData.GetMaxPlayableLevel();
	        RenveVanHelper.Track("iap", (int)MagicTracker.BuyFlag.IAPAPICallSuccess, string.Empty, 1);
	        RenveVanHelper.Track("pay",
		        1, 
		        config.key, 
		        Common.GetProductNumericPriceByIapId(config.IapId, true) + 
		            "." + Common.GetProductCurrencyCodeByIapId(config.IapId));
	        AppsFlyerEventHelper.TrackPurchaseEvent(float.Parse(Common.GetProductNumericPriceByIapId(config.IapId, false)), 
		        config.key, config.IapId, Common.GetProductCurrencyCodeByIapId(config.IapId) );
	        
	        OnShopPurchaseSuccess(key);
	        Debug.Log($"===IAP Callback: Buy {key}===Tag=={callbackTag}===Value==={callbackValue} Success");
        } );
        
        Common.PlaySoundEffect("Common:button");
    }

    public void ButtonEvent_VidoeCoin()
    {
        // On success the coins fly from the "Text/Coin" child of the last clicked button. Failure
        // does nothing.
        AdsManager.ShowRewardAds(
            AdsManager.ERewardVideoType.Shop,
            (success) =>
            {
                if (success)
                {
                    Vector3 from = m_LastClickBtnPurchase.transform.Find("Text/Coin").position;

                    // The coroutine reads the gold count before its first yield, so starting it
                    // before ModGoldCount makes the label count up from the old total to the new
                    // one.
                    StartCoroutine(
                        ShowGetCoinAnimation(100, from)
                    );

                    GameData.ModGoldCount(100);
                    // Records the reward time in realtime seconds.
                    Common.s_preShowChartBoost = Time.realtimeSinceStartup;
                }
            },
            null,
            null
        );
        
        Common.PlaySoundEffect("Common:button");
    }

    #endregion

    #region Public Method
    /// <summary>
    /// Grants config.GetCoin coins for any known key. SuperGift also removes ads, marks the gift
    /// bought, and gives and equips skin 12. NoAds only removes ads. Other keys just refresh the
    /// skin dialog's selection. An unknown key only logs an error.
    /// </summary>
    public void OnShopPurchaseSuccess(string key)
    {
        var config = StoreTemplate.Tem(key);
        if (config != null)
        {
            StartCoroutine(ShowGetCoinAnimation(config.GetCoin, m_LastClickBtnPurchase.transform.position));
            GameData.ModGoldCount(config.GetCoin);

            if (key == "SuperGift")
            {
                GameData.SetNoAds(true);
                GameData.SetSuperGift();
                GameData.SetOwnedSkin(12);
                GameData.SetCurrentSkinId(12);
                if (Instance != null)
                {
                    Instance.Root_SuperGift.SetActive(false);
                    // Runs after SetNoAds(true), so the group is hidden and the video button
                    // shown.
                    Root_RemoveAdAndWatchVideo.SetActive(!GameData.GetNoAds());
                    Btn_VideoCoin.gameObject.SetActive(
                        !Root_RemoveAdAndWatchVideo.activeSelf);
                    Root_NoAds.SetActive(!Root_RemoveAdAndWatchVideo.activeSelf && !GameData.GetNoAds());
                }
                if (SkinDialog.Instance != null)
                {
                    SkinDialog.Instance.RefreshSelect(12);
                }
                WJUtils.HideAds();
            }

            else if (key == "NoAds")
            {
                GameData.SetNoAds(true);
                if (Instance != null)
                {
                    Root_RemoveAdAndWatchVideo.SetActive(!GameData.GetNoAds());
                    Btn_VideoCoin.gameObject.SetActive(
                        !Root_RemoveAdAndWatchVideo.activeSelf); 
                    Root_NoAds.SetActive(!Root_RemoveAdAndWatchVideo.activeSelf && !GameData.GetNoAds());
                }
                WJUtils.HideAds();
            }
            else
            {
                if (SkinDialog.Instance != null)
                {
                    SkinDialog.Instance.RefreshSelect(SkinDialog.Instance.GetCurrentSelectId());
                }
            }
        }
        else
        {
            Debug.LogError("Invilid Shop purchase key " + key);
        }
    }


    /// <summary>
    /// Only acts when ads are removed. It stops the gift's animator, resets its scale, disables the
    /// no-ads button, and gives each child Image the gray material with that image's own texture.
    /// </summary>
    void MakeSuperGiftGray()
    {
        if (GameData.GetNoAds())
        {
            Instance.Root_SuperGift.GetComponent<Animator>().enabled = false;

            Instance.Root_SuperGift.transform.localScale = Vector3.one;
            if (Btn_NoAds != null)
            {
                Btn_NoAds.interactable = false;
            }
            Image[] components = Instance.Root_SuperGift.GetComponentsInChildren<Image>();
            for(int i=0; i <components.Length; i++)
            {
                components[i].material = Resources.Load <Material>("Material/GraySprite");
                components[i].material.mainTexture = components[i].mainTexture;
            }

        }
    }
    
    /// <summary>
    /// The remaining time falls from 1 to 0 seconds and the label lerps with t = 1 - remaining. For
    /// example, adding 100 to 500 shows 525 after 0.25 s. With getCount 0 no coins spawn and the
    /// label stays put.
    /// </summary>
    private IEnumerator ShowGetCoinAnimation(int getCount , Vector3 startPos)
    {
        int nowNum = GameData.GetGoldCount();
        int finalCount = nowNum + getCount;
        float duration = 1f;
        float creatCoinInterval = 0f;
        yield return new WaitWhile(() =>
        {
            lblCoinCount.text = ((int)Mathf.Lerp(nowNum , finalCount , 1f - (duration / 1f))).ToString();

            // Spawns a coin at most every 0.1 s, and stops once the remaining time is no longer
            // above Obj_CoinAnime.Duration.
            if (finalCount > nowNum && creatCoinInterval <= 0 && duration > Obj_CoinAnime.Duration)
            {
                Common.PlaySoundEffect("SFX:getCoins");
                var one = Instantiate(Obj_CoinAnime , Root_CoinAnime);
                // Both world positions are turned into Root_CoinAnime local space before the
                // flight starts.
                one.Play(Root_CoinAnime.InverseTransformPoint(startPos),Root_CoinAnime.InverseTransformPoint(coinIcon.transform.position), null);
                creatCoinInterval = 0.1f;
            }
            duration -= Time.deltaTime;
            creatCoinInterval -= Time.deltaTime;
            return duration > 0f;
        });

        // Sets the exact total, because the lerp is cut to an int and the last frame can stop
        // short of t = 1.
        lblCoinCount.text = finalCount.ToString();
    }
    

    /// <summary>
    /// Tracks a failed order creation, passing the failure text as the event value.
    /// </summary>
    private void OnShopPurchaseFail(string result)
    {
        RenveVanHelper.Level = GameData.GetMaxPlayableLevel();
        RenveVanHelper.Track("iap", 
        (int)MagicTracker.BuyFlag.BuyOrderCreateFail, result, 1);
        Debug.Log("===IAP Callback: Fail " + result);
    }
	#endregion
}
