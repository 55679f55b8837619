using UnityEngine;

/// <summary>
/// The settings dialog, opened from the home screen.
/// </summary>
public class SettingDialog : MonoBehaviour
{
	public static void ShowDialog()
	{
		GameManager.Instance.AddPanel("SettingDialog");
	}
}
