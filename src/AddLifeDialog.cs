using UnityEngine;

/// <summary>
/// The dialog that offers lives when the player is out of them.
/// </summary>
public class AddLifeDialog : MonoBehaviour
{
	public enum EnumAddLifeSource
	{
		homepage,
	}

	public static void ShowDialog(EnumAddLifeSource source)
	{
		GameManager.Instance.AddPanel("AddLifeDialog");
	}
}
