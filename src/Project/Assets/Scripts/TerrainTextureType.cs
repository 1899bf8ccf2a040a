/// <summary>
/// METAL is 0 and WOOD 1, so COUNT is 2, their number.
/// </summary>
public enum TerrainTextureType
{
	METAL = 0,
	WOOD,
	COUNT
}
