/*
 * Plain data record pairing a GameObject with position, wait time, part and element.
 */
using UnityEngine;

public class PieceInfo
{
	public GameObject mPiece;
	public Vector3 mPosition;
	public float mWaitTime;
	public GameEnums.CUSTOMIZATION_PART mPart;
	public GameEnums.ELEMENTS mElement;
}
