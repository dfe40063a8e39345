/*
 * Builds a hero's custom body parts under a list of anchor transforms, twelve by default.
 * LoadAndSetCustomization runs from Start. It reads the hero's element and, for each anchor, the
 * equipped part from PlayerProfileManager. It destroys the anchor's old children and instantiates
 * a prefab whose folder and name come from those values. Each new piece goes on the player layer
 * and into mEquippedCustomPartsList, and the MatCapSetter is then replaced.
 * UpdateCustomizationPart repeats the same per-anchor steps for the anchors of a single part,
 * keeps the list in step, and can move a smoke effect to each anchor.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class CustomizationHandler : MonoBehaviour
{
    /// <summary>
    /// False from the start of LoadAndSetCustomization until its parts loop ends, then true; it is
    /// also set to true when the blacksmith branch adds no parts.
    /// </summary>
    public bool mDoneAddingParts = false;
	
	/// <summary>
	/// Selects whose element, equipped parts and element folder name are read from the profile.
	/// </summary>
	public GameEnums.HEROES	m_HeroType			= GameEnums.HEROES.TAHU_FIRE;
	
    /// <summary>
    /// Order matters: GetAnchorsFromPartId picks entries by fixed index (0-3 feet, 4-11 the single
    /// limbs in this order), so reordering or removing entries changes which anchors a part
    /// updates. Each m_PartAppend must also match the switch cases and the foot checks. m_Anchor is
    /// null here and must be assigned in the inspector, because the loops enumerate it.
    /// </summary>
    public List<CustoAnchor> m_CustoAnchorList  = new List<CustoAnchor>(new CustoAnchor[]
    {
        new CustoAnchor{m_PartAppend = "FootBack_L"},
        new CustoAnchor{m_PartAppend = "FootBack_R"},
        new CustoAnchor{m_PartAppend = "FootFront_L"},
        new CustoAnchor{m_PartAppend = "FootFront_R"},
        new CustoAnchor{m_PartAppend = "HighArm_L"},
        new CustoAnchor{m_PartAppend = "HighArm_R"},
        new CustoAnchor{m_PartAppend = "HighLeg_L"},
        new CustoAnchor{m_PartAppend = "HighLeg_R"},
        new CustoAnchor{m_PartAppend = "LowArm_L"},
        new CustoAnchor{m_PartAppend = "LowArm_R"},
        new CustoAnchor{m_PartAppend = "LowLeg_L"},
        new CustoAnchor{m_PartAppend = "LowLeg_R"}
    });

    /// <summary>
    /// Instances created by this component; it stays null until the first LoadAndSetCustomization,
    /// and GetEquippedPartsList hands out this same object.
    /// </summary>
    List<GameObject> mEquippedCustomPartsList;

    void Start()
    {
        LoadAndSetCustomization();
    }

    public void LoadAndSetCustomization()
    {
        // Cleared first so a full reload reports not done while old pieces are being replaced.
        mDoneAddingParts = false;
        if (mEquippedCustomPartsList != null)
        {
            // Empties the old list object, so a caller still holding it from GetEquippedPartsList
            // sees it empty; the GameObjects themselves are destroyed per anchor below.
            mEquippedCustomPartsList.Clear();
        }
        mEquippedCustomPartsList = new List<GameObject>();

        // The element decides which equipped part each slot reads and whether any parts are built.
        GameEnums.ELEMENTS mChoosenElement = PlayerProfileManager.Instance.GetHeroElement (m_HeroType);
                			
		// The blacksmith keeps no custom parts
		if ( mChoosenElement != GameEnums.ELEMENTS.BLACKSMITH )
		{
		    for(int i=0; i<m_CustoAnchorList.Count; i++)
		    {
		        // All four foot anchors map to FOOT, so they share one equipped value.
		        GameEnums.CUSTOMIZATION_PART mCurrentPart = GetPartIdFromAnchorName(m_CustoAnchorList[i].m_PartAppend);
		        // The equipped value is an element id; the next line casts it to ELEMENTS to
		        // choose whose piece is loaded.
		        int mCurrentEquipPart = PlayerProfileManager.Instance.GetEquippedPart(mChoosenElement, mCurrentPart);
		        // Example: if the hero name for that element were "A_B", the base name is "A_B_"
		        // and the folder below is "B"; a name with no underscore would make Split('_')[1]
		        // throw IndexOutOfRangeException.
		        string mBasePartName = GameEnums.GetHeroNameByElement((GameEnums.ELEMENTS)mCurrentEquipPart)+"_";
		        // Foot anchors ignore the equipped element and always load from the Fire folder
		        // with the Master_Fire_ prefix.
		        bool mIsFire = (m_CustoAnchorList[i].m_PartAppend == "FootFront_L" || m_CustoAnchorList[i].m_PartAppend == "FootFront_R" ||
		                        m_CustoAnchorList[i].m_PartAppend == "FootBack_L"  || m_CustoAnchorList[i].m_PartAppend == "FootBack_R");
		        string mPrefix = mIsFire ? "Master_Fire_" : mBasePartName;
		        string mCurrentPartFolder = mIsFire ? "Fire" : mBasePartName.Split('_')[1];
		        
		        // Children are gathered into a list first, so the anchor's child set is not
		        // changed while it is being enumerated.
		        List<GameObject>  mDelChildList = new List<GameObject>();
		        foreach(Transform child in m_CustoAnchorList[i].m_Anchor)
		        {
		            mDelChildList.Add(child.gameObject);
		        }
		        // Kill all previous custo pieces
		        mDelChildList.ForEach(child =>
		        {
		            // GameObject.Destroy is deferred to the end of the frame, so the old pieces
		            // stay under the anchor alongside the new one until then.
		            GameObject.Destroy(child);
		        });
		        
		        // Example: anchor "HighArm_L", base "A_B_" and folder name "C" give
		        // "A_B_HighArm_L_C" in "Prefabs/CustomizableParts/B". A foot gives
		        // "Master_Fire_FootBack_L" in ".../Fire" with no suffix.
		        string mPartName = mPrefix + m_CustoAnchorList[i].m_PartAppend;			        
                if ( !mIsFire )
                {
                    mPartName +=  "_" + PlayerProfileManager.Instance.GetHeroElementFolderName(m_HeroType);
                }			        
		        
		        RData mNewPart = new RData("Prefabs/CustomizableParts/"+mCurrentPartFolder,
		                                   mPartName,
		                                  typeof(GameObject));
		        
		        // Clones the loaded asset; the anchor entry, not the prefab, decides where it
		        // sits.
		        GameObject mNewPartObject = GameObject.Instantiate(mNewPart.target) as GameObject;
		        mNewPartObject.transform.SetParentKeepLocalInfo(m_CustoAnchorList[i].m_Anchor);
                // Sets the layer of the root object only; its children keep the layers from the
                // prefab.
                mNewPartObject.layer = LayerConstants.PLAYER;

		        mEquippedCustomPartsList.Add(mNewPartObject);
		    }
		}
				
		// Set even when the blacksmith branch skipped every anchor.
		mDoneAddingParts = true;
        // A new MatCapSetter covers the new parts; it replaces the one of an earlier call.
        MatCapSetter mOldMatCap = GetComponent<MatCapSetter>();
        // Destroy is deferred, so the old setter and the new one both exist until the frame ends.
        if (mOldMatCap != null)
            Destroy(mOldMatCap);
        gameObject.AddComponent<MatCapSetter>();
    }
    /// <summary>
    /// Returns the live list, not a copy; it is null before the first load and changes with later
    /// updates.
    /// </summary>
    public List<GameObject> GetEquippedPartsList()
    {
        return mEquippedCustomPartsList;
    }


    /// <summary>
    /// Maps an anchor name to its part id. Unknown names fall back to FOOT. For example, "LowArm_R"
    /// gives RIGHT_FOREARM.
    /// </summary>
    GameEnums.CUSTOMIZATION_PART GetPartIdFromAnchorName(string aAnchorName)
    {
        switch(aAnchorName)
        {
            case "FootBack_L":
            case "FootBack_R":
            case "FootFront_L":
            case "FootFront_R":
                return GameEnums.CUSTOMIZATION_PART.FOOT;
            case "HighArm_L":
                return GameEnums.CUSTOMIZATION_PART.LEFT_UPPER_ARM;
            case "HighArm_R":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_UPPER_ARM;
            case "HighLeg_L":
                return GameEnums.CUSTOMIZATION_PART.LEFT_THIGH;
            case "HighLeg_R":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_THIGH;
            case "LowArm_L":
                return GameEnums.CUSTOMIZATION_PART.LEFT_FOREARM;
            case "LowArm_R":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_FOREARM;
            case "LowLeg_L":
                return GameEnums.CUSTOMIZATION_PART.LEFT_LEG;
            case "LowLeg_R":
                return GameEnums.CUSTOMIZATION_PART.RIGHT_LEG;
            default:
                return GameEnums.CUSTOMIZATION_PART.FOOT;
        }
    }

    /// <summary>
    /// Reverse of GetPartIdFromAnchorName, returning a new array each call; FOOT gives four names,
    /// and any other unlisted id gives the single entry "error".
    /// </summary>
    string[] GetAnchorNamesFromPartId(GameEnums.CUSTOMIZATION_PART aPartId)
    {
        switch(aPartId)
        {
            case GameEnums.CUSTOMIZATION_PART.FOOT:
                return new string[]{"FootBack_L", "FootBack_R", "FootFront_L", "FootFront_R"};
            case GameEnums.CUSTOMIZATION_PART.LEFT_UPPER_ARM:
                return new string[]{"HighArm_L"};
            case GameEnums.CUSTOMIZATION_PART.RIGHT_UPPER_ARM:
                return new string[]{"HighArm_R"};
            case GameEnums.CUSTOMIZATION_PART.LEFT_THIGH:
                return new string[]{"HighLeg_L"};
            case GameEnums.CUSTOMIZATION_PART.RIGHT_THIGH:
                return new string[]{"HighLeg_R"};
            case GameEnums.CUSTOMIZATION_PART.LEFT_FOREARM:
                return new string[]{"LowArm_L"};
            case GameEnums.CUSTOMIZATION_PART.RIGHT_FOREARM:
                return new string[]{"LowArm_R"};
            case GameEnums.CUSTOMIZATION_PART.LEFT_LEG:
                return new string[]{"LowLeg_L"};
            case GameEnums.CUSTOMIZATION_PART.RIGHT_LEG:
                return new string[]{"LowLeg_R"};
            default:
                return new string[]{"error"};
        }
    }

    /// <summary>
    /// Returns a new list of entries taken by fixed index from m_CustoAnchorList. An unlisted id
    /// gives an empty list, so UpdateCustomizationPart then changes nothing.
    /// </summary>
    List<CustoAnchor> GetAnchorsFromPartId(GameEnums.CUSTOMIZATION_PART aPartId)
    {
        switch(aPartId)
        {
            case GameEnums.CUSTOMIZATION_PART.FOOT:
                var tempFoot = new List<CustoAnchor>();
                // Indices 0-3 are the four foot entries in the default order.
                tempFoot.Add(m_CustoAnchorList[0]);
                tempFoot.Add(m_CustoAnchorList[1]);
                tempFoot.Add(m_CustoAnchorList[2]);
                tempFoot.Add(m_CustoAnchorList[3]);
                return tempFoot;
            case GameEnums.CUSTOMIZATION_PART.LEFT_UPPER_ARM:
                var tempLUA = new List<CustoAnchor>();
                tempLUA.Add(m_CustoAnchorList[4]);
                return tempLUA;
            case GameEnums.CUSTOMIZATION_PART.RIGHT_UPPER_ARM:
                var tempRUA = new List<CustoAnchor>();
                tempRUA.Add(m_CustoAnchorList[5]);
                return tempRUA;
            case GameEnums.CUSTOMIZATION_PART.LEFT_THIGH:
                var tempLT = new List<CustoAnchor>();
                tempLT.Add(m_CustoAnchorList[6]);
                return tempLT;
            case GameEnums.CUSTOMIZATION_PART.RIGHT_THIGH:
                var tempRT = new List<CustoAnchor>();
                tempRT.Add(m_CustoAnchorList[7]);
                return tempRT;
            case GameEnums.CUSTOMIZATION_PART.LEFT_FOREARM:
                var tempLFA = new List<CustoAnchor>();
                tempLFA.Add(m_CustoAnchorList[8]);
                return tempLFA;
            case GameEnums.CUSTOMIZATION_PART.RIGHT_FOREARM:
                var tempRFA = new List<CustoAnchor>();
                tempRFA.Add(m_CustoAnchorList[9]);
                return tempRFA;
            case GameEnums.CUSTOMIZATION_PART.LEFT_LEG:
                var tempLL = new List<CustoAnchor>();
                tempLL.Add(m_CustoAnchorList[10]);
                return tempLL;
            case GameEnums.CUSTOMIZATION_PART.RIGHT_LEG:
                var tempRL = new List<CustoAnchor>();
                tempRL.Add(m_CustoAnchorList[11]);
                return tempRL;
            default:
                return new List<CustoAnchor>();
        }
    }

    /// <summary>
    /// Swaps only the anchors of one part, using the same naming rules as LoadAndSetCustomization,
    /// and keeps mEquippedCustomPartsList and the player layer as it does.
    /// </summary>
    public void UpdateCustomizationPart(GameEnums.CUSTOMIZATION_PART aCurrentSelectedPart
                                        ,GameObject aSmokePoof = null)
    {
        GameEnums.ELEMENTS mChoosenElement = PlayerProfileManager.Instance.GetHeroElement(m_HeroType);

        // Reads the single slot being changed; all anchors returned for it share this value.
        int mCurrentEquipPart = PlayerProfileManager.Instance.GetEquippedPart(mChoosenElement, aCurrentSelectedPart);
        // Computed once, since every anchor of one part uses the same equipped element.
        string mBasePartName = GameEnums.GetHeroNameByElement((GameEnums.ELEMENTS)mCurrentEquipPart)+"_";
        
        // FOOT yields four anchors; every other listed part yields one.
        var mParts = GetAnchorsFromPartId(aCurrentSelectedPart);

        for(int i=0; i<mParts.Count; i++)
        {
            bool mIsFire = (mParts[i].m_PartAppend == "FootFront_L" || mParts[i].m_PartAppend == "FootFront_R" ||
                            mParts[i].m_PartAppend == "FootBack_L"  || mParts[i].m_PartAppend == "FootBack_R");
            string mPrefix = mIsFire ? "Master_Fire_" : mBasePartName;
            // Same folder rule as the full load: "Fire" for feet, otherwise the text after the
            // first underscore of the hero name.
            string mCurrentPartFolder = mIsFire ? "Fire" : mBasePartName.Split('_')[1];
                
                        	
            List<GameObject>  mDelChildList = new List<GameObject>();
            // Collected first, so the anchor's children are not changed while they are enumerated.
            foreach(Transform child in mParts[i].m_Anchor)
            {
                mDelChildList.Add(child.gameObject);
            }
            // Kill all previous custo pieces
            mDelChildList.ForEach(child =>
                                  {
                GameObject.Destroy(child);
                // Requires mEquippedCustomPartsList to exist, which holds once Start has run
                // LoadAndSetCustomization; Remove matches by reference and ignores children that
                // are not in the list.
                mEquippedCustomPartsList.Remove(child);
            });
            
            string mPartName = mPrefix + mParts[i].m_PartAppend;			        
            if ( !mIsFire )
            {
                // Same suffix rule as the full load, so per-part swaps find the same prefab names.
                mPartName +=  "_" + PlayerProfileManager.Instance.GetHeroElementFolderName(m_HeroType);
            }			        
            
            RData mNewPart = new RData("Prefabs/CustomizableParts/"+mCurrentPartFolder,
                                       mPartName,
                                       typeof(GameObject));
            
            Debug.Log("Doing folder:"+mCurrentPartFolder+" part name:"+mPartName);
            GameObject mNewPartObject = GameObject.Instantiate(mNewPart.target) as GameObject;
            mNewPartObject.transform.SetParentKeepLocalInfo(mParts[i].m_Anchor);
            mNewPartObject.layer = LayerConstants.PLAYER;
            // Keeps the list holding exactly the pieces this component put under the anchors.
            mEquippedCustomPartsList.Add(mNewPartObject);
            // One smoke object is reused for every anchor. It is switched off, moved to the anchor
            // 0.5 units toward negative z, and switched on again. For FOOT this repeats four
            // times, so it ends at the last foot anchor.
            if ( aSmokePoof != null )
            {
                var mSmokePoof = aSmokePoof.transform;
		        mSmokePoof.gameObject.SetActive(false);
                var mSmokePoofPos = mParts[i].m_Anchor.position;
                mSmokePoofPos.z -= 0.5f;
		        mSmokePoof.transform.position = mSmokePoofPos;
		        mSmokePoof.gameObject.SetActive(true);
            }
        }
    }
}

/// <summary>
/// Serializable so the anchor list can be edited in the inspector; m_PartAppend is both the prefab
/// name suffix and the key for the part id.
/// </summary>
[System.Serializable]
public class CustoAnchor
{
    public string m_PartAppend;
    public Transform m_Anchor;
}
