/*
 * At scene start, leaves active only the child LostItem whose type matches the current level's
 * entry in LostItemsManager and is not yet saved as collected. When the level's entry is INVALID,
 * every child is deactivated.
 */
using UnityEngine;

public class LostItemSpawner : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		int level = GameManager.Instance.Level;
		LostItem[] lostItems = GetComponentsInChildren<LostItem>();

		foreach(LostItem lostItem in lostItems)
		{
			bool isActive = false;
			if (LostItemsManager.Instance.m_NormalLevelData[level].m_LostItem == LostItem.LOSTITEMTYPE.INVALID)
			{
				lostItem.gameObject.SetActive(false);
				continue;
			}
			if (lostItem.mLostItemType == LostItemsManager.Instance.m_NormalLevelData[level].m_LostItem &&
			    SaveGameController.Instance.GetLostItem(lostItem.mLostItemType) == false)
			{
				isActive = true;
			}
			lostItem.gameObject.SetActive(isActive);
		}
	}
}
