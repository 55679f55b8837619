/*
 * Shows the selected skin id as "Skin <id>" in the textSelect child and keeps it for
 * GetCurrentSelectId, starting from the saved skin; Instance is set in Awake and cleared in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skin list, with the selected skin marked.
/// </summary>
public class SkinDialog : MonoBehaviour
{
	public static SkinDialog Instance;
	private int selectId;

	public static void ShowDialog()
	{
		GameManager.Instance.AddPanel("SkinDialog");
	}

	void Awake()
	{
		Instance = this;
		RefreshSelect(GameData.GetCurrentSkinId());
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void RefreshSelect(int id)
	{
		selectId = id;
		transform.Find("textSelect").GetComponent<Text>().text = "Skin " + id;
	}

	public int GetCurrentSelectId()
	{
		return selectId;
	}
}
