using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A coin that flies to the coin counter and is destroyed when it lands.
/// </summary>
public class CoinAnimation : MonoBehaviour
{
	public float Duration = 0.5f;

	public void Play(Vector3 from, Vector3 to, Action onComplete)
	{
		transform.localPosition = from;
		DOTween.To(() => { return transform.localPosition; }, value => { transform.localPosition = value; }, to, Duration).SetEase(Ease.Linear).OnComplete(() =>
		{
			Destroy(gameObject);
			onComplete?.Invoke();
		});
	}
}
