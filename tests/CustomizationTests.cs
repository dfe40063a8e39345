// Hero customization: CustomizationHandler, on the hero prefabs of Resources/Prefabs/Toas,
// dressed from the player data with the part prefabs of Resources/Prefabs/CustomizableParts.
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;
using ELEMENTS = GameEnums.ELEMENTS;
using HEROES = GameEnums.HEROES;
using PART = GameEnums.CUSTOMIZATION_PART;
using Object = UnityEngine.Object;

/// <summary>
/// Instantiates hero prefabs through HEROES.ToRData and checks how CustomizationHandler dresses
/// them from PlayerProfileManager.m_EquippedParts: one part per anchor, on the player layer, placed
/// at its anchor, then given the MatCap material. Equip writes the flat equipped array before the
/// hero's first frame reads it, or before a live UpdateCustomizationPart or LoadAndSetCustomization
/// swaps parts. Part reads the single child under an anchor. The checks cover live single-part
/// swaps with the smoke puff, the four feet that always take fire prefabs, full reloads, and a hero
/// that gets no parts.
/// </summary>
public class CustomizationTests : EngineTest
{
	readonly PlayerProfileManager m_Profile;

	public CustomizationTests()
	{
		// Adds PlayerProfileManager to a new Managers object that already holds ProfileManager,
		// giving each test fresh player data.
		m_Profile = Managers().AddComponent<PlayerProfileManager>();
	}

	/// <summary>The hero as the scene has it: its prefab instantiated, then a frame for its Start.</summary>
	static CustomizationHandler Hero(HEROES a_Hero)
	{
		CustomizationHandler hero = ((GameObject)Object.Instantiate(a_Hero.ToRData().target)).GetComponent<CustomizationHandler>();
		Host.RunFrame();
		return hero;
	}

	static GameObject Part(CustomizationHandler a_Hero, string a_Anchor)
	{
		// Exactly one child is required, so a replaced part still under the anchor fails here.
		Transform anchor = a_Hero.transform.Find(a_Anchor);
		Assert.Equal(1, anchor.childCount);
		return anchor.GetChild(0).gameObject;
	}

	void Equip(ELEMENTS a_Hero, PART a_Part, ELEMENTS a_PartElement)
	{
		// The index is the hero element times PART.COUNT plus the part, so each hero element has
		// its own row of PART.COUNT slots, each holding a part element.
		m_Profile.m_EquippedParts[(int)a_Hero * (int)PART.COUNT + (int)a_Part] = (int)a_PartElement;
	}

	[Fact]
	public void CustomizationHandler_DressesTheHeroFromThePlayerData()
	{
		Equip(ELEMENTS.FIRE, PART.LEFT_LEG, ELEMENTS.JUNGLE);
		CustomizationHandler hero = Hero(HEROES.TAHU_FIRE);

		Assert.True(hero.mDoneAddingParts);
		Assert.Equal(12, hero.GetEquippedPartsList().Count);
		foreach (CustoAnchor anchor in hero.m_CustoAnchorList)
		{
			GameObject part = Part(hero, anchor.m_PartAppend);
			Assert.Same(part, hero.GetEquippedPartsList()[hero.m_CustoAnchorList.IndexOf(anchor)]);
			Assert.Equal(LayerConstants.PLAYER, part.layer);
			// The part keeps the prefab's local place, so it sits on its anchor.
			Assert.True(part.transform.localPosition == Vector3.zero);
			Assert.True(part.transform.position == anchor.m_Anchor.position);
		}
		// Part prefab names combine the part element, the slot and the hero element. Only the left
		// leg takes JUNGLE here.
		Assert.Equal("Master_Fire_FootBack_L(Clone)", Part(hero, "FootBack_L").name);
		Assert.Equal("Master_Fire_HighArm_R_Fire(Clone)", Part(hero, "HighArm_R").name);
		Assert.Equal("Master_Jungle_LowLeg_L_Fire(Clone)", Part(hero, "LowLeg_L").name);

		// One more frame lets the MatCap step run, after which all 12 renderers share the one
		// MatCap material.
		Host.RunFrame();
		Material matCap = Resources.Load<Material>("Materials/MatCap");
		Renderer[] renderers = hero.GetComponentsInChildren<Renderer>();
		Assert.Equal(12, renderers.Length);
		Assert.All(renderers, r => Assert.Same(matCap, r.sharedMaterial));
	}

	[Fact]
	public void CustomizationHandler_SwapsOnePartLiveWithTheSmokePuff()
	{
		CustomizationHandler hero = Hero(HEROES.KOPAKA_ICE);
		GameObject old = Part(hero, "HighArm_L");
		GameObject smoke = new GameObject("SmokePoof");
		smoke.SetActive(false);

		Equip(ELEMENTS.ICE, PART.LEFT_UPPER_ARM, ELEMENTS.STONE);
		// Only LEFT_UPPER_ARM changes. The inactive smoke object gets activated and moved to the
		// swapped anchor.
		hero.UpdateCustomizationPart(PART.LEFT_UPPER_ARM, smoke);
		Host.RunFrame();

		GameObject part = Part(hero, "HighArm_L");
		Assert.Equal("Master_Stone_HighArm_L_Ice(Clone)", part.name);
		Assert.True(old == null);
		Assert.True(part.transform.localPosition == Vector3.zero);
		// The swapped part joins the player layer and the parts list, as a dressed one does.
		Assert.Equal(LayerConstants.PLAYER, part.layer);
		Assert.Contains(part, hero.GetEquippedPartsList());
		Assert.DoesNotContain(old, hero.GetEquippedPartsList());
		Assert.Equal(12, hero.GetEquippedPartsList().Count);
		// The puff plays half a unit in front of the anchor.
		Assert.True(smoke.activeSelf);
		Assert.True(smoke.transform.position == hero.transform.Find("HighArm_L").position - new Vector3(0f, 0f, 0.5f));
		Assert.Equal("Master_Ice_HighArm_R_Ice(Clone)", Part(hero, "HighArm_R").name);
	}

	[Fact]
	public void FeetAreAlwaysFireAndAReloadReplacesEveryPart()
	{
		// Equipping EARTH on FOOT changes nothing, because the feet still come from the fire
		// prefabs.
		Equip(ELEMENTS.WATER, PART.FOOT, ELEMENTS.EARTH);
		CustomizationHandler hero = Hero(HEROES.GALI_WATER);
		GameObject[] before = hero.GetEquippedPartsList().ToArray();
		Assert.Equal("Master_Fire_FootFront_R(Clone)", Part(hero, "FootFront_R").name);

		// The four feet swap together, still from the fire prefabs; the puff ends at the last one.
		GameObject smoke = new GameObject("SmokePoof");
		hero.UpdateCustomizationPart(PART.FOOT, smoke);
		Host.RunFrame();
		// The first four entries of the parts list are the feet, and the swap destroys all four.
		Assert.All(before.Take(4), p => Assert.True(p == null));
		Assert.Equal("Master_Fire_FootBack_R(Clone)", Part(hero, "FootBack_R").name);
		Assert.True(smoke.transform.position == hero.transform.Find("FootFront_R").position - new Vector3(0f, 0f, 0.5f));

		Equip(ELEMENTS.WATER, PART.RIGHT_THIGH, ELEMENTS.FIRE);
		// The reload rebuilds every part from the profile, so all earlier parts are destroyed and
		// the right thigh now comes from the fire prefab.
		hero.LoadAndSetCustomization();
		Host.RunFrame();
		Assert.All(before, p => Assert.True(p == null));
		Assert.Equal(12, hero.GetEquippedPartsList().Count);
		Assert.Equal("Master_Fire_HighLeg_R_Water(Clone)", Part(hero, "HighLeg_R").name);
		Assert.Equal("Master_Water_LowArm_L_Water(Clone)", Part(hero, "LowArm_L").name);
	}

	[Fact]
	public void TheBlacksmithGetsNoPartsButIsDoneAndMatCapped()
	{
		// The EKIMU_BLACKSMITH hero gets an empty parts list, yet it is still marked done and gets
		// a MatCapSetter.
		CustomizationHandler hero = Hero(HEROES.EKIMU_BLACKSMITH);
		Assert.True(hero.mDoneAddingParts);
		Assert.Empty(hero.GetEquippedPartsList());
		Assert.NotNull(hero.GetComponent<MatCapSetter>());
	}
}
