/*
 * Serializable save record: the highest level unlocked, two completion flags, and bit sets of
 * tutorials seen and items found.
 */
using System.Collections;

[System.Serializable]
public struct SAVEDATA
{
	public int levelUnlocked;
	public bool beatenLastNormalLevel;
	public bool beatenEpilogue;
	public BitArray tutorialsEncountered;
	public BitArray collectiblesFound;
	public BitArray evidenceFound;
	public BitArray drawingFound;
}
