/*
 * Counts presses of nine buttons and lights each button's lamp as the press is reported. On the
 * ninth press, if the saved flag is not yet set, it saves the flag, plays a sound, grants an
 * achievement, distorts the screen, removes enemies, freezes the forest, suspends gameplay and
 * starts LoadLevel. LoadLevel is a timed coroutine that teleports the player, shrinks the candle
 * flame and loads another scene. When the flag is already saved, presses replayed on load only
 * relight the lamps.
 */
using UnityEngine;
using System.Collections;

public class WickBUTTonManager : MonoBehaviour
{
    private const int MAX_BUTTONS = 9;
    private AudioSource m_AudioSource;
    public enum WICKBUTTON_NUM
    {
        BUTTON_1 = 0,
        BUTTON_2,
        BUTTON_3,
        BUTTON_4,
        BUTTON_5,
        BUTTON_6,
        BUTTON_7,
        BUTTON_8,
        BUTTON_9,
        COUNT
    };
    public Texture2D m_TeleportTexture;
    public GameObject m_LoadingPanel;

    public GameObject[] mButtonLights;
    public int mPressedCount = 0;

    public Vector3 m_TeleportLocation;
    public float m_WaitTime = 1.5f;
    public float m_TotalTime = 4.0f;
    static public WickBUTTonManager sInstance = null;
    static public WickBUTTonManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    /// <summary>
    /// mButtonLights is indexed by the enum value, so it needs one entry per button; the count goes
    /// up on every call, repeated ones included.
    /// </summary>
    public void SetButtonPressed(WICKBUTTON_NUM num)
    {
        mButtonLights[(int)num].SetActive(true);
        ++mPressedCount;


        // Returning here stops presses replayed from WickBUTTon.Start, which fire only when the
        // flag is already saved, from running the sequence a second time.
        if (SaveGameController.Instance.GetReduceTextureQuality())
        {
            return;
        }

        if (mPressedCount >= MAX_BUTTONS)
        {
            SaveGameController.Instance.SaveReduceTextureQuality(true);
            SoundManager.Instance.PlayClip(SoundBank.Instance.mLillianCreep, 0.5f);

            Achievements.SetAchievement(ACHIEVEMENTS.WICK_BUTTONS);

            ScreenEffects.Instance.ActivateWaveDistort(m_TotalTime);
            EnemyManager.Instance.RemoveEnemies();

            ForestManager.Instance.SetFreezeForestTime(true);
            GameManager.Instance.SuspendGameplay(true, 0.0f);

            EventManager.Instance.FinishEvent();
            StartCoroutine(LoadLevel());
        }
    }

    /// <summary>
    /// With the default m_WaitTime of 1.5, the scene load starts about 1.5 + 1.5 + 1 + 3 = 7
    /// seconds after the ninth press, and the loading panel appears one second after that.
    /// </summary>
    System.Collections.IEnumerator LoadLevel()
    {
        // wait
        yield return new WaitForSeconds(m_WaitTime);

        // teleport the player
        Vector3 loc = ForestManager.Instance.FixTerrainPosition(m_TeleportLocation + new Vector3(0.0f, 20.0f, 0.0f), 30.0f);
        GameManager.Instance.Player.transform.parent.position = loc + Vector3.up;
        GameManager.Instance.Player.transform.parent.rotation = Quaternion.identity;

        GameManager.Instance.mPlayerController.CameraFocusOnObject(mButtonLights[0].transform, 0.0f);

        // wait
        yield return new WaitForSeconds(m_WaitTime);

        SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mBlowOut, 0.5f);
        if (GameManager.Instance.mPlayer.EquippedCandle != null)
        {
            GameManager.Instance.mPlayer.EquippedCandle.SetCandleState(Candle.CandleState.FLAME_SHRINK);
        }

        yield return new WaitForSeconds(1.0f);

        if (m_AudioSource != null)
        {
            m_AudioSource.Play();
        }

        yield return new WaitForSeconds(m_WaitTime * 2.0f);

        // load the new area
        yield return new WaitForEndOfFrame();
        SceneManager.Instance.LoadScene(SceneManager.LoadingScene.WICKBUTT);

        yield return new WaitForSeconds(1.0f);

        m_LoadingPanel.SetActive(true);
    }

    // Use this for initialization
    void Awake()
    {
        // Unity runs Awake on scene objects before any Start, so WickBUTTon.Start finds this
        // instance already set.
        sInstance = this;
        m_LoadingPanel.SetActive(false);

        m_AudioSource = GetComponent<AudioSource>();
    }
}
