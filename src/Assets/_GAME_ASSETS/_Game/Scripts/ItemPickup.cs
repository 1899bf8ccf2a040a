/*
 * Collectible the player carries to its ItemDestination. PickupItem activates that destination,
 * records this item as the forest manager's held item and hides its renderers. The camp key then
 * removes two guide ravens and plays a key bark that depends on whether the gate was already
 * visited. Other items bring in their enemy, play a pickup bark graded by how many items were
 * delivered, later play a pickup clip and deactivate, generate three candles, and sometimes
 * activate the screaming lady. SetVisible switches between the visible and cloudy materials, and
 * Update drifts the cloudy one.
 */
using UnityEngine;
using System.Collections;

public class ItemPickup : MonoBehaviour 
{
	public Enemy.EENEMYID mEnemyID;
	public ItemDestination mDestination;
	public Sprite mIconSprite;
	public AudioClip[] mPickupClips;

	public Material mVisibleMat;
	public Material mInvisibleMat;
	public bool mIsCampKey;
	
	private Renderer[] mObjectRenderers;
	private bool mIsCloudy;
	private Vector2 mScrollSpeed;
	
	void Awake ()
	{
		// Random drift rate per axis in [-0.2, 0.2], so pickups do not drift together.
		mScrollSpeed = new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
	}

	// Use this for initialization
	void Start () 
	{
		mObjectRenderers =  GetComponentsInChildren<Renderer>();
		// Pickups begin without drift until SetVisible(false) turns the cloudy state on.
		mIsCloudy = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (mIsCloudy)
		{
			foreach(MeshRenderer obj in mObjectRenderers)
			{
				obj.material.SetTextureOffset("_MainTex", new Vector2(Mathf.Sin(Time.time *mScrollSpeed.x),Mathf.Cos(Time.time * mScrollSpeed.y)));
			}
		}
	}

	public void SetVisible(bool onoff)
	{
		// Cloudy is simply the opposite of visible, so drifting runs only while the item is
		// hidden.
		mIsCloudy = !onoff;
		foreach(MeshRenderer obj in mObjectRenderers)
		{
			if (onoff)
			{
				obj.material = mVisibleMat;
			}
			else
			{
				obj.material = mInvisibleMat;
			}
		}
	}

	private IEnumerator PlayAudioClip()
	{
		// A random delay of 0.5 to 1 second, then a poll every frame until the bark audio stops,
		// so the pickup clip does not overlap it.
		float waitTime = UnityEngine.Random.Range(0.5f, 1f);
		yield return new WaitForSeconds(waitTime);

		bool repeat = true;
		while (repeat == true)
		{
			repeat = AudioBanksManager.Instance.IsPlaying();
			yield return new WaitForSeconds(Time.deltaTime);
		}
	    SoundManager.Instance.PlayRandomClipAtLocation(mPickupClips, Vector3.zero, 0.8f, 175f);
		ForestManager.Instance.IncreaseAmbienceLevel(10.0f);
		// Deactivation is the last step here because it would also stop this coroutine, which runs
		// on this object.
		gameObject.SetActive(false);
	}

	public void PickupItem()
	{
		if (mIsCampKey == false)
		{
			// Only ordinary items bring in their linked enemy and reset the event cooldown; the
			// camp key skips this.
			Enemy enemy = EnemyManager.Instance.GetEnemy(mEnemyID);
			EnemyManager.Instance.SetEnemyPresent(enemy);
			EventManager.Instance.ResetCooldown();
			EnumComponent enumComp = GetComponent<EnumComponent>();
			// The raven manager is checked with Exists before Instance is read.
			if (enumComp != null && GuideRavenManager.Exists() == true)
			{
				GuideRavenManager.Instance.CurrentDeliveryType = enumComp.m_CollectibleType;
			}
		}
        if (mIconSprite != null)
		{
			GameManager.Instance.mPickupIcon.SetPickupIcon(mIconSprite);
		}
		SoundManager.Instance.PlayRandomClip(SoundBank.Instance.mCollectiblePickup, 0.5f);
		mDestination.gameObject.SetActive(true);
		ForestManager.Instance.mCurrentHeldItem = this;
		ForestManager.Instance.SetItemsAvailable(false);
		foreach(MeshRenderer obj in mObjectRenderers)
		{
			// Ordinary items only disable their renderers here, because the PlayAudioClip
			// coroutine must keep running on this object until it deactivates the object itself.
			obj.enabled = false;
		}	

		if (mIsCampKey == true)
		{
			// The key starts no coroutine, so it can be deactivated at once.
			gameObject.SetActive(false);
			GuideRavenManager.Instance.RemoveRaven(Raven.GuideType.NIGHT_START, Collectible.COLLECTIBLETYPE.INVALID);
			GuideRavenManager.Instance.RemoveRaven(Raven.GuideType.CAMP_MAP, Collectible.COLLECTIBLETYPE.INVALID);

			if (AudioBanksManager.Exists() == true)
			{
				AudioBanksManager abm = AudioBanksManager.Instance;
				abm.TransitionAvailability(AudioBank.Availability.HoldingFlashlight);
				if (abm.m_HasBeenToGate == true)
				{
					abm.PlayAudioBark(AudioBank.Content.Misc,
					                  AudioBank.Availability.HoldingFlashlight,
					                  AudioBank.Location.ANY, 
					                  AudioBanksManager.Instance.m_PicksUpKeyAfterGate);

				}
				else
				{
					abm.PlayAudioBark(AudioBank.Content.Misc,
					                  AudioBank.Availability.HoldingFlashlight,
					                  AudioBank.Location.ANY, 
					                  AudioBanksManager.Instance.m_PicksUpKeyBeforeGate);
				}
			}
			// Returning here means the key never generates candles or rolls for the screaming
			// lady.
			return;
		}
		else
		{
			StartCoroutine (PlayAudioClip());

			AudioBank.Availability availability = AudioBank.Availability.DeliveringFirstItem;
			string collectibleType = string.Empty;
			// Graded by deliveries so far: 0 gives the first-item bark, 1 to 3 gives the next-item
			// bark, and 4 or more gives the last-item bark with an empty collectible type. For
			// example, 2 delivered gives DeliveringNextItem.
			if (ForestManager.Instance.mItemsDelivered <= 0)
			{
				availability = AudioBank.Availability.DeliveringFirstItem;
				collectibleType = GetComponent<EnumComponent>().m_CollectibleType.ToString();
			}
			else if (ForestManager.Instance.mItemsDelivered < 4)
			{
				availability = AudioBank.Availability.DeliveringNextItem;
				collectibleType = GetComponent<EnumComponent>().m_CollectibleType.ToString();
			}
			else
			{
				availability = AudioBank.Availability.DeliveringLastItem;
				collectibleType = string.Empty;
			}
			
			if (AudioBanksManager.Exists() == true)
			{
				AudioBanksManager abm = AudioBanksManager.Instance;
				abm.TransitionAvailability(availability);
				abm.PlayAudioBark(0.5f, 
				                  AudioBank.Content.PickupItem, 
				                  availability, 
				                  AudioBank.Location.ANY, 
				                  collectibleType);
			}
		}

		for (int i = 0; i < 3; i++)
        {
            ForestManager.Instance.GenerateSingleCandle();
		}

        // The screaming lady is activated only when Utils.Rand100 is below 10.
        if (Utils.Rand100 < 10)
		{
			ForestManager.Instance.mScreamingLady.Activate();
		}
	}
}
