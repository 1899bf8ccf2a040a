/*
 * Represents one story item the player can pick up. Its type is what CollectiblesManager assigns
 * to levels and what SaveGameController stores. Collecting it saves the type first, then plays
 * feedback, dismisses nearby enemies, hides the meshes and checks achievements against the saved
 * state, so the save must come before CheckAchievements. The same component also serves as a
 * front-end display object, whose rim-light shader values switch between a default set and a hover
 * set.
 */
using UnityEngine;
using System.Collections;

public class Collectible : MonoBehaviour
{
    /// <summary>
    /// Values 0 to COUNT-1 are the fifteen real items, three per name. COUNT is the loop bound for
    /// the full-set check, so new items must be added before it.
    /// </summary>
    public enum COLLECTIBLETYPE
    {
        INVALID = -1,

        COLLECTIBLE_TIMOTHY_1 = 0,
        COLLECTIBLE_TIMOTHY_2,
        COLLECTIBLE_TIMOTHY_3,

        COLLECTIBLE_LILLIAN_1,
        COLLECTIBLE_LILLIAN_2,
        COLLECTIBLE_LILLIAN_3,

        COLLECTIBLE_THOMAS_1,
        COLLECTIBLE_THOMAS_2,
        COLLECTIBLE_THOMAS_3,

        COLLECTIBLE_BENNY_1,
        COLLECTIBLE_BENNY_2,
        COLLECTIBLE_BENNY_3,

        COLLECTIBLE_CALEB_1,
        COLLECTIBLE_CALEB_2,
        COLLECTIBLE_CALEB_3,

        COUNT
    };

    private const float ROTATION_SPEED = 50.0f;

    private Renderer[] mObjectRenderers;

    public COLLECTIBLETYPE mCollectibleType = COLLECTIBLETYPE.INVALID;
    public bool mIsFrontEndObject = false;
    public AudioClip mCollectAudio;

    [HideInInspector]
    public bool mAudioRecentlyPlayed = false;

    public string mTitleTerm = "";
    public string mTranscriptTerm = "";

	//Frontend/highlight variables for Collectibles
    public Color m_FrontendDefaultRimColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
    public float m_FrontendDefaultRimPower = 3.05f;
    public float m_FrontendDefaultRimThickness = 0.7f;
    public float m_FrontendDefaultRimFade = 0.7f;
    public Color m_FrontendHoverRimColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
    public float m_FrontendHoverRimPower = 3.05f;
    public float m_FrontendHoverRimThickness = 1.26f;
    public float m_FrontendHoverRimFade = 1.93f;


    void Start()
    {
        // Passing true also gathers renderers on inactive children, so the hover highlight reaches
        // parts that start hidden.
        mObjectRenderers = GetComponentsInChildren<Renderer>(true);

        // Front-end copies start in the default rim state rather than whatever values the material
        // was authored with.
        if (mIsFrontEndObject)
        {
            OnSelectionHover_Exit();
        }
    }

    /// <summary>
    /// Runs two checks against saved state: the current level's three items, and the whole-game
    /// set, which also needs the last normal level beaten.
    /// </summary>
    private void CheckAchievements()
    {
        // Check for timeline achievements
        int currentLevel = GameManager.Instance.Level;
        int collectedItemCount = 0;
        for (int i = 0; i < CollectiblesManager.Instance.m_LevelData[currentLevel].m_Collectibles.Length; ++i)
        {
            if (SaveGameController.Instance.GetCollection(CollectiblesManager.Instance.m_LevelData[currentLevel].m_Collectibles[i]))
                ++collectedItemCount;
        }
        // Each type appears in only one level's list, so the count reaches 3 only once all three
        // of that level's items are saved. Levels above 4 award nothing here.
        if (collectedItemCount >= CollectiblesManager.NUM_COLLECTIBLES_PER_LEVEL)
        {
            switch (currentLevel)
            {
                case 0:
                    Achievements.SetAchievement(ACHIEVEMENTS.COLLECT_HOUR_1);
                    break;
                case 1:
                    Achievements.SetAchievement(ACHIEVEMENTS.COLLECT_HOUR_2);
                    break;
                case 2:
                    Achievements.SetAchievement(ACHIEVEMENTS.COLLECT_HOUR_3);
                    break;
                case 3:
                    Achievements.SetAchievement(ACHIEVEMENTS.COLLECT_HOUR_4);
                    break;
                case 4:
                    Achievements.SetAchievement(ACHIEVEMENTS.COLLECT_HOUR_5);
                    break;
                default:
                    break;
            }
        }
        bool hasAllCollectibles = true;
        // Walks every type from 0 to COUNT-1; a single missing item clears the flag.
        for (int i = 0; i < (int)COLLECTIBLETYPE.COUNT; ++i)
        {
            if (SaveGameController.Instance.GetCollection((COLLECTIBLETYPE)i) == false)
            {
                hasAllCollectibles = false;
            }
        }
        if (SaveGameController.Instance.GetBeatenLastNormalLevel() == false)
        {
            hasAllCollectibles = false;
        }
        if (hasAllCollectibles)
        {
            Achievements.SetAchievement(ACHIEVEMENTS.REVEAL_THE_TRUTH);
        }
    }

    /// <summary>
    /// The one-second delay lets the pickup sounds started in SetCollected play before the item's
    /// own clip.
    /// </summary>
    private IEnumerator PlaySound(AudioClip clip)
    {
        yield return new WaitForSeconds(1.0f);

        Debug.Log("Play Sound!");

        SoundManager.Instance.PlayClip(clip, 0.5f);
    }
    public void SetCollected()
    {
        // Saved before CheckAchievements runs at the end, so this item counts toward the totals.
        SaveGameController.Instance.SaveCollectible(mCollectibleType, true);
        StartCoroutine(PlaySound(mCollectAudio));
        // The subtitle is keyed by the audio clip's name and starts at once, while the clip itself
        // starts a second later.
        SubtitleManager.Instance.BeginSubtitle(mCollectAudio.name);
        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCollectiblePickup, 0.5f);

        // Remove any enemies (within 5 enemies)
        for (int i = 0; i < 5; ++i)
        {
            // Only the first five entries of the enemy list are examined; any that are not
            // INACTIVE or INVALID are sent to DISAPPEAR.
            Enemy enemy = EnemyManager.Instance.GetEnemies()[i];

            if (enemy.CurrentState != CharacterStates.INACTIVE && enemy.CurrentState != CharacterStates.INVALID)
            {
                enemy.SetCharacterState(CharacterStates.DISAPPEAR);
            }
        }

        // Hide self
        MeshRenderer[] meshes = gameObject.GetComponentsInChildren<MeshRenderer>();
        // Hiding the meshes rather than deactivating the object keeps it, and its delayed sound
        // coroutine, running.
        foreach (var mesh in meshes)
        {
            mesh.enabled = false;
        }

        // Abort any random or scripted events which may be playing
        EventManager.Instance.AbortEvent();

        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCandlePickup, 0.3f);
        CheckAchievements();
        // The 1.5 second delay outlives PlaySound's 1 second wait; destroying the object sooner
        // would stop the coroutine before the clip played.
        Destroy(gameObject, 1.5f);
    }

	/// <summary>
	/// Swaps the rim shader parameters to the hover set on every cached renderer. It does nothing
	/// until Start has filled the cache.
	/// </summary>
	public void OnSelectionHover_Enter()
	{
		if (mObjectRenderers != null)
		{
			foreach (Renderer renderer in mObjectRenderers)
			{
				renderer.material.SetColor("_RimColor", m_FrontendHoverRimColor);
				renderer.material.SetFloat("_RimPower", m_FrontendHoverRimPower);
				renderer.material.SetFloat("_RimThickness", m_FrontendHoverRimThickness);
				renderer.material.SetFloat("_RimFade", m_FrontendHoverRimFade);
			}
		}
	}

	public void OnSelectionHover_Exit()
	{
		if (mObjectRenderers != null)
		{
			foreach (Renderer renderer in mObjectRenderers)
			{
				renderer.material.SetColor("_RimColor", m_FrontendDefaultRimColor);
				renderer.material.SetFloat("_RimPower", m_FrontendDefaultRimPower);
				renderer.material.SetFloat("_RimThickness", m_FrontendDefaultRimThickness);
				renderer.material.SetFloat("_RimFade", m_FrontendDefaultRimFade);
			}
		}
	}
}
