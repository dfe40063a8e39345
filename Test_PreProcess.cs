/*
 * PreProcess state behaviour that logs each frame while the component is enabled.
 */
using BelmeZa;
using UnityEngine;

public class Test_PreProcess : StateAnime {

    protected void Update()
    {
        Debug.Log("TEST Preprocess ...........");
    }
}
