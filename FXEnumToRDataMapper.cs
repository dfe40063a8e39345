/*
 * Asset that maps FX enums to resource data. OnEnable fills the spider dictionary keyed by the
 * enum and the hero dictionary keyed by the FX name joined with the hero enum name, taking each
 * list under its fixed hero. The getters read those dictionaries, so they only work after OnEnable
 * has run.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

[System.Serializable]
public class HeroFXData
{
	public RData m_RData;
	public FXManager.EHeroFX m_HeroFX;
    public int m_PreloadCount  = 2;
}

public class FXEnumToRDataMapper : ScriptableObject
{
    public List<SpiderFXData> m_SpiderFXData;
    public List<HeroFXData> m_FireFXData;
    public List<HeroFXData> m_WaterFXData;
    public List<HeroFXData> m_IceFXData;
    public List<HeroFXData> m_StoneFXData;
    public List<HeroFXData> m_EarthFXData;
    public List<HeroFXData> m_JungleFXData;
    public List<HeroFXData> m_BlacksmithFXData;


    /// <summary>
    /// Dictionaries are not serialized by Unity, so these exist only as OnEnable builds them from
    /// the lists.
    /// </summary>
    public Dictionary<FXManager.ESpiderFX, RData> m_SpiderDictionary = new Dictionary<FXManager.ESpiderFX, RData>();
    public Dictionary<string, RData> m_HeroDictionary = new Dictionary<string, RData>();

    public RData GetSpiderFXRData(FXManager.ESpiderFX aEnum)
    {
        // The indexer throws KeyNotFoundException when no spider entry has this enum.
        return m_SpiderDictionary[aEnum];
    }

    public RData GetHeroFXRData(FXManager.EHeroFX aEnum, GameEnums.HEROES aWantedHero)
    {
        // Example: FX "X" for GALI_WATER gives the key "XGALI_WATER", the same string OnEnable
        // builds for that water entry.
        var mKeyName = aEnum.ToString()+aWantedHero.ToString();
        // Removes "_SPECIAL" anywhere in the key, so a special FX resolves to the entry stored
        // under its plain FX name; stored keys keep any "_SPECIAL" they have.
        mKeyName = mKeyName.Replace("_SPECIAL",string.Empty);
        return m_HeroDictionary[mKeyName];
    }

    void OnEnable()
    {
        // Dictionary.Add throws on a duplicate key, so no FX value may repeat within one list.
        for(int i=0; i<m_SpiderFXData.Count; i++)
        {
            m_SpiderDictionary.Add(m_SpiderFXData[i].m_SpiderFX, m_SpiderFXData[i].m_RData);
        }

        for(int i=0; i<m_FireFXData.Count; i++)
        {
            // Each list is tied to one hero here, so an entry's hero is fixed by the list it sits
            // in.
            m_HeroDictionary.Add(m_FireFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.TAHU_FIRE.ToString(), m_FireFXData[i].m_RData);
       	}

        for(int i=0; i<m_WaterFXData.Count; i++)
        {
            m_HeroDictionary.Add(m_WaterFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.GALI_WATER.ToString(), m_WaterFXData[i].m_RData);
        }

        for(int i=0; i<m_IceFXData.Count; i++)
        {
            m_HeroDictionary.Add(m_IceFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.KOPAKA_ICE.ToString(), m_IceFXData[i].m_RData);
        }

        for(int i=0; i<m_StoneFXData.Count; i++)
        {
            m_HeroDictionary.Add(m_StoneFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.POHATU_STONE.ToString(), m_StoneFXData[i].m_RData);
        }

        for(int i=0; i<m_EarthFXData.Count; i++)
        {
            m_HeroDictionary.Add(m_EarthFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.ONUA_EARTH.ToString(), m_EarthFXData[i].m_RData);
        }

        for(int i=0; i<m_JungleFXData.Count; i++)
        {
            m_HeroDictionary.Add(m_JungleFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.LEWA_JUNGLE.ToString(), m_JungleFXData[i].m_RData);
        }

        for(int i=0; i<m_BlacksmithFXData.Count; i++)
        {
            m_HeroDictionary.Add(m_BlacksmithFXData[i].m_HeroFX.ToString()+GameEnums.HEROES.EKIMU_BLACKSMITH.ToString(), m_BlacksmithFXData[i].m_RData);
        }
    }
}
