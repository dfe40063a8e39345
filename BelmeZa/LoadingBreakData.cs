/*
 * Bundles a screen's RData, an untyped argument object and a callback taking a UIScreen, so one
 * screen request can be held and passed as a single value.
 */
using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    internal class LoadingBreakData
    {
        public RData m_Screen;
        public object m_Args;
        public Action<UIScreen> m_Callback;

        public LoadingBreakData(RData a_Screen, object a_Args, Action<UIScreen> a_Callback)
        {
            m_Screen = a_Screen;
            m_Args = a_Args;
            m_Callback = a_Callback;
        }
    }
}
