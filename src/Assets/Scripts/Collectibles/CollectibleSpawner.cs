/*
 * Filters the collectibles placed under this object when the level starts. Only those listed for
 * the current level in CollectiblesManager, and not yet marked as collected in the save data, are
 * left active.
 */
using UnityEngine;

public class CollectibleSpawner : MonoBehaviour
{
    void Start()
    {
        int currentLevel = GameManager.Instance.Level;
        // Without the includeInactive flag, children that are already inactive are not found and
        // keep their state.
        Collectible[] collectibles = GetComponentsInChildren<Collectible>();

        foreach(Collectible collectible in collectibles)
        {
            bool activateSelf = false;

            // Only show this level's collectibles that have not been collected yet
            for (int j = 0; j < CollectiblesManager.NUM_COLLECTIBLES_PER_LEVEL; ++j)
            {
                // Empty slots are skipped, so an item left with type INVALID never matches. Level
                // 5 has only empty slots, so every item there is hidden.
                if (CollectiblesManager.Instance.m_LevelData[currentLevel].m_Collectibles[j] == Collectible.COLLECTIBLETYPE.INVALID)
                {
                    continue;
                }

                if (collectible.mCollectibleType == CollectiblesManager.Instance.m_LevelData[currentLevel].m_Collectibles[j])
                {
                    if (SaveGameController.Instance.GetCollection(collectible.mCollectibleType) == true)
                    {
                        continue;
                    }
                    else
                    {
                        activateSelf = true;
                        break;
                    }
                }
            }

            collectible.gameObject.SetActive(activateSelf);
        }
    }
}
