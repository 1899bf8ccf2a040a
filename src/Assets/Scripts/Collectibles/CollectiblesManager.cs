/*
 * Holds the fixed table of which collectible types belong to each level. The first instance to
 * wake builds it once and keeps it alive across scene loads. Collectible, CollectibleSpawner and
 * the achievement checks read it through Instance, indexing it by GameManager's current level.
 */
using UnityEngine;

public class CollectiblesManager : MonoBehaviour
{
    /// <summary>
    /// Six level slots with three items each. The table is indexed directly by level number, so
    /// valid levels are 0 to 5.
    /// </summary>
    public const int MAXLEVELS = 6;
    public const int NUM_COLLECTIBLES_PER_LEVEL = 3;

    public Color m_BackingsLockedColor;
    public Color m_BackingsUnLockedColor;

    private static CollectiblesManager sInstance = null;

    public struct CollectibleData
    {
        public Collectible.COLLECTIBLETYPE[] m_Collectibles;
    }

    public CollectibleData[] m_LevelData;

    /// <summary>
    /// Stays null until the first Awake runs.
    /// </summary>
    public static CollectiblesManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    void Awake()
    {
        // The first instance claims the singleton and builds the table. Any later copy, such as
        // one in a reloaded scene, destroys its own GameObject so only one table exists.
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(this);
            AssignPresetLevelData();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void AssignPresetLevelData()
    {
        // Every slot is first filled with INVALID, so unassigned entries read as empty rather than
        // as 0, which is COLLECTIBLE_TIMOTHY_1.
        m_LevelData = new CollectibleData[MAXLEVELS];

        for(int i = 0; i < MAXLEVELS; ++i)
        {
            m_LevelData[i].m_Collectibles = new Collectible.COLLECTIBLETYPE[NUM_COLLECTIBLES_PER_LEVEL];

            for (int j = 0; j < NUM_COLLECTIBLES_PER_LEVEL; ++j )
            {
                m_LevelData[i].m_Collectibles[j] = Collectible.COLLECTIBLETYPE.INVALID;
            }
        }

        // Each of the fifteen types is placed in exactly one level, which the per-level
        // achievement count relies on.
        m_LevelData[0].m_Collectibles[0] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_1;
        m_LevelData[0].m_Collectibles[1] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_1;
        m_LevelData[0].m_Collectibles[2] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_2; 
        
        m_LevelData[1].m_Collectibles[0] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_2;
        m_LevelData[1].m_Collectibles[1] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_1;
        m_LevelData[1].m_Collectibles[2] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_1;
        
        m_LevelData[2].m_Collectibles[0] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_2;
        m_LevelData[2].m_Collectibles[1] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_2;
        m_LevelData[2].m_Collectibles[2] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_3;
        
        m_LevelData[3].m_Collectibles[0] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_1;
        m_LevelData[3].m_Collectibles[1] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_3;
        m_LevelData[3].m_Collectibles[2] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_2;
        
        m_LevelData[4].m_Collectibles[0] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_3;
        m_LevelData[4].m_Collectibles[1] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_3;
        m_LevelData[4].m_Collectibles[2] = Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_3;
        
        // Level 5 has no collectibles, so every collectible is hidden there.
        m_LevelData[5].m_Collectibles[0] = Collectible.COLLECTIBLETYPE.INVALID;
        m_LevelData[5].m_Collectibles[1] = Collectible.COLLECTIBLETYPE.INVALID;
        m_LevelData[5].m_Collectibles[2] = Collectible.COLLECTIBLETYPE.INVALID;
    }

}
