/*
 * Serializable data pairing a required combo count with a damage amount.
 */
using UnityEngine;
using BelmeZa;

[System.Serializable]
public class DPowerAttack
{
	public int m_RequiredComboCount;
	public int m_Damage;
}
