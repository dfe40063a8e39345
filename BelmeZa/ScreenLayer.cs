/*
 * Lets enum members name a screen layer through an attribute, which ToScreenLayer reads before
 * looking that layer up by name on the ScreenManager singleton.
 */
using System;
using UnityEngine;
using AllalorTools;

namespace BelmeZa
{
    public class EScreenLayerAttribute : Attribute
    {
        public string m_Layer;

        public EScreenLayerAttribute (string a_LayerName)
        {
            m_Layer = a_LayerName;
        }
    }

    public static class EScreenLayerUtil
    {
        public static ScreenManager.Layer ToScreenLayer (this Enum aEnumeration)
        {
            EScreenLayerAttribute Attr = aEnumeration.GetAttribute<EScreenLayerAttribute>();
            
            // Gives null when the manager isn't instantiated yet or no attribute was found on the
            // value.
            if (ScreenManager.IsInstantiate && Attr != null)
            {
                return ScreenManager.Instance.GetLayerByName (Attr.m_Layer);
            }

            return null;
        }
    }
}
