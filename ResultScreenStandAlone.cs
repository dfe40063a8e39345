using BelmeZa;
using UnityEngine;

/// <summary>
/// Screen with no behaviour of its own; everything comes from UIScreen.
/// </summary>
public class ResultScreenStandAlone : UIScreen
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
