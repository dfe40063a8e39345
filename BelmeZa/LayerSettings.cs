/*
 * Holds per-layer records (ID, name, two input flags) in a list on a ScriptableObject, so they can
 * be stored as a Unity asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;

namespace BelmeZa
{
    [Serializable]
    public class LayerInfos
    {
        public int m_LayerID = 0;
        /// <summary>
        /// Read-only accessor, while m_LayerID stays a public field so Unity serializes it.
        /// </summary>
        public int ID
        {
            get
            {
                return m_LayerID;
            }
        }
        public string m_LayerName = "";
        public bool m_InputOnTopOnly = true;
        public bool m_BlockInputs = true;

        public LayerInfos(int aLayerID)
        {
            m_LayerID = aLayerID;
        }
    }    
    
    public class LayerSettings : ScriptableObject
    {
        public List<LayerInfos> m_Layers = new List<LayerInfos>();
    }
}
