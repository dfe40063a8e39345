using UnityEngine;
using BelmeZa;

/// <summary>
/// Gives every renderer of a dressed hero, its custom parts included, the matcap material.
/// </summary>
public class MatCapSetter : MonoBehaviour
{
	void Start()
	{
		Material lMatCap = new RData("Materials", "MatCap", typeof(Material)).target as Material;
		foreach (Renderer lRenderer in GetComponentsInChildren<Renderer>())
			lRenderer.sharedMaterial = lMatCap;
	}
}
