/*
 * Screen manager that, when a screen's input is switched on or off, also sets AllowInputs on the
 * UICamera of each of that screen's cameras; cameras without one are skipped.
 */
using UnityEngine;
using BelmeZa;

[AllalorManager]
public class NGUIScreenManager : ScreenManager
{
    protected override void OnScreenFinishedLoading(ScreenInfos a_Screen)
    {
        base.OnScreenFinishedLoading(a_Screen);
    }

    protected override void ChangeScreenInput(ScreenInfos a_Screen, bool a_AllowInput)
    {
        base.ChangeScreenInput(a_Screen, a_AllowInput);

        foreach (Camera ScreenCam in a_Screen.m_UIScreen.m_ScreenCameras)
        {
            UICamera Cam = ScreenCam.GetComponent<UICamera>();
            if (Cam != null)
            {
                Cam.AllowInputs = a_AllowInput;
            }
        }
    }
}
