/*
 * Keeps the Tips child hidden from Awake on; ShowTips fills its textTips label and shows it, and
 * HideTips hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the screen.
/// </summary>
public class TipsPanel : MonoBehaviour
{
	public static TipsPanel Instance;
	private GameObject tips;
	private Text textTips;

	void Awake()
	{
		Instance = this;
		tips = transform.Find("Tips").gameObject;
		textTips = transform.Find("Tips/textTips").GetComponent<Text>();
		tips.SetActive(false);
	}

	public void ShowTips(string text)
	{
		textTips.text = text;
		tips.SetActive(true);
	}

	public void HideTips()
	{
		tips.SetActive(false);
	}
}
