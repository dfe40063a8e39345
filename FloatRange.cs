/*
 * Serializable pair of float bounds; nothing here checks that Min is at most Max.
 */
using UnityEngine;

[System.Serializable]
public class FloatRange
{
    public float Min;
    public float Max;
}
