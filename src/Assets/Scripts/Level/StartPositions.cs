/*
 * Pairs a start position object with a first candle position object, serializable so Unity stores
 * both inside the component that holds it.
 */
using UnityEngine;

[System.Serializable]
public class StartPositions
{
	public GameObject mStartPosition;
	public GameObject mFirstCandlePosition;
}
