/*
 * Serializable save record with every SAVEDATA field, plus prologue flags, a texture quality
 * setting and a lost item bit set.
 */
using System.Collections;

[System.Serializable]
public struct SAVEDATA_V02
{
	public int levelUnlocked;
	public bool beatenLastNormalLevel;
	public bool beatenEpilogue;
	public bool beatenPrologueLevel;
	public bool prologueWarningShown;
	public bool reduceTextureQuality;
	public BitArray tutorialsEncountered;
	public BitArray collectiblesFound;
	public BitArray evidenceFound;
	public BitArray drawingFound;
	public BitArray lostItemFound;
}
