/*
 * Drop-off point for a carried item. It starts deactivated behind a drifting "cloudy" material,
 * and ItemPickup activates it when its item is picked up. SetDelivered swaps in the visible
 * material, stops the drift, disables the collider and clears the held item. For ordinary items it
 * also reports the delivery to the forest manager and may play an evidence clip; for the camp key
 * it opens the camp gate.
 */
using UnityEngine;
using System.Collections;

public class ItemDestination : MonoBehaviour 
{
	public Material mInvisibleMat;
	public Material mVisibleMat;

	public bool mIsCampKey;
	public LostItem.LOSTITEMTYPE mLostItemType;
	public AudioClip mEvidenceAudioClip;
	
	private MeshRenderer[] mObjectRenderers;
	private bool mIsCloudy;
	private Vector2 mScrollSpeed;
	
	void Awake ()
	{
		// Each destination gets its own random drift rate in [-0.2, 0.2] per axis, so several
		// clouds do not move in step.
		mScrollSpeed = new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
	}

	// Use this for initialization
	void Start () 
	{
		mIsCloudy = true;
		mObjectRenderers =  GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer obj in mObjectRenderers)
		{
			obj.material = mInvisibleMat;
		}
		mIsCloudy = true;
		// Deactivating here keeps the destination hidden until a pickup activates it; Start runs
		// once, so that later activation does not hide it again.
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (mIsCloudy)
		{
			foreach(MeshRenderer obj in mObjectRenderers)
			{
				// The offset is sin and cos of time times the rate, so the texture sways within
				// [-1, 1] instead of sliding away without limit.
				obj.material.SetTextureOffset("_MainTex", new Vector2(Mathf.Sin(Time.time *mScrollSpeed.x),Mathf.Cos(Time.time *mScrollSpeed.y)));
			}
		}
	}

    /// <summary>
    /// Waits one second, polls every frame until the bark audio stops, and waits one more second.
    /// It then plays the evidence clip with the subtitle keyed by the clip's name, but only while
    /// not all items are delivered.
    /// </summary>
    private IEnumerator PlayDeliveryItemSound()
    {
        yield return new WaitForSeconds(1f);

        bool barkPlaying = true;
        while (barkPlaying == true)
        {
            barkPlaying = AudioBanksManager.Instance.IsPlaying();
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(1f);

		if (mEvidenceAudioClip != null && ForestManager.Instance.AllItemsDelivered == false)
        {
			SoundManager.Instance.PlayClip(mEvidenceAudioClip, 0.75f, false);
			SubtitleManager.Instance.BeginSubtitle(mEvidenceAudioClip.name);
        }
    }

	public void SetDelivered()
	{
		Debug.Log("Delivered");

        if (mIsCampKey == false)
        {
            if (mLostItemType != LostItem.LOSTITEMTYPE.INVALID)
            {
                // The clip is started only while the save data does not yet record this lost item
                // as found.
                if (SaveGameController.Instance.GetLostItem(mLostItemType) == false)
                {
                    StartCoroutine(PlayDeliveryItemSound());
                }
            }
            ForestManager.Instance.DeliverItem();	
        }
		ForestManager.Instance.mCurrentHeldItem = null;
		GameManager.Instance.mPickupIcon.ClearPickupIcon();
		SoundManager.Instance.PlayClip(SoundBank.Instance.mCandleDrop, 0.5f, false);	
		foreach(MeshRenderer obj in mObjectRenderers)
		{
			obj.material = mVisibleMat;
		}
		mIsCloudy = false;
		// With the collider off, this destination no longer collides.
		GetComponent<BoxCollider>().enabled = false;

		if (mIsCampKey == true)
		{
			EventManager.Instance.mPrequelGraveyardEvent.CampGateOpened();
		}
	}
}
