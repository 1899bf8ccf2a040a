/*
 * Schedules and runs a level's scripted scare events from one scene-wide instance. Start gathers
 * every EventBase and EventLocation under this object. Update then counts down a cooldown during
 * gameplay, picks an event through SelectEvent and calls its OnEnter. It forwards OnUpdate each
 * frame until the event calls FinishEvent or AbortEvent, which run its OnLeave and clear it.
 * Location triggers report through SetLocationOccupied, which keeps a flag set of occupied zones
 * and can also start an event after its own shorter cooldown. Suspense, encounter counts and a
 * penalty for a player who stays put steer which event is chosen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Range in seconds for the randomized wait between events, lowered by level or time of day
	/// when it is rolled.
	/// </summary>
	private const float MIN_EVENT_COOLDOWN = 15f;
	private const float MAX_EVENT_COOLDOWN = 20f;
	/// <summary>
	/// Wait after a location-triggered start before SetLocationOccupied may start another one.
	/// </summary>
	private const float LOCATION_COOLDOWN = 7.0f;

	/// <summary>
	/// Player movement below this distance between event checks counts as staying in place once the
	/// level timer passes 60 seconds.
	/// </summary>
	private const float MIN_MOVEMENT_NAG_DISTANCE = 15f;
	/// <summary>
	/// Penalty score above which Update forces a chase-style event. Each lazy check adds 20 and
	/// each failed selection adds 2, so three lazy checks (60) trip it, as do two lazy checks plus
	/// six failed one-second retries (40 + 12 = 52).
	/// </summary>
	private const int MOVE_YOUR_BUTT_THRESHOLD = 50;

	private const int MOVE_YOUR_BUTT_LAZY_PENALTY = 20;
	private const int MOVE_YOUR_BUTT_NO_EVENT_PENALTY = 2;

	public Text mDebugMenu;

    [HideInInspector] public bool mDebugEventsMainMenu = true;
    [HideInInspector] public bool mDebugEventMenu;
	public bool mDebugEventsOff;

    /// <summary>
    /// Debug menu state read by UpdateDebugEventMenu and ForceStartEvent(int). Sub menu 0 lists
    /// events with no required enemy, and 1 to 4 list those needing Timothy, Lillian, Thomas or
    /// Caleb. The start index is how many matching events to skip.
    /// </summary>
    [HideInInspector] public int mDebugEventsSubMenu;
    [HideInInspector] public int mDebugEventsStartIndex;

    public Event_BennyChase mBennyChaseEvent;
    public Event_EpilogueCutscene	mEpilogueEvent;
    public Event_TimFlicker mTimIntroEvent;
    public Event_LillianIntro mLillianIntroEvent;
    public Event_TomFlicker mTomIntroEvent;
	public Event_LillianTeleport mLillianTeleportEvent;
	public Event_TimothySprint mTimSprintEvent;
	public Event_LillianFloatTowards mLillianFloatEvent;
	public Event_ThomasCreep mTomCreepEvent;

	public Event_PrequelGraveyardIntro mPrequelGraveyardEvent;
	public Event_PrequelOutro mPrequelOutroEvent;

	public Event_LillianHideNSeek mHideNSeekEvent;

	/// <summary>
	/// One-shot requests consumed by SelectEvent, which checks them ahead of normal selection.
	/// </summary>
	private bool mTimIntroQueued;
	private bool mLillianIntroQueued;
	private bool mTomIntroQueued;
	private bool mEpilogueEventQueued;

	private bool mPrequelOutroQueued;


    private List<EventBase> mEvents = new List<EventBase>();

	/// <summary>
	/// Halves of a dual event; AbortEvent and FinishEvent clear each slot as its event reports and
	/// end the active event only after both are null.
	/// </summary>
	public EventBase mFirstDualEvent;
	public EventBase mSecondDualEvent;


	private List<EventLocation> mEventLocations = new List<EventLocation>();

	/// <summary>
	/// Player position when Update last started an event; it is Vector3.zero until then, so the
	/// first movement check measures from the origin.
	/// </summary>
	private Vector3 mPreviousLocation;

	private int mMoveYourButtPenaltyCounter;
	/// <summary>
	/// Times the penalty has fired; it is also fed to Utils.Random when choosing the forced event.
	/// </summary>
	private int mMoveYourButtSuperMotivator;

	/// <summary>
	/// Seconds until Update next tries to select an event. It is not reset when an event starts,
	/// only when one finishes or selection fails, so after AbortEvent it is still below zero and a
	/// new event is picked on the next gameplay frame.
	/// </summary>
	private float mCooldown = 0;
	private float mCooldownModifier = 0;
    private EventBase mActiveEvent;
	/// <summary>
	/// Last event started by Update; SelectEvent skips it so the same event does not run twice in a
	/// row.
	/// </summary>
	private EventBase mPreviousEvent;

	/// <summary>
	/// Set by AbortEvent and FinishEvent and cleared when Update rolls a new selection, so
	/// IsRepeatEnemyEvent only answers true between an event ending and the next selection.
	/// </summary>
	private bool mIsRepeatEnemyEvent = false;

	private bool mShowDebug;

	/// <summary>
	/// Bit flags of the zones currently holding the player, kept by SetLocationOccupied.
	/// </summary>
	private EventLocationType mOccupiedLocations;

	private string mLastEventName = "None";

	private bool mFreezeCountdown = false;

    public static EventManager Instance
    {
        get { return sInstance; }
    }
    static EventManager sInstance;

    public int MoveYourButtTotalCount
	{
		get { return mMoveYourButtSuperMotivator; }
	}

    public bool IsEventActive
    {
        get { return mActiveEvent != null; }
    }

    public bool IsHideNSeekEvent
    {
        get { return mActiveEvent != null && mActiveEvent == mHideNSeekEvent; }
    }

    /// <summary>
    /// Counts down in Update only while positive and no event is active, so it can end slightly
    /// below zero.
    /// </summary>
    private float mLocationEventCooldown;

	/// <summary>
	/// Suspense added by finished events (clamped to 0..70 outside the last level); SelectEvent
	/// adds player fear to it to decide which events are available.
	/// </summary>
	private int mSuspenseTotal;
    public int SuspenseTotal
	{
		get { return mSuspenseTotal; }
		set { mSuspenseTotal = value; }
	}

    public bool IsEpilogueEventQueued
	{
		get { return mEpilogueEventQueued; }
	}

    public bool IsPrequelEventActive
    {
        get { return (mActiveEvent == mPrequelGraveyardEvent || mActiveEvent == mPrequelOutroEvent); }
    }
    private void Awake()
    {
        // The last instance to wake becomes the one reached through Instance.
        sInstance = this;
    }

    /// <summary>
    /// Collects zones and events from child components once; OnInit runs on each event before any
    /// event can be selected.
    /// </summary>
    void InitializeEvents()
    {
        EventLocation[] zones = GetComponentsInChildren<EventLocation>();
		foreach (EventLocation zone in zones)
		{
			mEventLocations.Add(zone);
		}

        EventBase[] events = GetComponentsInChildren<EventBase>();
        foreach (EventBase e in events)
        {
            mEvents.Add(e);
            e.OnInit();
        }
    }

    void Start()
	{
		InitializeEvents();

		// Example: a roll of 18 on level 4 gives 18 - 6 = 12 seconds before the first event; the
		// last level always waits 15.
		mCooldown = UnityEngine.Random.Range(MIN_EVENT_COOLDOWN, MAX_EVENT_COOLDOWN) - GameManager.Instance.Level * 1.5f;
		if(GameManager.Instance.IsLastLevel)
		{
			mCooldown = MIN_EVENT_COOLDOWN;
		}
		mLocationEventCooldown = LOCATION_COOLDOWN;
	}

	/// <summary>
	/// The intro is returned by the next SelectEvent call, ahead of everything but the epilogue,
	/// and suspense restarts from 0.
	/// </summary>
	public void QueueTimothyIntro()
	{
		mTimIntroQueued = true;
		mSuspenseTotal = 0;
	}

	public void QueueLillianIntro()
	{
		mLillianIntroQueued = true;
		mSuspenseTotal = 0;
	}

	public void QueueThomasIntro()
	{
		mTomIntroQueued = true;
		mSuspenseTotal = 0;
	}

	public void SetFreezeEvents( bool onoff )
	{
		mFreezeCountdown = onoff;
	}

	/// <summary>
	/// Combines the flags of every zone whose bounds contain the player, so overlapping zones yield
	/// several bits.
	/// </summary>
	public EventLocationType GetAllCurrentPlayerLocations()
	{
		EventLocationType p = EventLocationType.NONE;
		foreach (EventLocation z in mEventLocations)
		{
			if (z.PointInsideBound(GameManager.Instance.mPlayer.transform.position))
            {
                p |= z.mEventLocation;
            }
		}
		return p;
	}

	/// <summary>
	/// True when any zone of exactly this type contains the point; a zone whose flag only overlaps
	/// the requested value does not match.
	/// </summary>
	public bool PointInsideLocation( Vector3 point, EventLocationType locationType )
	{
        bool insideZone = false;
		foreach (EventLocation z in mEventLocations)
		{
			if (z.mEventLocation == locationType && z.PointInsideBound(point))
            {
                insideZone = true;
            }
		}
		return insideZone;
	}

    /// <summary>
    /// Like the prequel branch of FinishEvent, this subtracts the forest time of day from the
    /// rolled wait.
    /// </summary>
    public void ResetCooldown()
    {
		mCooldownModifier = ForestManager.Instance.GetTimeOfDay();
        mCooldown = UnityEngine.Random.Range(MIN_EVENT_COOLDOWN, MAX_EVENT_COOLDOWN) - mCooldownModifier;
	}

	public bool IsLocationOccupied( EventLocationType locationType )
	{
		return ((mOccupiedLocations & locationType) != EventLocationType.NONE);
	}

	/// <summary>
	/// Updates the occupied flags and tells the active event when the player enters its encounter
	/// zone or leaves its abandon zone, then may start an event from the location trigger.
	/// </summary>
	public void SetLocationOccupied( EventLocationType locationType, bool isOccupied )
	{
		if (isOccupied && !IsLocationOccupied(locationType))
		{
			mOccupiedLocations |= locationType;
			if (mActiveEvent != null && mActiveEvent.mEncounterLocation == locationType)
			{
				mActiveEvent.OnEnterLocationTrigger(locationType);
			}
		}
		else if (!isOccupied && IsLocationOccupied(locationType))
		{
			// XOR clears the flag here because the check above found it set.
			mOccupiedLocations ^= locationType;
			if (mActiveEvent != null && mActiveEvent.mAbandonLocation == locationType)
			{
				mActiveEvent.OnExitLocationTrigger(locationType);
			}
		}

		// Starts an event only when none is running and the location cooldown has run out. A null
		// selection leaves the cooldown expired, so the next trigger retries. Unlike Update, this
		// path does not set mPreviousEvent.
		if (mActiveEvent == null && mLocationEventCooldown <= 0f)
		{
			mActiveEvent = SelectEvent();
			if (mActiveEvent != null)
			{
				mActiveEvent.OnEnter();
				mLocationEventCooldown = LOCATION_COOLDOWN;
			}
		}
		else if (mLocationEventCooldown < 0f)
		{
			// Reached only while an event runs with the cooldown already below zero; rearming it
			// delays the next location-triggered start.
			mLocationEventCooldown = LOCATION_COOLDOWN;
		}
	}

	/// <summary>
	/// True only after an event has ended and before Update's next selection, and only when the
	/// given enemy was the primary enemy of the last event Update started.
	/// </summary>
	public bool IsRepeatEnemyEvent( Enemy.EENEMYID enemyId )
	{
		if (mPreviousEvent == null)
		{
			return false;
		}

		if (mIsRepeatEnemyEvent && mPreviousEvent.mRequiredPrimaryEnemy == enemyId)
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Ends any running event with FinishEvent(null), which ends a dual event only if both dual
    /// slots are already empty. It then starts e directly, bypassing selection, cooldowns and
    /// mPreviousEvent.
    /// </summary>
    public void ForceStartEvent(EventBase e)
    {
        if (mActiveEvent != null)
        {
            FinishEvent(null);
        }

        mActiveEvent = e;

        Debug.Log("[EVENT] Selected Event: " + mActiveEvent.ToString());
        mActiveEvent.OnEnter();
    }

    /// <summary>
    /// Starts the event at the given position in the current debug sub menu after skipping
    /// mDebugEventsStartIndex matching events, so the entry UpdateDebugEventMenu prints as number
    /// k+1 has offset k.
    /// </summary>
    public void ForceStartEvent( int offset )
    {
        if (mActiveEvent != null)
        {
            FinishEvent(null);
        }

        int startIndex = mDebugEventsStartIndex;
        int counter = 0;
        foreach (EventBase e in mEvents)
        {
            if ((mDebugEventsSubMenu == 0 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.NONE)
                || mDebugEventsSubMenu == 1 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.TIMOTHY 
                || mDebugEventsSubMenu == 2 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.LILLIAN 
                || mDebugEventsSubMenu == 3 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.THOMAS 
				|| mDebugEventsSubMenu == 4 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.CALEB)
			{
                // Example: start index 2 and offset 1 skip the first two matches, count the third
                // as 0 and start the fourth.
                if (startIndex == 0 && counter == offset)
                {
					// Required enemies are marked present before the forced event enters.
					if (e.mRequiredPrimaryEnemy != Enemy.EENEMYID.NONE)
                    {
                        EnemyManager.Instance.GetEnemy(e.mRequiredPrimaryEnemy).IsPresent = true;
                    }
                    if (e.mRequiredSecondaryEnemy != Enemy.EENEMYID.NONE)
                    {
                       EnemyManager.Instance.GetEnemy(e.mRequiredSecondaryEnemy).IsPresent = true;
                    }

                    mActiveEvent = e;

                    Debug.Log("[EVENT] Forced Event: " + mActiveEvent.ToString());
                    mActiveEvent.OnEnter();
                    mDebugEventMenu = false;
                }
                if (startIndex > 0)
                {
                    startIndex--;
                }
                else
                {
                    counter++;
                }
            }
        }
    }
    /// <summary>
    /// SelectEvent does not clear this flag, so every selection returns the epilogue while it stays
    /// set.
    /// </summary>
    public void StartEpilogueEvent()
	{
		Debug.Log("[EVENT] EPILOGUE EVENT QUEUED!!!");
		mEpilogueEventQueued = true;
	}

    /// <summary>
    /// Returns the next event or null. A queued epilogue or intro wins, in that order. Otherwise
    /// the events available at the current suspense rating are narrowed to those with the fewest
    /// encounters, biased toward one location, and one is picked at random.
    /// </summary>
    private EventBase SelectEvent()
	{

		if (mEpilogueEventQueued)
		{
			return mEpilogueEvent;
		}

		if (mTimIntroQueued)
		{
			mTimIntroQueued = false;
			return mTimIntroEvent;
		}

		if (mLillianIntroQueued)
		{
			mLillianIntroQueued = false;
			return mLillianIntroEvent;
		}

		if (mTomIntroQueued)
		{
			mTomIntroQueued = false;
			return mTomIntroEvent;
		}

        // Example: suspense 40 plus fear 75 gives 115, clamped to 100.
        int currentSuspenseRating = Mathf.Clamp(mSuspenseTotal + (int)GameManager.Instance.Player.FearRating, 0, 100);
        List<EventBase> availableEvents = new List<EventBase>();
		int lowestEncounterTotal = int.MaxValue;
		EventLocationType locationType = EventLocationType.NONE;
        foreach (EventBase e in mEvents)
        {
            if (e.IsAvailable(currentSuspenseRating))
			{
				// Skipping the previous event means it cannot run twice in a row; if it is the
				// only available event, null is returned.
				if (e == mPreviousEvent)
				{
					continue;
				}
				availableEvents.Add(e);

				// Tracks the lowest encounter count. A new lower minimum resets the preferred
				// location, and among events tied at the minimum, the last one with a location
				// sets it.
				if (e.EncounterCounter <= lowestEncounterTotal)
				{
					if (e.EncounterCounter < lowestEncounterTotal)
					{
						locationType = EventLocationType.NONE;
					}

					if (e.EventLocation != EventLocationType.NONE)
					{
						locationType = e.EventLocation;
					}
				    
					lowestEncounterTotal = e.EncounterCounter;
				}
            }
        }

        Debug.Log("PreferedLocation: " + locationType);

		if (availableEvents.Count > 0)
		{
			for (int i=availableEvents.Count-1; i>=0; i--)
			{
				// Drops every event above the minimum count, and drops each event in a different
				// location when Utils.Rand100 is below 75. Example: A (count 1), B (count 0,
				// shack) and C (count 0, no location) give shack as preferred; A goes, C goes on
				// most rolls, leaving B alone or B and C at even odds.
				if (availableEvents[i].EncounterCounter != lowestEncounterTotal || (availableEvents[i].mEventLocation != locationType && Utils.Rand100 < 75))
				{
					availableEvents.RemoveAt(i);
				}
			}

			return availableEvents[UnityEngine.Random.Range(0, availableEvents.Count)];
		}

        return null;
	}

    /// <summary>
    /// Ends the active event without crediting it: suspense, encounter count and cooldown stay
    /// unchanged, so Update's expired cooldown selects a replacement on the next gameplay frame. A
    /// dual event ends only once both halves have reported.
    /// </summary>
    public void AbortEvent(EventBase e = null)
    {
		if (mActiveEvent != null)
		{
			if( mActiveEvent.mDualEvent )
			{
				if( e != null )
				{
					if( e == mFirstDualEvent )
					{
						mFirstDualEvent.OnLeave();
						mFirstDualEvent = null;
					}
					if( e == mSecondDualEvent )
					{
						mSecondDualEvent.OnLeave();
						mSecondDualEvent = null;
					}
				}

				if( mFirstDualEvent == null && mSecondDualEvent == null )
				{
					mLastEventName = mActiveEvent.name;
					mActiveEvent.OnLeave();
					mActiveEvent = null;
				}
			}
			else
			{
				mLastEventName = mActiveEvent.name;
				mActiveEvent.OnLeave();
				mActiveEvent = null;
				Debug.Log("[EVENT] Avoided Event: How dare you! Take another!!!");
			}
		}

		// Set even when nothing was active.
		mIsRepeatEnemyEvent = true;
	}

	// Natural end of event.
	public void FinishEvent(EventBase e = null)
	{

        // Unlike AbortEvent, a completed event adds its ScareCost to suspense, rolls a new
        // cooldown, bumps EncounterCounter (so SelectEvent favors other events next) and sets
        // HasOccured.
        if (mActiveEvent != null)
        {
            bool eventEnding = false;
            if (mActiveEvent.mDualEvent)
            {
                if (e != null)
                {
                    if (e == mFirstDualEvent)
                    {
                        mFirstDualEvent.OnLeave();
                        mFirstDualEvent = null;
                    }
                    if (e == mSecondDualEvent)
                    {
                        mSecondDualEvent.OnLeave();
                        mSecondDualEvent = null;
                    }
                }

                if (mFirstDualEvent == null && mSecondDualEvent == null)
                {
                    mActiveEvent.OnLeave();
                    eventEnding = true;
                }
            }
            else
            {
                mLastEventName = mActiveEvent.name;
                mActiveEvent.OnLeave();
                eventEnding = true;
            }

            if (eventEnding)
            {
                Debug.Log("[EVENT] Completed Event: Gold star for you!!!");

                // Prequel levels are checked before the last-level case. Example: ScareCost 10 at
                // time of day 3 adds 10 + 6 = 16 suspense, and the wait is 15..20 minus 3.
                if (GameManager.Instance.IsPrequellevel)
                {
                    mSuspenseTotal += mActiveEvent.ScareCost + ((int)ForestManager.Instance.GetTimeOfDay()) * 2;
                    mSuspenseTotal = Mathf.Clamp(mSuspenseTotal, 0, 70);

                    mCooldownModifier = ForestManager.Instance.GetTimeOfDay();
                    mCooldown = UnityEngine.Random.Range(MIN_EVENT_COOLDOWN, MAX_EVENT_COOLDOWN) - mCooldownModifier;
                }
                else if (!GameManager.Instance.IsLastLevel)
                {
                    mSuspenseTotal += mActiveEvent.ScareCost;
                    mSuspenseTotal = Mathf.Clamp(mSuspenseTotal, 0, 70);

                    // Example: level 4 gives a wait of 9 to 14 seconds.
                    mCooldownModifier = GameManager.Instance.Level * 1.5f;
                    mCooldown = UnityEngine.Random.Range(MIN_EVENT_COOLDOWN, MAX_EVENT_COOLDOWN) - mCooldownModifier;
                }
                else
                {
                    // The last level keeps events coming every 5 seconds, or every 1 second
                    // without an equipped candle, at full suspense.
                    mCooldown = 5f;
                    if (GameManager.Instance.Player.EquippedCandle == null)
                    {
                        mCooldown = 1f;
                    }
                    mSuspenseTotal = 100;
                }
                mActiveEvent.EncounterCounter++;
                mActiveEvent.HasOccured = true;
                mActiveEvent = null;
            }
        }

		mIsRepeatEnemyEvent = true;
	}
    // Update is called once per frame
    void Update()
	{
		if (GameManager.Instance.mCurrentGameState == GameManager.EGameState.GAMEPLAY)
		{
			// A running event gets OnUpdate every gameplay frame; the timers only run while no
			// event is active.
			if (mActiveEvent != null)
			{
				mActiveEvent.OnUpdate();
			}
			else
			{

				// Freezing pauses both cooldowns.
				if (mFreezeCountdown)
				{
					return;
				}

				if (mLocationEventCooldown > 0f)
				{
					mLocationEventCooldown -= Time.deltaTime;
				}
				mCooldown -= Time.deltaTime;

				if(mCooldown < 0f)
				{

					// Each failed selection costs 5 suspense, floored at 0, which can make
					// lower-rated events available on the retry.
					mActiveEvent = SelectEvent();
					if (mActiveEvent == null)
					{
						mSuspenseTotal = Mathf.Max(0, mSuspenseTotal - 5);
					}
					mIsRepeatEnemyEvent = false;

					Vector3 currentLocation = GameManager.Instance.Player.transform.position;
					// Counts as lazy when the player stayed within 15 units of where the last
					// event started and more than 60 seconds of the level have passed.
					if (Vector3.Distance(currentLocation, mPreviousLocation) < MIN_MOVEMENT_NAG_DISTANCE && ForestManager.Instance.LevelTimer > 60f)
					{
						mMoveYourButtPenaltyCounter += MOVE_YOUR_BUTT_LAZY_PENALTY;
					}
					if (mMoveYourButtPenaltyCounter > MOVE_YOUR_BUTT_THRESHOLD)
					{
						// Lillian's teleport replaces whatever was selected when
						// Utils.Random(mMoveYourButtSuperMotivator) is below 1. Otherwise a random
						// present enemy's chase event is tried up to 10 times, but only if
						// selection came back null.
						if (Utils.Random(mMoveYourButtSuperMotivator) < 1)
						{
							mActiveEvent = mLillianTeleportEvent;
						}
						else
						{
							int count = 0;
							while (mActiveEvent == null && count < 10)
							{
								count++;
								int r = Utils.Random(3);
								switch (r)
								{
										case 0:
											if (EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.TIMOTHY).IsPresent)
											{
												mActiveEvent = mTimSprintEvent;
											}
											break;

										case 1:
											if (EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.LILLIAN).IsPresent)
											{
												mActiveEvent = mLillianFloatEvent;
											}
											break;

										case 2:
											if (EnemyManager.Instance.GetEnemy(Enemy.EENEMYID.THOMAS).IsPresent)
											{
												mActiveEvent = mTomCreepEvent;
											}
											break;
								}
							}
						}
						// After the penalty fires, suspense is set to 50 and the penalty starts
						// over.
						mSuspenseTotal = MOVE_YOUR_BUTT_THRESHOLD;
						mMoveYourButtPenaltyCounter = 0;
						mMoveYourButtSuperMotivator++;
					}

					if (mActiveEvent != null)
					{
						Debug.Log("[EVENT] Selected Event: " + mActiveEvent.ToString());
						mActiveEvent.OnEnter();
						// Location and event are recorded only on a successful start; they feed
						// the next lazy check and SelectEvent's repeat exclusion.
						mPreviousLocation = currentLocation;
						mPreviousEvent = mActiveEvent;
					}
					else
					{
						// Retries after one second, and each failure adds 2 to the penalty.
						mCooldown = 1f;
						Debug.Log("[EVENT] Unable to Select Event. Retrying in 1 sec.");
						mMoveYourButtPenaltyCounter += MOVE_YOUR_BUTT_NO_EVENT_PENALTY;
					}
				}
			}
		}
    }

	/// <summary>
	/// Shows or hides the debug text and rebuilds it. The main menu lists the sub menus and the
	/// event system state. A sub menu lists up to eight matching events after the start index and
	/// pads the unused numbers with dashes.
	/// </summary>
	public void UpdateDebugEventMenu()
	{
		if (mDebugEventMenu)
		{
			mDebugMenu.enabled = true;
		}
		else
		{
			mDebugMenu.enabled = false;
		}

		if (mDebugEventsMainMenu)
		{
			string str = "=== EVENT MENU ===\n\nMain Menu\n\n~Exit\n1. Misc\n2. Timothy\n3. Lillian\n4. Thomas\n5. Caleb\n6. Event System : ";
			str += mDebugEventsOff ? "OFF" : "ON";
			mDebugMenu.text = str;
		}
		else
		{
			string subMenuStr = string.Empty;

            string str = "None";
			switch(mDebugEventsSubMenu)
			{
				case 0: str = "Misc"; break;
				case 1: str = "Timothy"; break;
				case 2: str = "Lillian"; break;
				case 3: str = "Thomas"; break;
				case 4: str = "Caleb"; break;
			}
			subMenuStr = "=== EVENT MENU ===\n\nEvents: " + str + "\n\n";

            int startIndex = mDebugEventsStartIndex;
            int menuSize = 1;
            foreach (EventBase e in mEvents)
            {
                if ((mDebugEventsSubMenu == 0 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.NONE)
                    || mDebugEventsSubMenu == 1 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.TIMOTHY
                    || mDebugEventsSubMenu == 2 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.LILLIAN
                    || mDebugEventsSubMenu == 3 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.THOMAS
				    || mDebugEventsSubMenu == 4 && e.mRequiredPrimaryEnemy == Enemy.EENEMYID.CALEB)
                {
                    if (startIndex > 0)
                    {
                        startIndex--;
                    }
                    else if (menuSize < 9)
                    {
                        // The label is the ToString text before its first space.
                        string displayName = e.ToString();
                        displayName = displayName.Substring(0, displayName.IndexOf(" "));
                        subMenuStr += menuSize + ". " + displayName + "\n";
                        menuSize++;
                    }
                }
            }
            for (int i=menuSize; i<=8; i++)
            {
                subMenuStr += i + ". -----\n";
            }
            subMenuStr += "9. PREV <--\n0. NEXT -->";
			mDebugMenu.text = subMenuStr;
		}
	}

	void OnGUI()
	{
	}
}
