using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The designer values every controller and view reads. The asset ships as
/// Resources/GameConstants; Instance loads it on first use, for the code (models among it) that
/// has no GameContext at hand.
/// </summary>
public class GameConstants : ScriptableObject {

    private static GameConstants _instance;

    public static GameConstants Instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<GameConstants>("GameConstants");
            }
            return _instance;
        }
    }

    #region Time

    /// <summary>Seconds between two backup saves while playing.</summary>
    public float AutoSaveRate;
    /// <summary>Seconds a HUD element takes to show or hide.</summary>
    public float HUDTransitionTime;
    /// <summary>Upper bound, in minutes, of the wait between two little dreamer visits.</summary>
    public float LittleDreamerMinutesAway;

    #endregion

    #region Trees and fruit

    /// <summary>Highest level a tree grows to; creep spreads only below it.</summary>
    public int MaxTreeLevel;
    /// <summary>Creep tiles a tree spreads when it reaches a level (rounded).</summary>
    public AnimationCurve CreepPerTreeLevel;
    /// <summary>Chance, by tree health 0..1, that using goo on a garden grows a plant.</summary>
    public AnimationCurve PlantProbabilityPerFoliageCoverage;
    /// <summary>Foliage per garden tile at full health.</summary>
    public int MaxFoliagePerTile;
    /// <summary>Tree health each goo gives back.</summary>
    public float HealthPerGoo;
    /// <summary>Tree health decays as e^(-decay * minutes / tick).</summary>
    public float TreeHappinessTick;
    public float TreeHappinessDecay;
    /// <summary>Below this health plants drop fruit; above it they grow some.</summary>
    public float TreeSickThreshold;
    public float TreeHappyThreshold;
    /// <summary>Below this health the tree asks for goo.</summary>
    public float TreeHealthThreshold;
    /// <summary>Minutes per fruit roll of a plant, and the chances of a roll.</summary>
    public float FruitSpawnTick;
    public float FruitSpawnChance;
    public float FruitDespawnChance;
    /// <summary>Seconds until a plant's fruit timer runs out.</summary>
    public float FruitSpawnTime;
    /// <summary>Fruit a tree's daily reward hands out at least.</summary>
    public int MinFruitReward;

    #endregion

    #region Goo

    /// <summary>Goo one pick takes from a puddle: min included, max excluded.</summary>
    public int GooMinCollectionAmount;
    public int GooMaxCollectionAmount;
    /// <summary>Size of a new puddle, both ends included.</summary>
    public int GooMinPuddleSize;
    public int GooMaxPuddleSize;
    /// <summary>Seconds until the next puddle appears, both ends included.</summary>
    public int GooMinSpawnTime;
    public int GooMaxSpawnTime;
    public int MaxGooInBucket;
    public int MaxGooInWorld;
    public int StartGooInWorld;
    public int StartingGooInBucket;

    #endregion

    #region Ralratecs

    /// <summary>Happiness decays as e^(-decay * minutes / tick).</summary>
    public float RalratecHappinessTick;
    public float RalratecHappinessDecay;
    /// <summary>Minutes between two chances of a ralratec losing hit points.</summary>
    public float RalratecDecreaseChanceInterval;
    /// <summary>Points that fill the happiness meter; the points below are shares of it.</summary>
    public int RalratecMaxHitpoints;
    public int RalratecFeedPoints;
    public int RalratecPetPoints;
    public int RalratecRequestFeedPoints;
    public int RalratecRequestPetPoints;
    public int RalratecRequestTalkPoints;
    public int RalratecRequestDressPoints;

    #endregion

    #region Big bad

    /// <summary>Minutes between two big bads.</summary>
    public float BigBadMinutesBetweenSpawn;
    /// <summary>Seconds a big bad takes to materialize.</summary>
    public float BigBadTimeToMaterialize;
    /// <summary>Taps it takes to defeat a big bad.</summary>
    public int BigBadHitPoints;
    /// <summary>Seconds of an attack, and of its move to the target within it.</summary>
    public float BigBadAttackAnimationDuration;
    public float BigBadAttackToTargetDuration;

    #endregion

    #region Experience and rewards

    /// <summary>Experience each level needs, by level.</summary>
    public List<int> LevelRequirements;
    public int UpgradeTreeEXP;
    public int DailyRalratecEXP;
    /// <summary>Loot tables by Id, such as "MoodTune" and "DefeatBigBad".</summary>
    public LootTableList LootTables;

    #endregion

    #region Camera

    public float WorldRadius;
    public float ZoomInDistance;
    public float ZoomInAngle;
    public float ZoomOutDistance;
    public float EmptyTreeDistance;
    public float EmptyTreeAngle;
    public float Level1TreeDistance;
    public float Level1TreeAngle;
    public float Level2TreeDistance;
    public float Level2TreeAngle;
    public float Level3TreeDistance;
    public float Level3TreeAngle;
    public float RalratecDistance;
    public float RalratecAngle;
    public float LittleDreamerHeight;
    public float LittleDreamerDistance;
    public float LittleDreamerAngle;

    #endregion
}
