/*
 * Singleton that chooses the named resolution set that best fits the screen and converts sizes and
 * resource paths to it. Init loads the settings asset from Resources, or creates an empty one and
 * logs a warning. It then fills m_RetinaInfo and the name-to-export-size map, reference resolution
 * first. Start runs GetBestRefDefinition to set CurrentDefUsed. GetPixelSize, GetPixelSizeFont
 * (when given no path) and ConvertRDataToCurrenDef read that value, so they depend on both steps
 * having run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BelmeZa;


[AllalorManager]
public class NGUIRetinaManager : MonoSingleton<NGUIRetinaManager>
{
    public string CurrentDefUsed
    {
        get
        {
            return m_CurrentDefUsed;
        }
    }

    private NGUIRetinaSettings m_RetinaSetting;
    public List<NGUIRetinaInfo> m_RetinaInfo;
    private string m_CurrentDefUsed = string.Empty;
    /// <summary>
    /// Resolution name to its export reference size; a repeated name makes Add throw during Init.
    /// </summary>
    private Dictionary<string, int> m_ResoltuionRef;

    private string m_RDataPathCongigs = string.Empty;
    private string m_RDataNameConfigs = string.Empty;

    void Start()
    {
        GetBestRefDefinition();
    }
    protected override void Init()
    {
        m_ResoltuionRef = new Dictionary<string, int>();
        m_RetinaInfo = new List<NGUIRetinaInfo>();

        // Keeps the part of BaseFolder after "Resources/"; index 1 needs text on both sides of
        // that marker.
        m_RDataPathCongigs = RDataConfig.BaseFolder.Split( new string[] { "Resources/" }, System.StringSplitOptions.RemoveEmptyEntries)[1];
        m_RDataNameConfigs = "RetinaConfig";
        RData RDataRetinaSettings = new RData(m_RDataPathCongigs, m_RDataNameConfigs, typeof(NGUIRetinaSettings));

        if (RData.IsNullOrEmpty(RDataRetinaSettings))
        {
            Debug.LogWarning("Open  NGUI/Open/Atlas Editor/Retina Define Resolution and configure the min and max height for HD.\nAdd the other redolution supported ");

            m_RetinaSetting = ScriptableObject.CreateInstance<NGUIRetinaSettings>();
        }
        else
        {
            m_RetinaSetting = RDataRetinaSettings.target as NGUIRetinaSettings;
        }

        m_RetinaInfo.Add(m_RetinaSetting.m_ResolutionRef);
        m_ResoltuionRef.Add(m_RetinaSetting.m_ResolutionRef.m_ResolutionName, m_RetinaSetting.m_ResolutionRef.m_SizeExportRef);
        foreach (NGUIRetinaInfo nri in m_RetinaSetting.m_Resolutions)
        {
            m_RetinaInfo.Add(nri);
            m_ResoltuionRef.Add(nri.m_ResolutionName, nri.m_SizeExportRef);
        }
    }

    private void GetBestRefDefinition()
    {
        // In landscape the screen height is used, otherwise the width; either is compared with
        // each entry's min and max height.
        int ResolutionUsed = (m_RetinaSetting.m_LanscapeOrientation == true) ? Screen.height : Screen.width;
        float DiffMax = float.PositiveInfinity;
        float DiffMin = float.PositiveInfinity;
        string DefAbove = string.Empty;
        if (m_RetinaSetting != null)
        {
            // Entries are scanned in list order and the first range that contains the screen wins
            // at once. Example with SD 300–699 then HD 700–1100 and a screen of 800: SD is below
            // it, so SD is kept with a gap of 101; HD then contains it, so HD is returned. For a
            // screen of 1200 the gaps are 501 and 100, and HD remains.
            foreach (NGUIRetinaInfo nri in m_RetinaInfo)
            {
                if (ResolutionUsed > nri.m_MaxHeight)
                {
                    float Diff = ResolutionUsed - nri.m_MaxHeight;
                    if (DiffMax > Diff)
                    {
                        DiffMax = Diff;
                        m_CurrentDefUsed = nri.m_ResolutionName;
                    }

                }
                else if( ResolutionUsed <= nri.m_MaxHeight && ResolutionUsed >= nri.m_MinHeight)
                {
                    m_CurrentDefUsed = nri.m_ResolutionName;
                    return;
                }
                else if (nri.m_MinHeight - ResolutionUsed < DiffMin)
                {
                    DiffMin = nri.m_MinHeight - ResolutionUsed;
                    DefAbove = nri.m_ResolutionName;
                }
            }
            // A screen below every range takes the entry whose minimum is closest above it.
            if (string.IsNullOrEmpty(m_CurrentDefUsed))
            {
                m_CurrentDefUsed = DefAbove;
            }
        }
    }

    /// <summary>
    /// With a path, the resolution is the one whose name follows "Atlases_" in it, and 1 is
    /// returned when none matches; with no path, the current definition is used. A size of zero or
    /// less uses Screen.height. Example: size 1536 with an export reference of 768 gives 2.
    /// </summary>
    public float GetPixelSize(int a_FixedSize, string a_Path)
    {
        string ResolutionRef = string.Empty;

        if (!string.IsNullOrEmpty(a_Path))
        {
            ResolutionRef = FindResolution("Atlases_", a_Path);
            if (string.IsNullOrEmpty(ResolutionRef))
            {
                return 1f;
            }
        }
        else
        {
            ResolutionRef = m_CurrentDefUsed;
        }
        
        if (a_FixedSize <= 0)
        {
            return (float)Screen.height / (float)m_ResoltuionRef[ResolutionRef];
        }
        return (float)a_FixedSize / (float)m_ResoltuionRef[ResolutionRef]; ;
    }

    /// <summary>
    /// Same computation as GetPixelSize, but the path is matched against "Fonts_" plus a resolution
    /// name.
    /// </summary>
    public float GetPixelSizeFont(int a_FixedSize, string a_Path)
    {
        string ResolutionRef = string.Empty;

        if (!string.IsNullOrEmpty(a_Path))
        {
            ResolutionRef = FindResolution("Fonts_", a_Path);
            if (string.IsNullOrEmpty(ResolutionRef))
            {
                return 1f;
            }
        }
        else
        {
            ResolutionRef = m_CurrentDefUsed;
        }

        if (a_FixedSize <= 0)
        {
            return (float)Screen.height / (float)m_ResoltuionRef[ResolutionRef];
        }
        return (float)a_FixedSize / (float)m_ResoltuionRef[ResolutionRef]; ;
    }

    /// <summary>
    /// Searches only m_Resolutions, not the reference resolution, and returns the first name found
    /// as a substring; with no match it returns an empty string.
    /// </summary>
    private string FindResolution(string a_Prefix, string a_Path)
    {
        string Ref = string.Empty;
        foreach (NGUIRetinaInfo nri in m_RetinaSetting.m_Resolutions)
        {
            if (a_Path.Contains(a_Prefix + nri.m_ResolutionName) == true)
            {
                return nri.m_ResolutionName;
            }
        }
        return Ref;
    }

    /// <summary>
    /// With no manager instance the input is returned as is. Otherwise every "HD" in the path is
    /// replaced with the current definition name and the asset is loaded again, falling back to the
    /// input when that load is null or empty.
    /// </summary>
    public static RData ConvertRDataToCurrenDef(RData a_RData)
    {
        RData RDataToReturn = a_RData;

        if (MonoSingleton<NGUIRetinaManager>.IsInstantiate == false)
        {
            return RDataToReturn;
        }

        // Check ref Definition.
        string PathNewRes = a_RData.path.Replace("HD", MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        RDataToReturn = new RData(PathNewRes, a_RData.name, a_RData.type);
        if (RData.IsNullOrEmpty(RDataToReturn))
        {
            RDataToReturn = a_RData;
        }

        return RDataToReturn;
    }
}
