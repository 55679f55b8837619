// Stand-ins for the SDKs the game's scripts call and that can't be had here: the device, store and sound layer
// (Common, WJSound2D), billing, ads and haptics (WJUtils, AdsManager), sharing (NCUtils), cross promotion and
// consent (API, TopGdprTips, Gdpr), analytics (RenveVanHelper, MagicTracker, EventTrackingHelper,
// AppsFlyerEventHelper) and the scroll view package (MelvaVio.FancyScrollView). Each call is logged in one line.
using System;
using UnityEngine;

namespace MelvaVio.FancyScrollView { }

public static class Common
{
	// The store knows no prices here; a test may give it one.
	public static string Price = "";
	public static float s_preShowChartBoost;

	public static bool IsIpad() => (float)Screen.height / Screen.width < 1.5f;
	public static bool IsIphoneXSeries() => (float)Screen.height / Screen.width >= 2.1f;
	public static void PlaySoundEffect(string name) => Debug.Log("[Sound] " + name);
	public static string GetProductPriceByIapId(string iapId) => Price;
	public static string GetProductNumericPriceByIapId(string iapId, bool forTracking) => "0";
	public static string GetProductCurrencyCodeByIapId(string iapId) => "USD";
}

public static class WJUtils
{
	// The store answers unpaid: only a test's own call sets StorePays. This host is no iPhone unless a test says so.
	public static bool StorePays;
	public static bool IPhone;

	public static void InAppPurchase(int tag, string iapId, Action<int, string> callback)
	{
		Debug.Log($"[Billing] InAppPurchase {tag} {iapId}: " + (StorePays ? "paid" : "unpaid"));
		if (StorePays) callback(tag, iapId);
	}

	public static void InAppRestore(int tag, Action<int, string> callback)
	{
		Debug.Log($"[Billing] InAppRestore {tag}: " + (StorePays ? "restored" : "nothing bought"));
		if (StorePays) callback(tag, "R");
	}

	public static void HideAds() => Debug.Log("[Ads] HideAds");
	public static void PlayUIImpactFeedback(int style) => Debug.Log("[Haptics] PlayUIImpactFeedback " + style);
	public static bool IsIPhone() => IPhone;
}

public static class AdsManager
{
	public enum ERewardVideoType { Shop }

	// The video is reported watched.
	public static void ShowRewardAds(ERewardVideoType type, Action<bool> onClose, Action onShow, Action onFail)
	{
		Debug.Log("[Ads] ShowRewardAds " + type);
		onClose(true);
	}
}

public static class WJSound2D
{
	public static bool MuteBackground { set { PlayerPrefs.SetInt("isSound2DMuteBackground", value ? 1 : 0); Debug.Log("[Sound] MuteBackground " + value); } }
	public static bool MuteSoundEffect { set { PlayerPrefs.SetInt("isSound2DMuteSoundEffect", value ? 1 : 0); Debug.Log("[Sound] MuteSoundEffect " + value); } }
}

public static class NCUtils
{
	public static void ShareMore(string text, string url, string imagePath) => Debug.Log($"[Share] {text} | {url} | {imagePath}");
}

public static class API
{
	public static string GDPR_MT = "GDPR_MT";
	public static void ShowNewCrossForCenterBottomHop(int type, RectTransform view) => Debug.Log($"[CrossPromo] Show {type} at {view.gameObject.name}");
	public static void HideNewCrossHop() => Debug.Log("[CrossPromo] Hide");
	public static void StartGame() => Debug.Log("[API] StartGame");
}

public static class TopGdprTips
{
	public static bool isshow;

	public static void Create(Action onAgree, string mt)
	{
		isshow = true;
		Debug.Log("[Consent] TopGdprTips.Create " + mt);
	}
}

public static class Gdpr
{
	public static void ChangeToThis(int page, Action onAgree, string mt) => Debug.Log($"[Consent] Gdpr.ChangeToThis {page} {mt}");
}

public static class RenveVanHelper
{
	public static int Level;
	public static void Track(string name, int step, string info, int value) => Debug.Log($"[Track] level {Level}: {name} {step} {info} {value}");
	public static void Track(string name, int step, string info, string value) => Debug.Log($"[Track] level {Level}: {name} {step} {info} {value}");
	public static void Track(string name, int step, int value) => Debug.Log($"[Track] level {Level}: {name} {step} {value}");
}

public static class MagicTracker
{
	public enum BuyFlag { StartBuySpecialPackage, StartBuyCoin, StartBuyRemoveAds, IAPAPICallSuccess, BuyOrderCreateFail }
}

public static class EventTrackingHelper
{
	public static void TrackPurchaseEvent(float price, string currency, string iapId, string key) => Debug.Log($"[Track] purchase {price} {currency} {iapId} {key}");
}

public static class AppsFlyerEventHelper
{
	public static void TrackPurchaseEvent(float price, string key, string iapId, string currency) => Debug.Log($"[AppsFlyer] purchase {price} {key} {iapId} {currency}");
}
