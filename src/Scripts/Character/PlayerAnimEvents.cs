/*
 * Carries out the arm Animator's animation events on Player. These events spend and spawn a match,
 * change the match and candle flames, finish a pickup and drop the candle or flashlight.
 * PlayerController fires the arm triggers and sets mFocusObject. PickupCandle_Event reads that
 * focus to decide what was taken, then hands control back.
 */
using UnityEngine;

public class PlayerAnimEvents : MonoBehaviour {
	
	public Player mPlayer;

	public MatchCounter mMatchCounter;

	public void DecreaseMatchCount_Event(){
		// The count drops before the check, so the counter is shown only for zero or more, yet a
		// match is spawned either way.
		mPlayer.MatchCount--;
		if(mPlayer.MatchCount >=0){
			mMatchCounter.Show(mPlayer.MatchCount);
		}
		
		// spawn match
		GameObject thTempMatch = Instantiate(Resources.Load("Prefabs/Match")) as GameObject;
		// Parented to mMatchLocator with an identity local transform, so the match sits exactly at
		// the locator. Storing it in EquippedMatch lets the later light, extinguish and drop
		// events reach it.
		thTempMatch.transform.parent = mPlayer.mMatchLocator;
		thTempMatch.transform.localPosition = new Vector3(0,0,0);
		thTempMatch.transform.localRotation = Quaternion.identity;
		thTempMatch.transform.localScale = new Vector3(1,1,1);
		
		//assign here
		mPlayer.EquippedMatch = thTempMatch.GetComponent<Match>();
	}
	
	public void LightCandle_Event(){
		// inform candle to change
		if((mPlayer.EquippedCandle != null)){
			mPlayer.EquippedCandle.SetCandleState(Candle.CandleState.FLAME_GROW);
		}
	}

	public void LightWorldCandle_Event(){
		mPlayer.SetPlayerState(Player.PlayerState.LIGHTCANDLE);
	}
	
	public void PickupCandle_Event(){
		PlayerController pc = mPlayer.GetComponent<PlayerController>();
		
		// This candle is used only when no focus object was set.
		Candle tempCandle = mPlayer.FindClosestCandle();
		
		Drawing thDrawing = null;
		
		// try an pick up a collectible
		if(pc.mFocusObject != null){
			Candle tempFocusCandle = pc.mFocusObject.GetComponent<Candle>();
			Collectible thCollectible = pc.mFocusObject.GetComponent<Collectible>();
			thDrawing = pc.mFocusObject.GetComponent<Drawing>();
			LostItem tempLostItem = pc.mFocusObject.GetComponent<LostItem>();
			ItemPickup thPickup = pc.mFocusObject.GetComponent<ItemPickup>();
			ItemDestination thDest = pc.mFocusObject.GetComponent<ItemDestination>();
			WickBUTTon thButton = pc.mFocusObject.GetComponent<WickBUTTon>();
			
			// The first component found in this order wins; for example, an object with both
			// Candle and Collectible is taken as a candle. Each non-candle branch also removes the
			// object from CandleTrigger's list.
			if(tempFocusCandle != null){
				tempFocusCandle.IsDiscarded = false;
				mPlayer.TryPickUpCandle(tempFocusCandle);
			}
			else if(thCollectible != null){
				thCollectible.SetCollected();
				mPlayer.GetComponentInChildren<CandleTrigger>().RemoveCollectible();
			}
			else if(thDrawing != null){
				thDrawing.SetCollected();
				mPlayer.GetComponentInChildren<CandleTrigger>().RemoveDrawing();
			}
			else if(tempLostItem != null){
				tempLostItem.SetCollected();
				mPlayer.GetComponentInChildren<CandleTrigger>().RemoveLostItem();
			}
			else if(thPickup != null){
				thPickup.PickupItem();
				mPlayer.GetComponentInChildren<CandleTrigger>().RemovePickup();
			}
			else if(thDest != null){
				thDest.SetDelivered();
				mPlayer.GetComponentInChildren<CandleTrigger>().RemoveDestination();
			}
			else if(thButton != null){
				thButton.PressBUTTon();
				mPlayer.GetComponentInChildren<CandleTrigger>().RemoveButton();
			}
		}
		else if(tempCandle != null){
			tempCandle.IsDiscarded = false;
			mPlayer.TryPickUpCandle(tempCandle);
		}
        
		// Control returns only while the level is unfinished, or always on the prequel level. A
		// drawing leaves the control state as it is.
		if(ForestManager.Instance.IsLevelComplete == false || GameManager.Instance.IsPrequellevel == true){
            if (thDrawing == null)
            {
                pc.SetControllerState(PlayerController.EControlState.FULLCONTROL);
            }
		}

        // Cleared in every case, even when control is not given back.
        mPlayer.Controller.IsGrabbingCollectible = false;
    }
    
    
    public void LightMatch_Event(){
        // inform match to change
        if((mPlayer.EquippedMatch != null)){
            Match thMatch = mPlayer.EquippedMatch.GetComponent<Match>();
            if(thMatch != null)
                thMatch.SetMatchState(Match.MatchState.FLAME_GROW);
        }
    }

    public void ExtinquishMatch_Event()
    {
        // inform match to change
        if ((mPlayer.EquippedMatch != null))
        {
            mPlayer.EquippedMatch.SetMatchState(Match.MatchState.FLAME_SHRINK);
        }
    }
	
	public void DropMatch_Event(){
		if((mPlayer.EquippedMatch != null)){
			mPlayer.EquippedMatch.SetMatchState(Match.MatchState.TOSS);
		}
	}
	
	public void DropCandle_Event(){
		mPlayer.DropEquippedCandle();
	}
	
	public void LightFlashlight_Event(){
		mPlayer.GetComponentInChildren<Flashlight>().SetLight(true, true);
    }

    public void DropFlashlight_Event()
    {
        mPlayer.DropFlashlight();
    }
}
