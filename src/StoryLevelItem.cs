using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level slot of a story chapter card.
/// </summary>
public class StoryLevelItem : MonoBehaviour
{
	public void RefreshLevel(int level, int pageNo)
	{
		// Each chapter holds six levels, numbered 1 to 6 on its card.
		GetComponent<Text>().text = (level - 10000 - (pageNo - 1) * 6).ToString();
		transform.Find("Lock").gameObject.SetActive(level > GameData.GetMaxPlayableStoryLevel());
	}
}
