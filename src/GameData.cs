/*
 * Stores the player's progress, purchases, settings, lives and next refill time as PlayerPrefs
 * entries whose keys start with "FiftyFifty_". Each getter gives a default while its key is unset.
 * On/off values are kept as the ints 1 and 0. Lives work differently from the rest. ModLivesCount
 * clamps the new count to what LivesSystem allows, stores it, then raises OnLivesUpdate. Both
 * lives methods read LivesSystem.Instance, so that instance must be set first.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's progress, purchases and settings, kept in PlayerPrefs under the keys that the home screen's debug
/// menu writes.
/// </summary>
public static class GameData
{
	/// <summary>
	/// Raised only from ModLivesCount, after the clamped count is stored, with that count as its
	/// argument.
	/// </summary>
	public static event Action<int> OnLivesUpdate;

	public static int GetSingleLevelStar(int level)
	{
		// One key per level with the number appended, so level 12 reads
		// FiftyFifty_SingleLevelStarCount12.
		return PlayerPrefs.GetInt("FiftyFifty_SingleLevelStarCount" + level, 0);
	}

	public static int GetTotalStarCount()
	{
		return PlayerPrefs.GetInt("FiftyFifty_StarCount", 0);
	}

	public static int GetTotalCrownCount()
	{
		return PlayerPrefs.GetInt("FiftyFifty_CrownCount", 0);
	}

	public static int GetMaxPlayableLevel()
	{
		return PlayerPrefs.GetInt("FiftyFifty_MaxPlayableLevel", 1);
	}

	// Story level ids start at 10001.
	public static int GetMaxPlayableStoryLevel()
	{
		return PlayerPrefs.GetInt("FiftyFifty_MaxPlayableStoryLevel", 10001);
	}

	public static bool GetNoAds()
	{
		return PlayerPrefs.GetInt("FiftyFifty_NoAds", 0) == 1;
	}

	public static void SetNoAds(bool noAds)
	{
		PlayerPrefs.SetInt("FiftyFifty_NoAds", noAds ? 1 : 0);
	}

	public static void SetRestoreIAP()
	{
		PlayerPrefs.SetInt("FiftyFifty_RestoreIAP", 1);
	}

	public static int GetGoldCount()
	{
		return PlayerPrefs.GetInt("FiftyFifty_GoldCount", 0);
	}

	public static void ModGoldCount(int count)
	{
		// No bounds are applied, so a negative count can take the total below zero.
		PlayerPrefs.SetInt("FiftyFifty_GoldCount", GetGoldCount() + count);
	}

	public static bool GetEnableImpact()
	{
		return PlayerPrefs.GetInt("FiftyFifty_EnableImpact", 1) == 1;
	}

	public static void SetEnableImpact(bool enable)
	{
		PlayerPrefs.SetInt("FiftyFifty_EnableImpact", enable ? 1 : 0);
	}

	public static string GetAbType()
	{
		return PlayerPrefs.GetString("FiftyFifty_AbType", "A");
	}

	public static bool GetSuperGift()
	{
		return PlayerPrefs.GetInt("FiftyFifty_SuperGift", 0) == 1;
	}

	public static void SetSuperGift()
	{
		PlayerPrefs.SetInt("FiftyFifty_SuperGift", 1);
	}

	public static void SetOwnedSkin(int id)
	{
		PlayerPrefs.SetInt("FiftyFifty_OwnedSkin" + id, 1);
	}

	public static int GetCurrentSkinId()
	{
		return PlayerPrefs.GetInt("FiftyFifty_CurrentSkinId", 1);
	}

	public static void SetCurrentSkinId(int id)
	{
		PlayerPrefs.SetInt("FiftyFifty_CurrentSkinId", id);
	}

	public static long GetNextLifeRefillTime()
	{
		// Kept as a string of Unix seconds, which can pass the int range; long.Parse throws if the
		// stored text is not a whole number.
		return long.Parse(PlayerPrefs.GetString("FiftyFifty_NextLifeRefillTime", "0"));
	}

	public static void SetNextLifeRefillTime(long seconds)
	{
		PlayerPrefs.SetString("FiftyFifty_NextLifeRefillTime", seconds.ToString());
	}

	// Lives are full until first set.
	public static int GetLivesCount()
	{
		return PlayerPrefs.GetInt("FiftyFifty_LivesCount", LivesSystem.Instance.MaxLives);
	}

	public static void ModLivesCount(int count)
	{
		// With MaxLives 5, 4 lives plus 3 stores 5, and 1 life minus 2 stores 0; a count of 0
		// rewrites the current value and still raises the event.
		int lives = Math.Clamp(GetLivesCount() + count, 0, LivesSystem.Instance.MaxLives);
		PlayerPrefs.SetInt("FiftyFifty_LivesCount", lives);
		OnLivesUpdate?.Invoke(lives);
	}

	public static bool IsOnlyLifeVersion()
	{
		return PlayerPrefs.GetInt("FiftyFifty_OnlyLifeVersion", 1) == 1;
	}

	public static bool IsStoryLevelVersion()
	{
		return PlayerPrefs.GetInt("FiftyFifty_StoryLevelVersion", 1) == 1;
	}
}
