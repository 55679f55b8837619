using UnityEngine;

/// <summary>
/// The shop, holding the coin tab.
/// </summary>
public class ShopDialog : MonoBehaviour
{
	public static ShopDialog Instance;
	public string IAPSource = "homepage";

	public static void ShowDialog()
	{
		GameManager.Instance.AddPanel("ShopDialog");
	}

	void Awake()
	{
		Instance = this;
	}
}
