/// <summary>
/// Names the forest and camp spots an event can take place at, each as its own bit of an int, so
/// several combine by OR: for example CAMPFIRE | BUS is 1 | 2 = 3.
/// </summary>
[System.Flags]
public enum EventLocationType
{
	NONE = 0,
	INVALID = NONE,		// An event with no location: EventBase skips the occupied test and EventManager does not prefer it

	CAMPFIRE = (1 << 0),
	BUS = (1 << 1),
	INSIDEBUS = (1 << 2),
	UNDERBRIDGE = (1 << 3),
	ONBRIDGE = (1 << 4),
	AROUNDBRIDGE = (1 << 5),
	BRIDGEAUDIOBARK = (1 << 6),
	WELL = (1 << 7),
	ONTOPOFWELL = (1 << 8),
	LARGEROCK = (1 << 9),
	SMALLROCK = (1 << 10),
	SOFA = (1 << 11),
	WATERTOWERAUDIOBARK = (1 << 12),
	INSIDESHACK = (1 << 13),
	OUTSIDESHACK = (1 << 14),
	RUINEDHOUSE = (1 << 15),
	GRAVESTONES = (1 << 16),
	NEARGRAVESTONES = (1 << 17),
	CAMPSIGN = (1 << 18),

	/// <summary>
	/// The camp's spots go on from bit 19, and NEAR_CAMP at bit 29 is the highest bit used within
	/// the int's 32 bits.
	/// </summary>
	CAMP_CABINS = (1 << 19),
	CAMP_CANOE = (1 << 20),
	CAMP_COUNSELLOR = (1 << 21),
	CAMP_DOCK = (1 << 22),
	CAMP_FIREPIT = (1 << 23),
	CAMP_FLAGPOLE = (1 << 24),
	CAMP_GATE = (1 << 25),
	CAMP_INDOORS = (1 << 26),
	CAMP_MAP = (1 << 27),
	CAMP_SHITTER = (1 << 28),
	NEAR_CAMP = (1 << 29)
}
