/*
 * Serializable data pairing a required combo count with an energy amount.
 */
using UnityEngine;
using BelmeZa;

[System.Serializable]
public class DEnergyPerComboCount
{
	public int m_RequiredComboCount;
	public int m_Energy;
}
