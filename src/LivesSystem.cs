using System;
using UnityEngine;

/// <summary>
/// Refills lives over time: while lives are under the most, one is added each time the next refill time comes.
/// </summary>
public class LivesSystem : MonoBehaviour
{
	public static LivesSystem Instance;
	public int MaxLives = 5;
	public int LifeRefillTime = 1800;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// The count is announced once, so the labels that listen are filled.
		GameData.ModLivesCount(0);
	}

	void Update()
	{
		long refillTime = GameData.GetNextLifeRefillTime();
		if (GameData.GetLivesCount() < MaxLives && NowTimeSeconds() >= refillTime)
		{
			GameData.SetNextLifeRefillTime(refillTime + LifeRefillTime);
			GameData.ModLivesCount(1);
		}
	}

	public long NowTimeSeconds()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
