/*
 * Serializable pair of int bounds; no check keeps Min at or below Max.
 */
using UnityEngine;

[System.Serializable]
public class IntRange 
{
    public int Min;
    public int Max;
}
