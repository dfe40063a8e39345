// Game play: the enemies, gate, boss bar, protector and banner on the managers' GameObject
// (PoolManager, CustomAudioManager with the SFX bank, FXManager with its mapper asset), prefabs from
// Resources/, frames run through Host; the effect mapper, loot and helpers.
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Xunit;
using static GameEnums;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// One managers object comes from the audio manager prefab. The pool and FXManager are added to it,
/// and the constructor waits until two skull warriors and FXManager's one ProtectorFX sit free in
/// the pool.
/// </summary>
public class GameplayTests : EngineTest
{
	/// <summary>
	/// The skull warrior prefab; its name is the pool key used throughout.
	/// </summary>
	static readonly RData SKULL = new RData("Prefabs/Enemies", "SkullWarrior", typeof(GameObject));
	/// <summary>
	/// Pool key of the protector effect that FXManager pools.
	/// </summary>
	const string FX = "ProtectorFX";
	readonly PoolManager m_Pool;

	public GameplayTests()
	{
		GameObject managers = (GameObject)Object.Instantiate(Resources.Load("Audio/AudioManager"));
		managers.GetComponent<CustomAudioManager>().LoadSoundcontroller(RData.FromPath("Audio/SFXBank", typeof(GameObject)), null, true);
		m_Pool = managers.AddComponent<PoolManager>();
		managers.AddComponent<FXManager>().m_FXMapper = Resources.Load<FXEnumToRDataMapper>("Configs/FXEnumToRDataMapper");
		m_Pool.AddPrefabToPool(SKULL, null, 2);
		Assert.True(Host.RunUntil(() => m_Pool.GetFreePoolObjectCount(SKULL.name) == 2 && m_Pool.GetFreePoolObjectCount(FX) == 1, 10));
	}

	/// <summary>
	/// Returns the state of the first source found with that clip name, and false when none
	/// matches.
	/// </summary>
	static bool Playing(string a_Clip)
	{
		foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
			if (source.clip.name == a_Clip)
				return source.isPlaying;
		return false;
	}

	SkullWarriorBase Enemy(Vector3 a_Position)
	{
		// The pool can grow past its two prefilled warriors.
		return m_Pool.GetObjectForType(SKULL.name, a_Position, Quaternion.identity).GetComponent<SkullWarriorBase>();
	}

	[Fact]
	public void EnemySpawner_PlacesPooledEnemiesAroundItWithSmokeAndSound()
	{
		EnemySpawner spawner = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/EnemySpawner"), new Vector3(10, 0, 5), Quaternion.identity)).GetComponent<EnemySpawner>();
		Transform smoke = spawner.transform.Find("SmokePoof");
		// The spawner stands at (10, 0, 5); three frames run before spawning starts.
		Host.RunFrames(3);
		for (int i = 0; i < 3; i++)
			spawner.SpawnEnemy(SKULL);

		// Three spawns against two pooled warriors: the pool grows and none are left free.
		Assert.Equal(3, EnemyManager.EnemyCount());
		Assert.Equal(0, m_Pool.GetFreePoolObjectCount(SKULL.name));
		foreach (SkullWarriorBase enemy in SkullWarriorUtil.SkullWarriors)
		{
			Vector3 offset = enemy.transform.position - spawner.transform.position;
			Assert.True(enemy.gameObject.activeInHierarchy);
			Assert.Same(spawner, enemy.Spawn);
			Assert.Equal(0f, offset.y);
			// Each enemy is active, refers back to its spawner, lies at the spawner's height and
			// within 3 units of it.
			Assert.True(offset.magnitude <= 3f);
		}
		Assert.True(smoke.gameObject.activeSelf);
		// The smoke puff sits at the latest spawn, the third enemy.
		Assert.True(smoke.position == SkullWarriorUtil.SkullWarriors[2].transform.position);
		Assert.True(Playing("target"));
		Assert.Equal(Time.time, spawner.mLastSpawnTime);

		// Given back through the pool, an enemy is no longer live.
		SkullWarriorBase back = SkullWarriorUtil.SkullWarriors[0];
		m_Pool.PoolObject(back.gameObject);
		Assert.Equal(2, EnemyManager.EnemyCount());
		Assert.DoesNotContain(back, SkullWarriorUtil.SkullWarriors);
		// Taken back from the used list (onlyPool), the oldest enemy is listed once.
		spawner.SpawnEnemy(SKULL);
		m_Pool.GetObjectForType(SKULL.name, true);
		// The count is three, two live enemies plus the new spawn; the reclaimed object adds no
		// entry.
		Assert.Equal(3, EnemyManager.EnemyCount());
	}

	[Fact]
	public void WaveEntry_AmountFallsInRangeMaxIncluded()
	{
		EnemySpawnerUtil.WaveEntry wave = new EnemySpawnerUtil.WaveEntry { AmountRange = new IntRange { Min = 2, Max = 4 }, EnemyRData = SKULL };
		Random.seed = 11;
		HashSet<int> amounts = new HashSet<int>();
		for (int i = 0; i < 200; i++)
		{
			wave.ResetAmountLeft();
			amounts.Add(wave.AmountLeft);
		}
		// Over 200 draws from 2 to 4, all three values come up, so both ends are included; the
		// fixed seed makes the draws the same on every run.
		Assert.Equal(new HashSet<int> { 2, 3, 4 }, amounts);
	}

	[Fact]
	public void SkullWarriorUtil_KeepsAndGivesBackEffectsPerEnemy()
	{
		// Each call plays a pooled protector effect, so the pool grows past its one free object.
		Func<PlayingFX> play = () => FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.PROTECTOR_FX, Vector3.zero, Vector3.forward, 0f, false);
		PlayingFX first = play(), second = play(), third = play();
		Dictionary<string, PlayingFX> effects = new Dictionary<string, PlayingFX>();

		// An enum id and its name are one key: the replaced effect goes back to the pool.
		effects.AddFX(FXManager.ESpiderFX.PROTECTOR_FX, first);
		effects.AddFX("PROTECTOR_FX", second);
		effects.AddFX("Other", third);
		Assert.False(first.gameObject.activeSelf);
		Assert.Same(second, effects["PROTECTOR_FX"]);
		// After three plays and the return of the first, one effect is free.
		Assert.Equal(1, m_Pool.GetFreePoolObjectCount(FX));

		effects.DisposeFX(FXManager.ESpiderFX.PROTECTOR_FX);
		effects.DisposeFX("PROTECTOR_FX");
		// Both calls name the same key, so only the effect held there, the second, goes back: the
		// free count goes from 1 to 2.
		Assert.Equal(2, m_Pool.GetFreePoolObjectCount(FX));
		effects.DisposeAllFX();
		Assert.Empty(effects);
		Assert.Equal(3, m_Pool.GetFreePoolObjectCount(FX));
		// DisposeAllFX empties the dictionary and returns the third, leaving all three free and
		// none in use.
		Assert.Equal(0, m_Pool.GetUsePoolObjectCount(FX));
	}

	[Fact]
	public void GateStayClosedTrigger_ClosesTheGateOnceTheArenaIsClear()
	{
		ArenaGate gate = new GameObject("Gate").AddComponent<ArenaGate>();
		GameObject trigger = new GameObject("StayClosed", typeof(Collider), typeof(GateStayClosedTrigger));
		trigger.transform.parent = gate.transform;
		Collider zone = trigger.GetComponent<Collider>(), player = new GameObject("Hero", typeof(Collider)) { tag = "Player" }.GetComponent<Collider>();
		int compass = 0;
		// Counts KILL_COMPASS broadcasts.
		Messenger.AddListener(EventConstants.KILL_COMPASS, () => compass++);
		SkullWarriorBase enemy = Enemy(Vector3.zero);
		Host.RunFrame();
		// After one frame the trigger has registered itself in EnemyManager.mGates.
		Assert.Contains(trigger, EnemyManager.mGates);

		// Armed while an enemy lives, and only the player sets it off.
		Host.TriggerEnter(zone, player);
		m_Pool.PoolObject(enemy.gameObject);
		Host.TriggerEnter(zone, enemy.collider);
		// Neither entry has closed the gate.
		Assert.False(gate.mStayClosed);

		Host.TriggerEnter(zone, player);
		Host.RunFrame();
		Host.TriggerEnter(zone, player);
		// With the arena clear, the gate closes on a player entry a frame after the previous one.
		Assert.True(gate.mStayClosed);
		Assert.Equal(1, compass);
		Assert.Null(trigger.GetComponent<GateStayClosedTrigger>());
		// It closes once: one KILL_COMPASS broadcast, and the trigger removes its component and
		// leaves the gate list.
		Assert.Empty(EnemyManager.mGates);
	}

	[Fact]
	public void BossHealthBar_LocksOnShieldUpAndShowsTheEnemyCount()
	{
		GameObject bar = new GameObject("BossBar", typeof(Animator), typeof(BossHealthBar));
		UILabel label = new GameObject("Count").AddComponent<UILabel>();
		// A placeholder so a change made by the bar can be seen.
		label.text = "-";
		bar.GetComponent<BossHealthBar>().m_EnemyCountLabel = label;
		Animator animator = bar.GetComponent<Animator>();
		SkullWarriorBase enemy = Enemy(Vector3.zero);
		Enemy(Vector3.one);

		Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
		Assert.True(animator.GetBool("Lock"));
		Host.RunFrame();
		// Shield up sets Lock at once; from the next frame the label shows the two live enemies.
		Assert.Equal("2", label.text);
		m_Pool.PoolObject(enemy.gameObject);
		Host.RunFrame();
		Assert.Equal("1", label.text);

		// Unlocked, the count is left as it was.
		Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
		Assert.True(animator.GetBool("Unlock"));
		Enemy(Vector3.zero);
		Host.RunFrames(2);
		// After unlocking, a new enemy leaves the label at 1.
		Assert.Equal("1", label.text);
	}

	[Fact]
	public void ProtectorController_DamagesThenStunsTheEnemiesNearIt()
	{
		// One enemy 5 units along x and one at 150, both starting at 10 health.
		SkullWarriorBase near = Enemy(new Vector3(5, 0, 0)), far = Enemy(new Vector3(150, 0, 0));
		// A player-layer object with health, used to check that the attack spares it.
		GameObject hero = new GameObject("Hero", typeof(Collider), typeof(BaseAttackableObject)) { layer = LayerConstants.PLAYER };
		ProtectorController protector = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Protector"))).GetComponent<ProtectorController>();
		Host.RunFrame();
		Assert.False(protector.gameObject.activeSelf);

		protector.PerformAOEAttack(new Vector3(1, 0, 0));
		Host.RunFrame();
		Assert.True(Playing("protector_arrival"));
		// Within 40 frames the near enemy takes 5 damage; the far one and the player take none,
		// and no stun is applied yet.
		Assert.True(Host.RunUntil(() => near.m_Health < 10f, 40));
		Assert.Equal(5f, near.m_Health);
		Assert.False(near.IsStunned);
		Assert.Equal(10f, far.m_Health);
		Assert.Equal(10f, hero.GetComponent<BaseAttackableObject>().m_Health);
		Assert.True(Playing("protector_attack"));
		// The effect is placed at the attack point.
		Assert.True(m_Pool.GetUsePoolObject(FX)[0].transform.position == new Vector3(1, 0, 0));

		Assert.True(Host.RunUntil(() => near.IsStunned, 60));
		Assert.False(far.IsStunned);
		// Within 60 more frames the near enemy alone is stunned and the leaving sound plays.
		Assert.True(Playing("protector_leave"));
		Assert.True(Host.RunUntil(() => !protector.gameObject.activeSelf, 30));
		Host.RunFrames(5);
		// The protector turns itself off, and a few frames later its effect is back in the pool.
		Assert.Equal(0, m_Pool.GetUsePoolObjectCount(FX));
		Host.RunFor(5f);
		// Five seconds on, the stun has worn off.
		Assert.False(near.IsStunned);
		// No exception or warning was logged during the whole sequence.
		Assert.DoesNotContain(m_Logs, l => l.StartsWith("Exception") || l.StartsWith("Warning"));
	}

	[Fact]
	public void AttackCommandData_Destroy_ReleasesTheTarget()
	{
		SkullWarriorBase target = Enemy(Vector3.zero);
		target.IsTargeted = true;
		TargetInfo marker = new GameObject("Marker").AddComponent<TargetInfo>();
		AttackCommandData command = new AttackCommandData { mTarget = target.transform, mTargetInfo = marker };
		command.Destroy();
		Host.RunFrame();
		// Destroy clears the target's IsTargeted flag, nulls both references and destroys the
		// marker; the frame lets a deferred destroy finish before marker == null is checked.
		Assert.False(target.IsTargeted);
		Assert.Null(command.mTarget);
		Assert.Null(command.mTargetInfo);
		Assert.True(marker == null);
	}

	[Fact]
	public void EndWaveFeedback_SlidesInUnscaledThenHides()
	{
		EndWaveFeedback banner = new GameObject("EndWave").AddComponent<EndWaveFeedback>();
		banner.gameObject.SetActive(false);
		// Builds a marker transform at the given x.
		Func<float, Transform> at = x => new GameObject("P" + x) { transform = { position = new Vector3(x, 0, 0) } }.transform;
		banner.mStartPos = at(-10);
		banner.mStartSlowPos = at(-1);
		banner.mEndSlowPos = at(1);
		banner.mEndPos = at(10);
		Host.RunFrame();
		// With time stopped the banner still moves, so it runs on unscaled time.
		Time.timeScale = 0f;

		banner.StartFeedbackSequence();
		Assert.True(banner.gameObject.activeSelf);
		Assert.Equal(-10f, banner.transform.position.x);
		Host.RunFrame();
		float x = banner.transform.position.x;
		// After one frame it is between start and slow start, on the fast leg.
		Assert.True(x > -10f && x < -1f);
		Host.RunFrames(10);
		x = banner.transform.position.x;
		// Ten frames on, it is inside the slow leg between -1 and 1.
		Assert.True(x > -1f && x < 1f);
		Assert.True(Host.RunUntil(() => !banner.gameObject.activeSelf, 40));
		// Within 40 more frames it passes the end of the slow leg and turns itself off.
		Assert.True(banner.transform.position.x > 1f);
	}

	[Fact]
	public void FXEnumToRDataMapper_FindsHeroAndSpiderEffects()
	{
		FXEnumToRDataMapper mapper = Resources.Load<FXEnumToRDataMapper>("Configs/FXEnumToRDataMapper");
		RData fire = mapper.GetHeroFXRData(FXManager.EHeroFX.NORMAL_HIT, HEROES.TAHU_FIRE);
		Assert.Equal("NormalHitFire", fire.name);
		// The special edition shares the normal edition's effect.
		Assert.Equal(fire, mapper.GetHeroFXRData(FXManager.EHeroFX.NORMAL_HIT, HEROES.TAHU_FIRE_SPECIAL));
		Assert.Equal("NormalHitWater", mapper.GetHeroFXRData(FXManager.EHeroFX.NORMAL_HIT, HEROES.GALI_WATER).name);
		Assert.Equal(FX, mapper.GetSpiderFXRData(FXManager.ESpiderFX.PROTECTOR_FX).name);
		// Lewa has no entry, so the lookup throws KeyNotFoundException.
		Assert.Throws<KeyNotFoundException>(() => mapper.GetHeroFXRData(FXManager.EHeroFX.NORMAL_HIT, HEROES.LEWA_JUNGLE));
	}

	[Fact]
	public void LootUtil_PicksInRangeAndWidensWithTheCombo()
	{
		List<LootManager.DropTableEntry> table = new List<LootManager.DropTableEntry>();
		// An empty table yields null.
		Assert.Null(table.GetOneInRange(new LootManager.DropTableRange()));
		for (int i = 0; i < 5; i++)
			table.Add(new LootManager.DropTableEntry());
		LootManager.DropTableRange range = new LootManager.DropTableRange { Min = 2, Max = 9 };
		HashSet<int> picked = new HashSet<int>();
		for (int i = 0; i < 100; i++)
			picked.Add(table.IndexOf(table.GetOneInRange(range)));
		// Range 2 to 9 over five entries picks only indices 2, 3 and 4, so a Max past the end
		// stops at the last index.
		Assert.Equal(new HashSet<int> { 2, 3, 4 }, picked);

		LootManager.ComboBonus bonus = new LootManager.ComboBonus { ComboCountPerStage = 10, MinRangeIncrementPerStage = 0.5f, MaxRangeIncrementPerStage = 1.5f };
		LootManager.DropTableRange start = new LootManager.DropTableRange { Min = 0, Max = 1 };
		LootManager.DropTableRange wide = start.ApplyComboBonus(bonus, 25);
		// The result fits 25 / 10 = 2 whole stages: Min 0 + 2 × 0.5 = 1 and Max 1 + 2 × 1.5 = 4.
		// start keeps 0 and 1, so a new range is returned.
		Assert.Equal(new[] { 1, 4, 0, 1 }, new[] { wide.Min, wide.Max, start.Min, start.Max });
		// A default bonus has ComboCountPerStage 0, and dividing by it throws.
		Assert.Throws<DivideByZeroException>(() => start.ApplyComboBonus(new LootManager.ComboBonus(), 1));
	}

	[Fact]
	public void FunctionUtil_RangesFlagsAndZeroY()
	{
		FloatRange range = new FloatRange { Min = 5, Max = 10 };
		Assert.True(5f.IsInRange(range) && 10f.IsInRange(range));
		// Both bounds count as in range; 10.5 does not.
		Assert.False(10.5f.IsInRange(range));
		Assert.True(range.GetOneInRange().IsInRange(range));
		FIRE_LEVEL_ID done = FIRE_LEVEL_ID.FIRE_01 | FIRE_LEVEL_ID.FIRE_03;
		Assert.True(FunctionUtil.HasFlag(done, FIRE_LEVEL_ID.FIRE_03));
		// A mask of several flags needs all of them; FIRE_02 is missing, so the check fails.
		Assert.False(FunctionUtil.HasFlag(done, FIRE_LEVEL_ID.FIRE_01 | FIRE_LEVEL_ID.FIRE_02));
		// The check also accepts a flag of another enum type.
		Assert.True(FunctionUtil.HasFlag(done, ICE_LEVEL_ID.ICE_01));
		// FlagsCount gives 2, one for each flag set.
		Assert.Equal(2, done.FlagsCount());
		Assert.True(new Vector3(1, 2, 3).ToZeroY() == new Vector3(1, 0, 3));
	}

	[Fact]
	public void LegoExtension_GameEnumsHelpers_BossKillHeroInfo()
	{
		Assert.Equal("Master_Ice_Exclusive", HEROES.KOPAKA_ICE_SPECIAL.Prepend());
		Assert.Equal("Master_Jungle", HEROES.LEWA_JUNGLE.Prepend());
		// Special editions get the Exclusive suffix, and Ekimu maps to the fire name.
		Assert.Equal("Master_Fire", HEROES.EKIMU_BLACKSMITH.Prepend());
		Assert.Equal(HEROES.GALI_WATER.Prepend(), GetHeroNameByElement(ELEMENTS.WATER));
		Assert.Equal("Master_Fire", GetHeroNameByElement(ELEMENTS.BLACKSMITH));
		Assert.Equal("Stone", GetLevelName(ELEMENTS.STONE));
		Assert.Equal("ERROR", GetLevelName(ELEMENTS.RUINED_CITY));
		Assert.Equal(new[] { 4, 5, 0 }, new[] { GetHighestMapLevel(ELEMENTS.ICE), GetHighestMapLevel(ELEMENTS.RUINED_CITY), GetHighestMapLevel(ELEMENTS.BLACKSMITH) });
		Assert.Equal("HighArm_L", GetCustomizationPartName(CUSTOMIZATION_PART.LEFT_UPPER_ARM));
		// Values without a mapping give the fallback strings shown.
		Assert.Equal("ERROR_GetCustomizationPartNameCOUNT", GetCustomizationPartName(CUSTOMIZATION_PART.COUNT));

		BossKillHeroInfo info = new BossKillHeroInfo();
		for (Boss b = Boss.None; b <= Boss.SkullGrinder; b++)
			info.SetKill(b);
		Assert.True(info.HasKillEveryone());
		Assert.True(info.HasKill(Boss.SkullScorpio));
		Assert.False(info.HasKill(Boss.None));
		// Even after every value including None is marked, HasKill(None) stays false, and killing
		// every boss does not mark the token as seen.
		Assert.False(info.HasSeenEveryoneToken());
		info.SetEveryoneTokenAsSeen();
		Assert.True(info.HasSeenEveryoneToken());
	}
}
