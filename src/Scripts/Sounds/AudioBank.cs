/*
 * Groups AudioBark children under one set of selection rules that AudioBanksManager filters on: a
 * content category, a priority, availability and location bit masks, a tag and a repeat flag.
 * Awake gathers the child barks and links each one back to this bank. A static helper turns event
 * location flags into the Location mask, so the manager can track where the player is and ask for
 * barks that match that place.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioBank : MonoBehaviour 
{
    /// <summary>
    /// Count is not a real priority; it sizes the manager's per-priority candidate lists, and a
    /// higher value wins over lower ones.
    /// </summary>
    public enum Priority
    {
        Low = 0,
        Medium,
        High,
        Count
    }

    /// <summary>
    /// Count sizes the manager's array of bank lists, one list per content value.
    /// </summary>
    public enum Content
    {
        Misc = 0,
        Flavor,
        Story,
        DiscoverLocation,
        Breathing,
        PickupItem,
        Flashlight,
        HitTree,
        DeliverItem,
        Count
    }

    /// <summary>
    /// Bit flags: the manager plays a bank only if the requested availability shares at least one
    /// bit with m_Availability, so Any, with all bits set, matches every bank.
    /// </summary>
    public enum Availability
    {
        Intro = (1 << 0),
        HoldingFlashlight = (1 << 1),
        DeliveringFirstItem = (1 << 2),
        DeliveringNextItem = (1 << 3),
        DeliveringLastItem = (1 << 4),
        VoiceOver = (1 << 5),
        Finale = (1 << 6),
        DoesNotHaveKey = (1 << 7),

        Any = ~0
    }

    public enum Location
    {
        Campfire = (1 << 0),
        Bus = (1 << 1),
        Bridge = (1 << 2),
        Well = (1 << 3),
        LargeRock = (1 << 4),
        SmallRock = (1 << 5),
        Sofa = (1 << 6),
        WaterTower = (1 << 7),
        Inside_Shack = (1 << 8),
        Outside_Shack = (1 << 9),
        Ruins = (1 << 10),
        Gravestones = (1 << 11),
        CampSign = (1 << 12),
        NearGravestones = (1 << 13),

        InsideBus = (1 << 14),
        Cabins = (1 << 15),
        Canoe = (1 << 16),
        Dock = (1 << 17),
        Firepit = (1 << 18),
        FlagPole = (1 << 19),
        Map = (1 << 20),
        Outhouse = (1 << 21),
        Gate = (1 << 22),
        NearCamp = (1 << 23),

        // A bark is picked when (location & m_Location) != 0, so "no particular location" must match every bank
        ANY = ~0,
        /// <summary>
        /// All bits except the two interior ones, so a bank marked OUTSIDE matches any request
        /// except one whose mask holds only Inside_Shack and/or InsideBus.
        /// </summary>
        OUTSIDE = ANY & ~(Inside_Shack | InsideBus)
    }

    /// <summary>
    /// Tests each event flag and ORs in its matching Location bit, so several event flags give a
    /// combined mask; WELL and ONTOPOFWELL both map to Well, and input with none of the tested
    /// flags returns 0, which matches no bank.
    /// </summary>
    public static Location Convert_EventLocation_To_AudioLocation(EventLocationType eventLoc)
    {
        Location newLoc = 0;
        if ((eventLoc & EventLocationType.CAMPFIRE) != 0)
        {
            newLoc |= Location.Campfire;
        }

        if ((eventLoc & EventLocationType.BUS) != 0)
        {
            newLoc |= Location.Bus;
        }
        
        if ((eventLoc & EventLocationType.INSIDEBUS) != 0)
        {
            newLoc |= Location.InsideBus;
        }
        
        if ((eventLoc & EventLocationType.BRIDGEAUDIOBARK) != 0)
        {
            newLoc |= Location.Bridge;
        }

        if ((eventLoc & EventLocationType.WELL) != 0 || (eventLoc & EventLocationType.ONTOPOFWELL) != 0)
        {
            newLoc |= Location.Well;
        }

        if ((eventLoc & EventLocationType.LARGEROCK) != 0)
        {
            newLoc |= Location.LargeRock;
        }

        if ((eventLoc & EventLocationType.SMALLROCK) != 0)
        {
            newLoc |= Location.SmallRock;
        }

        if ((eventLoc & EventLocationType.WATERTOWERAUDIOBARK) != 0)
        {
            newLoc |= Location.WaterTower;
        }

        if ((eventLoc & EventLocationType.OUTSIDESHACK) != 0)
        {
            newLoc |= Location.Outside_Shack;
        }

        if ((eventLoc & EventLocationType.INSIDESHACK) != 0)
        {
            newLoc |= Location.Inside_Shack;
        }

        if ((eventLoc & EventLocationType.RUINEDHOUSE) != 0)
        {
            newLoc |= Location.Ruins;
        }

        if ((eventLoc & EventLocationType.GRAVESTONES) != 0)
        {
            newLoc |= Location.Gravestones;
        }

        if ((eventLoc & EventLocationType.CAMPSIGN) != 0)
        {
            newLoc |= Location.CampSign;
        }

        if ((eventLoc & EventLocationType.SOFA) != 0)
        {
            newLoc |= Location.Sofa;
        }

        if ((eventLoc & EventLocationType.NEARGRAVESTONES) != 0)
        {
            newLoc |= Location.NearGravestones;
        }

        if ((eventLoc & EventLocationType.CAMP_CABINS) != 0)
        {
            newLoc |= Location.Cabins;
        }

        if ((eventLoc & EventLocationType.CAMP_CANOE) != 0)
        {
            newLoc |= Location.Canoe;
        }

        if ((eventLoc & EventLocationType.CAMP_DOCK) != 0)
        {
            newLoc |= Location.Dock;
        }

        if ((eventLoc & EventLocationType.CAMP_FIREPIT) != 0)
        {
            newLoc |= Location.Firepit;
        }

        if ((eventLoc & EventLocationType.CAMP_FLAGPOLE) != 0)
        {
            newLoc |= Location.FlagPole;
        }

        if ((eventLoc & EventLocationType.CAMP_MAP) != 0)
        {
            newLoc |= Location.Map;
        }

        if ((eventLoc & EventLocationType.CAMP_SHITTER) != 0)
        {
            newLoc |= Location.Outhouse;
        }

        if ((eventLoc & EventLocationType.CAMP_GATE) != 0)
        {
            newLoc |= Location.Gate;
        }

        if ((eventLoc & EventLocationType.NEAR_CAMP) != 0)
        {
            newLoc |= Location.NearCamp;
        }

        return newLoc;
    }

    public bool m_Repeatable = false;
    public Content m_Content;
    public Priority m_Priority;
    public Availability m_Availability;
    public Location m_Location;
    /// <summary>
    /// Matched as a substring against a requested tag, so a bank whose tag contains the requested
    /// text is a match even when its tag is longer.
    /// </summary>
    public string m_Tag;

    [HideInInspector]
    public List<AudioBark> m_AudioBarks = new List<AudioBark>();

    void Awake()
    {
        // The true argument includes inactive children, so barks on disabled objects are collected
        // as well.
        AudioBark[] childBarks = GetComponentsInChildren<AudioBark>(true);
        foreach (AudioBark childBark in childBarks)
        {
            childBark.m_ParentAudioBank = this;
            m_AudioBarks.Add(childBark);
        }
    }
}
