using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The trigger in front of the player: keeps what is within reach (candles, collectibles, drawings, lost items, item pickups and
/// destinations, WickBUTTons) for the PlayerController to pick up or light.
/// </summary>
public class CandleTrigger : MonoBehaviour
{
	private List<Candle> mCandles = new List<Candle>();

	private Collectible mCollectible = null;
	private Drawing mDrawing = null;
	private LostItem mLostItem = null;
	private ItemPickup mPickup = null;
	private ItemDestination mDestination = null;
	private WickBUTTon mButton = null;

	// The candle in reach nearest to the trigger (not the one in hand, nor a burnt out one)
	public Candle ClosestCandle
	{
		get
		{
			Candle closest = null;
			float closestDistance = float.MaxValue;

			for (int i = mCandles.Count - 1; i >= 0; --i)
			{
				Candle candle = mCandles[i];
				if (candle == null)
				{
					mCandles.RemoveAt(i);
					continue;
				}

				if (!candle.gameObject.activeInHierarchy || candle.IsHeld || candle.CurrentState == Candle.CandleState.REMOVED)
				{
					continue;
				}

				float distance = Vector3.Distance(candle.transform.position, transform.position);
				if (distance < closestDistance)
				{
					closest = candle;
					closestDistance = distance;
				}
			}

			return closest;
		}
	}

	/// <summary>
	/// The object in reach that the player would pick up before a candle: a collectible, a drawing, a lost item, an item to carry
	/// (when none is carried), the place for the carried item, or a WickBUTTon.
	/// </summary>
	public GameObject GetClosestPickup()
	{
		if (mCollectible != null)
		{
			return mCollectible.gameObject;
		}
		if (mDrawing != null)
		{
			return mDrawing.gameObject;
		}
		if (mLostItem != null)
		{
			return mLostItem.gameObject;
		}
		if (mPickup != null && mPickup.gameObject.activeInHierarchy && ForestManager.Instance.mCurrentHeldItem == null)
		{
			return mPickup.gameObject;
		}
		if (mDestination != null && mDestination.gameObject.activeInHierarchy && ForestManager.Instance.mCurrentHeldItem != null)
		{
			return mDestination.gameObject;
		}
		if (mButton != null)
		{
			return mButton.gameObject;
		}

		return null;
	}

	public void ClearCandleList()
	{
		mCandles.Clear();
	}

	public void SetDrawing(Drawing drawing)
	{
		mDrawing = drawing;
	}

	public void RemoveButton()
	{
		mButton = null;
	}

	public void RemoveCollectible()
	{
		mCollectible = null;
	}

	public void RemoveDestination()
	{
		mDestination = null;
	}

	public void RemoveDrawing()
	{
		mDrawing = null;
	}

	public void RemoveLostItem()
	{
		mLostItem = null;
	}

	public void RemovePickup()
	{
		mPickup = null;
	}

	private void OnTriggerEnter(Collider other)
	{
		Candle candle = other.GetComponentInParent<Candle>();
		if (candle != null && !mCandles.Contains(candle))
		{
			mCandles.Add(candle);
		}

		Collectible collectible = other.GetComponentInParent<Collectible>();
		if (collectible != null)
		{
			mCollectible = collectible;
		}

		Drawing drawing = other.GetComponentInParent<Drawing>();
		if (drawing != null)
		{
			mDrawing = drawing;
		}

		LostItem lostItem = other.GetComponentInParent<LostItem>();
		if (lostItem != null)
		{
			mLostItem = lostItem;
		}

		ItemPickup pickup = other.GetComponentInParent<ItemPickup>();
		if (pickup != null)
		{
			mPickup = pickup;
		}

		ItemDestination destination = other.GetComponentInParent<ItemDestination>();
		if (destination != null)
		{
			mDestination = destination;
		}

		WickBUTTon button = other.GetComponentInParent<WickBUTTon>();
		if (button != null)
		{
			mButton = button;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Candle candle = other.GetComponentInParent<Candle>();
		if (candle != null)
		{
			mCandles.Remove(candle);
		}

		if (mCollectible != null && mCollectible == other.GetComponentInParent<Collectible>())
		{
			mCollectible = null;
		}
		if (mDrawing != null && mDrawing == other.GetComponentInParent<Drawing>())
		{
			mDrawing = null;
		}
		if (mLostItem != null && mLostItem == other.GetComponentInParent<LostItem>())
		{
			mLostItem = null;
		}
		if (mPickup != null && mPickup == other.GetComponentInParent<ItemPickup>())
		{
			mPickup = null;
		}
		if (mDestination != null && mDestination == other.GetComponentInParent<ItemDestination>())
		{
			mDestination = null;
		}
		if (mButton != null && mButton == other.GetComponentInParent<WickBUTTon>())
		{
			mButton = null;
		}
	}
}
