/*
 * Runs a one-time jump scare. After Activate, a distant figure keeps facing away from the player,
 * and a meter fills while the player stays within range and passes the dot-product check against
 * her. When the meter exceeds its limit, the Scare coroutine slows the player, swaps in a close
 * figure placed just in front of the camera, and plays screen, sound and shake effects. It then
 * unlocks an achievement and, once per save, a lost item, and finally deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class ScreamingLady : MonoBehaviour 
{
	/// <summary>
	/// Accumulated meter. It fills faster the closer the player stands.
	/// </summary>
	public float mThreshold = 0.0f;
	/// <summary>
	/// Used both as the range for filling and as the limit the meter must exceed.
	/// </summary>
	public float mMaxThreadhold = 20.0f;

	public AudioClip mScreamClip;
	public AudioClip mSpookClip;
	public AudioClip mScareClip;

	public AudioClip mEvidenceClip;

	public GameObject mFarLadyGO;
	public GameObject mCloseLadyGO;

	public SkinnedMeshRenderer mMeshRenderer;

	bool mIsActive = false;

	Transform mPlayerTrans;

	public string mBurningWomanEvidenceUnlockedTerm;

	void Start()
	{
		mFarLadyGO.SetActive(false);
		mCloseLadyGO.SetActive(false);

		// The parent of the player object is used for position and facing throughout.
		mPlayerTrans = GameManager.Instance.Player.transform.parent;
	}

	public void Activate()
	{
		if( !mIsActive )
		{
			mIsActive = true;
			mFarLadyGO.SetActive( true );
		}
	}

	IEnumerator Scare()
	{
		Player player = GameManager.Instance.Player;
		// Movement and rotation are scaled down during the scare and set back to 1 a second after
		// the close figure appears.
		player.Controller.ModifyMove(0.05f,0.05f);
		player.Controller.ModifyRotation(0.1f,0.1f);
		
		SoundManager.Instance.PlayClip( mSpookClip );
		mFarLadyGO.GetComponent<AudioSource>().Stop();
		mFarLadyGO.GetComponent<Animator>().SetTrigger("Turn");
		yield return new WaitForSeconds(1.5f);
		mFarLadyGO.SetActive(false);

		mCloseLadyGO.SetActive(true);
		
		ScreenEffects.Instance.SetDoubleVision(true, 1f);
		ScreenEffects.Instance.IncreaseBloodOverlay(1f);
		ScreenEffects.Instance.IncreaseBloodOverlay(1f);
		SoundManager.Instance.PlayClip( mScreamClip );
		SoundManager.Instance.PlayClip( mScareClip );
		
		// Places the close figure 1.3 units ahead of the player, 1.9 units lower and 0.05 to the
		// right, turned 180° to face the player.
		mCloseLadyGO.transform.position = mPlayerTrans.transform.position + mPlayerTrans.transform.forward * 1.3f;
		mCloseLadyGO.transform.position -= Vector3.up * 1.9f;
		mCloseLadyGO.transform.position += mPlayerTrans.transform.right * 0.05f;
		mCloseLadyGO.transform.rotation = mPlayerTrans.transform.rotation * Quaternion.Euler(0,180,0);
		mCloseLadyGO.GetComponent<Animator>().SetTrigger("Scare");
		
		GameObject spawnPrefab;
		spawnPrefab = Instantiate( Resources.Load( "Prefabs/FX/portalEffect" ) as GameObject );
		spawnPrefab.transform.position = transform.position + Vector3.up;
		Destroy(spawnPrefab, 5f);
		
		GameManager.Instance.Player.StartCameraShake(1f);

		SoundManager.Instance.PlayClip( SoundBank.Instance.mScares[1], 0.25f, false );
		yield return new WaitForSeconds(1.0f);
		player.Controller.ModifyMove(1f,1f);
		player.Controller.ModifyRotation(1f,1f);
		
		mCloseLadyGO.SetActive(false);
		yield return new WaitForSeconds(2.0f);

		Achievements.SetAchievement(ACHIEVEMENTS.MOMMY_DEAREST);

		// The evidence message, save entry and clip play only if lost item 12 was not already
		// saved.
		if(SaveGameController.Instance.GetLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_12) == false)
		{
			LostItemsManager.Instance.DisplayUnlockedMessage(mBurningWomanEvidenceUnlockedTerm);
			SaveGameController.Instance.SaveLostItem(LostItem.LOSTITEMTYPE.LOSTITEM_12, true);

			SoundManager.Instance.PlayClip(mEvidenceClip);
			SubtitleManager.Instance.BeginSubtitle(mEvidenceClip.name);
		}

		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}

	void Update()
	{
		if( mIsActive )
		{
			mFarLadyGO.transform.forward = ( mFarLadyGO.transform.position - mPlayerTrans.position ).normalized;

			float dist = Utils.PlayerDistToObject( mFarLadyGO );
			if( dist < mMaxThreadhold
			    && Utils.PlayerDotProductTo( mFarLadyGO ) < -0.8f )
			{
				// Example: standing 10 units away with the limit at 20 adds 10 per second, so the
				// meter passes 20 after about two seconds of meeting the conditions.
				mThreshold += ( mMaxThreadhold - dist ) * Time.deltaTime;

				if( mThreshold > mMaxThreadhold )
				{
					// Clearing mIsActive first makes the scare start only once.
					mIsActive = false;
					StartCoroutine( Scare() );
				}
			}
		}
	}

}
