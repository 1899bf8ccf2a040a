/*
 * Tags an object with its kind, COLLECTIBLE or LOSTITEM, plus one subtype field per item family.
 */
using UnityEngine;

public class EnumComponent : MonoBehaviour
{
	public enum EnumType
	{
		COLLECTIBLE,
		LOSTITEM
	}

	public EnumType m_Type;
	public Collectible.COLLECTIBLETYPE m_CollectibleType;
	public Evidence.EVIDENCETYPE m_EvidenceType;
	public Drawing.DRAWINGTYPE m_DrawingType;
	public LostItem.LOSTITEMTYPE m_LostItemType;
}
