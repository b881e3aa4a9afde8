/*
 * Holds the saved game state: currency, flags, inventories, gardens, ralratecs, scheduled events
 * and the planet's ground tile graph. The mesh constructor creates one ground tile per mesh
 * vertex. InitializeNeighborsPostInit must then be called with the mesh triangles to add
 * edge-midpoint tiles and build the neighbor lists. The Little Dreamer timer is stored as a
 * last-appearance time plus a wait in minutes, and every timer method works through those two
 * values. The Register methods bump analytics counters and mirror each total to a Localytics
 * profile attribute.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class WorldModel {
    public ChickenPlantModel ChickenPlant;
    /// <summary>
    /// Stays null until AddUltimateTile first runs.
    /// </summary>
    public List<UltimateTile> _ultimateTiles;
    public WorldModel() {
        // Starts Now at the current UTC time and SkipAhead at zero. Every collection and inventory
        // starts out empty rather than null.
        Now = DateTime.Now.ToUniversalTime();
        SkipAhead = TimeSpan.Zero;
        CollectedInventory = new CollectiblesInventoryModel();
        TreasureInventory = new TreasureInventoryModel();
        FruitInventory = new FruitInventoryModel();
        ScheduledEvents = new List<IScheduledEvent>();
        GroundTiles = new List<GroundModel>();
        MoodGardens = new List<MoodGardenModel>();
        Hemkas = new List<RalratecModel>();
        BigBads = new List<BigBadModel>();
        BigBadHistory = new List<Mood>();
        UnopenedLootBoxes = new List<LootBoxModel>();
        ExperienceSystem = new LevelSystem();
        EpicTokenInventory = new EpicTokenInventoryModel();
    }

    /// <summary>
    /// Tile ids equal vertex indices, so GroundTiles[i] matches mesh vertex i;
    /// InitializeNeighborsPostInit relies on this when it indexes tiles by triangle entries.
    /// PlanetRadius is the magnitude of the bounds extents, which is the half-diagonal of the
    /// mesh's bounding box.
    /// </summary>
    public WorldModel(Mesh referenceMesh) : this() {
        ShowIntro = true;
        Vector3[] normals = referenceMesh.vertices;
        ReferenceMeshVertexCount = referenceMesh.vertexCount;
        PlanetRadius = referenceMesh.bounds.extents.magnitude;
        for (int iii = 0; iii < normals.Length; iii++) {
            // Each tile's normal is the direction of its vertex position from the mesh origin.
            // Height is 0 or 1, because the int overload of Random.Range excludes its upper bound.
            // The last argument is true only for ids 0 through 19.
            GroundTiles.Add(new GroundModel(iii, normals[iii].normalized, UnityEngine.Random.Range(0, 2), false, iii < 20));
        }
    }

    public Mood? SelectedMood { get; set; }
    public bool ShowIntro { get; set; }

    /// <summary>
    /// True once the full wait has elapsed. With a wait of zero or less the ratio is 0, so this
    /// stays false.
    /// </summary>
    public bool HasLittleDreamer { get { return GetLittleDreamerRatio() >= 1f; } }
    public DateTime LastLittleDreamerAppearance { get; set; }
    public float LittleDreamerWait { get; set; }

    public int ReferenceMeshVertexCount { get; set; }
    public float PlanetRadius { get; set; }

    public int Goo { get; set; }
    public int Gems { get; set; }

    public bool? HasBracelet { get; set; }
    public bool? SFXEnabled { get; set; }
    public bool? VideosEnabled { get; set; }
    public bool HasBeenOnboarded { get; set; }
    public bool HasThirdTreasure { get; set; }
    public bool HasHadBigBad { get; set; }
    public bool HasTreasureHunted { get; set; }
    public bool HasSeenChickenPlant { get; set; }
    public int OnboardingSection { get; set; }

    public CollectiblesInventoryModel CollectedInventory { get; set; }
    public TreasureInventoryModel TreasureInventory { get; set; }
    public FruitInventoryModel FruitInventory { get; set; }

    public DateTime Now { get; set; }
    public TimeSpan SkipAhead { get; set; }

    public DateTime LastBigBad { get; set; }
    public List<IScheduledEvent> ScheduledEvents { get; set; }

    public List<GroundModel> GroundTiles { get; set; }
    public List<MoodGardenModel> MoodGardens { get; set; }
    public List<RalratecModel> Hemkas { get; set; }
    public List<BigBadModel> BigBads { get; set; }
    public List<Mood> BigBadHistory { get; set; }
    public List<LootBoxModel> UnopenedLootBoxes { get; set; }
    public HideSeekModel HideSeekRalratecModel { get; set; }

    public DateTime CreationTime { get; set; }

    // Analytics
    public int TotalTreasuresFromLittleDreamer { get; set; }
    public int TotalCubesGiven { get; set; }
    public int TotalGemsGiven { get; set; }
    public int TotalFruitPicked { get; set; }
    public int TotalGoopPuddlesCollected { get; set; }
    public int TotalRalratecPets { get; set; }
    public int TotalFruitFedToRalratec { get; set; }
    public int TotalFruitFedToChickenPlant { get; set; }
    public int TotalGemsFedToChickenPlant { get; set; }
    public int TotalBigBadsKilled { get; set; }
    public int TotalBraceletConnects { get; set; }
    public int TotalScans { get; set; }
    public int TotalVideoViews { get; set; }
    public int TotalExperienceGained { get; set; }

    public LevelSystem ExperienceSystem { get; set; }

    public EpicTokenInventoryModel EpicTokenInventory { get; set; }

    public DateTime NextReward { get; set; }
    public DateTime LastPlayTime { get; set; }

    public bool SetRewards { get; set; }
    public ResetController.Model ResetControllerModel {get;set;}

    /// <summary>
    /// Returns elapsed time over the wait, clamped to 0..1. For example, with a wait of 8 minutes
    /// and 6 minutes elapsed, 2 minutes are left, 2/8 is 0.25 and the ratio is 0.75.
    /// </summary>
    public float GetLittleDreamerRatio() {
        if (LittleDreamerWait <= 0f) { return 0f; }
        return 1f - Mathf.Clamp01((float)(GetLittleDreamerTime().TotalMinutes / LittleDreamerWait));
    }

    /// <summary>
    /// Time left before the next appearance, in UTC. It goes negative once the wait is over, and
    /// the ratio clamps that case to 1.
    /// </summary>
    public TimeSpan GetLittleDreamerTime() {
        return TimeSpan.FromMinutes(LittleDreamerWait) - (DateTime.Now.ToUniversalTime() - LastLittleDreamerAppearance);
    }

    /// <summary>
    /// When the time left is at least the full wait, the appearance time is moved to now, which
    /// gives a ratio of 0.
    /// </summary>
    public void EnsureLittleDreamerInBounds() {
        if (LittleDreamerWait > 0) {
            double ms = GetLittleDreamerTime().TotalMinutes;
            // Time left reaches the full wait only when elapsed time is zero or negative, as when
            // the stored appearance lies in the future.
            if (ms >= LittleDreamerWait) {
                LastLittleDreamerAppearance = DateTime.Now.ToUniversalTime();
            }
        }
    }

    /// <summary>
    /// The wait doubles with each treasure the Little Dreamer has given, capped by
    /// LittleDreamerMinutesAway. For example, with 3 treasures given, the count is 4 and the wait
    /// is 2^4 = 16 minutes unless the cap is lower.
    /// </summary>
    public void ResetLittleDreamerTimer() {
        LastLittleDreamerAppearance = DateTime.Now.ToUniversalTime();
        int treasuryCount = TotalTreasuresFromLittleDreamer + 1;
        // Past a count of 16, the cap is used directly and the power is skipped.
        if (treasuryCount > 16) {
            LittleDreamerWait = GameContext.Instance.Constants.LittleDreamerMinutesAway;
            return;
        }

        LittleDreamerWait = Mathf.Min(Mathf.Pow(2, treasuryCount), GameContext.Instance.Constants.LittleDreamerMinutesAway);
    }

    /// <summary>
    /// Sets the appearance back so that exactly minutes of totalMinutes remain. For example, with
    /// 10 total and 4 left, the appearance is set 6 minutes ago and the ratio reads 0.6.
    /// </summary>
    public void SetupLittleDreamer(float minutes, float totalMinutes) {
        LittleDreamerWait = totalMinutes;
        LastLittleDreamerAppearance = DateTime.Now.ToUniversalTime() - TimeSpan.FromMinutes(totalMinutes - minutes);
    }

    public void PassLittleDreamerTime(TimeSpan time) {
        // Moving the appearance earlier advances the timer by the given span without changing the
        // wait.
        LastLittleDreamerAppearance -= time;
    }

    /// <summary>
    /// Sets the profile attributes to zero only; the local Total counters keep their values.
    /// </summary>
    public void InitializeAnalyticsFields() {
        LocalyticsManager.SetProfileAttribute("Total Epic Tokens Given", 0L);
        LocalyticsManager.SetProfileAttribute("Total Treasures From Little Dreamer", 0L);
        LocalyticsManager.SetProfileAttribute("Total Gems Given", 0L);
        LocalyticsManager.SetProfileAttribute("Total Fruit Picked", 0L);
        LocalyticsManager.SetProfileAttribute("Total Goop Puddles Collected", 0L);
        LocalyticsManager.SetProfileAttribute("Total Ralratec Pets", 0L);
        LocalyticsManager.SetProfileAttribute("Total Fruit Fed To Ralratec", 0L);
        LocalyticsManager.SetProfileAttribute("Total Fruit Fed To Chicken Plant", 0L);
        LocalyticsManager.SetProfileAttribute("Total Gems Fed To Chicken Plant", 0L);
        LocalyticsManager.SetProfileAttribute("Total Big Bads Killed", 0L);
        LocalyticsManager.SetProfileAttribute("Total Bracelet Connects", 0L);
        LocalyticsManager.SetProfileAttribute("Total Scans", 0L);
        LocalyticsManager.SetProfileAttribute("Total Video Views", 0L);
        LocalyticsManager.SetProfileAttribute("Total Experience Gained", 0L);
        LocalyticsManager.SetProfileAttribute("Moonflower Level", (long)0);
    }

    public void RegisterTreasureFromLittleDreamer() {
        ++TotalTreasuresFromLittleDreamer;
        LocalyticsManager.SetProfileAttribute("Total Treasures From Little Dreamer", (long)TotalTreasuresFromLittleDreamer);
    }

    public void RegisterCubeGiven() {
        ++TotalCubesGiven;
        // Cubes are reported under the Epic Tokens attribute name.
        LocalyticsManager.SetProfileAttribute("Total Epic Tokens Given", (long)TotalCubesGiven);
    }

    public void RegisterGemGiven(int amount = 1) {
        // amount defaults to 1 and is added as given, so a zero or negative amount does not raise
        // the total.
        TotalGemsGiven += amount;
        LocalyticsManager.SetProfileAttribute("Total Gems Given", (long)TotalGemsGiven);
    }

    public void RegisterFruitPicked() {
        ++TotalFruitPicked;
        LocalyticsManager.SetProfileAttribute("Total Fruit Picked", (long)TotalFruitPicked);
    }

    public void RegisterGoopPuddleCollected() {
        ++TotalGoopPuddlesCollected;
        LocalyticsManager.SetProfileAttribute("Total Goop Puddles Collected", (long)TotalGoopPuddlesCollected);
    }

    public void RegisterRalratecPet() {
        ++TotalRalratecPets;
        LocalyticsManager.SetProfileAttribute("Total Ralratec Pets", (long)TotalRalratecPets);
    }

    public void RegisterRalratecFed() {
        ++TotalFruitFedToRalratec;
        LocalyticsManager.SetProfileAttribute("Total Fruit Fed To Ralratec", (long)TotalFruitFedToRalratec);
    }

    public void RegisterChickenPlantFedFruit() {
        ++TotalFruitFedToChickenPlant;
        LocalyticsManager.SetProfileAttribute("Total Fruit Fed To Chicken Plant", (long)TotalFruitFedToChickenPlant);
    }

    public void RegisterChickenPlantFedGem() {
        ++TotalGemsFedToChickenPlant;
        LocalyticsManager.SetProfileAttribute("Total Gems Fed To Chicken Plant", (long)TotalGemsFedToChickenPlant);
    }

    public void RegisterBigBadKilled() {
        ++TotalBigBadsKilled;
        LocalyticsManager.SetProfileAttribute("Total Big Bads Killed", (long)TotalBigBadsKilled);
    }

    public int RegisterBraceletConnect() {
        ++TotalBraceletConnects;
        LocalyticsManager.SetProfileAttribute("Total Bracelet Connects", (long)TotalBraceletConnects);
        // Returns the total after the increment, as RegisterScan and RegisterVideoView also do.
        return TotalBraceletConnects;
    }

    public int RegisterScan() {
        ++TotalScans;
        LocalyticsManager.SetProfileAttribute("Total Scans", (long)TotalScans);
        return TotalScans;
    }

    public int RegisterVideoView() {
        ++TotalVideoViews;
        LocalyticsManager.SetProfileAttribute("Total Video Views", (long)TotalVideoViews);
        return TotalVideoViews;
    }

    public void RegisterExperienceGain(int amount) {
        TotalExperienceGained += amount;
        LocalyticsManager.SetProfileAttribute("Total Experience Gained", (long)TotalExperienceGained);
    }

    /// <summary>
    /// Must run after the tiles for every mesh vertex exist, because triangle entries index
    /// GroundTiles directly. Every neighbor list is rebuilt from scratch, which is needed because
    /// Neighbors is excluded from serialization. For each triangle, a midpoint tile is found or
    /// made for each edge and linked to that edge's two ends, and the three midpoints are linked to
    /// each other. Original vertex tiles are never linked directly to one another.
    /// </summary>
    public void InitializeNeighborsPostInit(int[] triangles) {
        // to keep the bookkeeping a bit easier, the highest id tiles are used to hold intermediate nodes (the
        // points between existing nodes).
        for (int i = 0; i < GroundTiles.Count; i++) { GroundTiles[i].Neighbors = new List<GroundModel>(6); }
        // Maps an edge key that ignores endpoint order to its midpoint tile, so an edge shared by
        // two triangles gets a single midpoint.
        Dictionary<int, GroundModel> intermediateTiles = new Dictionary<int, GroundModel>(4 * ReferenceMeshVertexCount);

        for (int i = 0; i < triangles.Length; i += 3) {
            GroundModel tileA = GroundTiles[triangles[i]];
            GroundModel tileB = GroundTiles[triangles[i + 1]];
            GroundModel tileC = GroundTiles[triangles[i + 2]];

            GroundModel tileAB = CreateOrRegisterIntermediateTile(intermediateTiles, tileA, tileB);
            GroundModel tileAC = CreateOrRegisterIntermediateTile(intermediateTiles, tileA, tileC);
            GroundModel tileBC = CreateOrRegisterIntermediateTile(intermediateTiles, tileB, tileC);

            // Linking the three midpoints splits each mesh triangle into four smaller ones: one at
            // each corner and one in the middle.
            MakeNeighbors(tileAB, tileAC);
            MakeNeighbors(tileAB, tileBC);
            MakeNeighbors(tileAC, tileBC);
        }

        // Rearrange with glorified bubble sort so neighbors end up in circular order
        for (int i = 0; i < GroundTiles.Count; i++) {
            GroundModel ground = GroundTiles[i];
            List<GroundModel> neighbors = ground.Neighbors;

            for (int iii = 0; iii < neighbors.Count - 1; iii++) {
                for (int jjj = iii + 1; jjj < neighbors.Count; jjj++) {
                    if (neighbors[jjj].Neighbors.Contains(neighbors[iii])) {
                        if (jjj != iii + 1) {
                            var temp = neighbors[iii + 1];
                            neighbors[iii + 1] = neighbors[jjj];
                            neighbors[jjj] = temp;
                        }
                        break;
                    }
                }
            }
        }
    }

    public void PrepForSave() {
        LastPlayTime = TimeKeeper.LastPass;
    }

    /// <summary>
    /// New midpoint ids count up from ReferenceMeshVertexCount in the order edges are first seen.
    /// When GroundTiles already holds a tile with that id, the existing tile is reused rather than
    /// created. Reused tiles therefore match the right edge only when triangles arrive in the same
    /// order each time.
    /// </summary>
    private GroundModel CreateOrRegisterIntermediateTile(Dictionary<int, GroundModel> intermediateTiles, GroundModel tileA, GroundModel tileB) {
        GroundModel tileAB;
        int hash = IntermediateTileIdHash(tileA.Id, tileB.Id);
        if (!intermediateTiles.TryGetValue(hash, out tileAB)) {
            int newId = ReferenceMeshVertexCount + intermediateTiles.Count;
            if (GroundTiles.Count > newId) {
                tileAB = GroundTiles[newId];
            } else {
                // A new midpoint points halfway between its two ends, takes the higher of their
                // heights and is marked generated.
                Vector3 normal = (tileA.Normal + tileB.Normal).normalized;
                int height = Mathf.Max(tileA.Height, tileB.Height);
                tileAB = new GroundModel(newId, normal, height, true, false);
                tileAB.Neighbors = new List<GroundModel>(6);
                GroundTiles.Add(tileAB);
            }
            // Registration and linking happen only the first time an edge is seen; later triangles
            // sharing the edge get the stored tile back.
            intermediateTiles.Add(hash, tileAB);
            MakeNeighbors(tileAB, tileA);
            MakeNeighbors(tileAB, tileB);
        }

        return tileAB;
    }

    /// <summary>
    /// Puts the smaller id in the low 12 bits and the larger id above them. So (3, 7) and (7, 3)
    /// both give 3 | 7 &lt;&lt; 12 = 28675. Keys stay distinct while the smaller id is below 4096.
    /// </summary>
    private int IntermediateTileIdHash(int edge1id, int edge2id) {
        if (edge1id < edge2id) {
            return edge1id | (edge2id << 12);
        }
        return edge2id | (edge1id << 12);
    }

    /// <summary>
    /// Adds each tile to the other's list only once, so repeated calls for the same pair leave both
    /// lists unchanged.
    /// </summary>
    private void MakeNeighbors(GroundModel groundA, GroundModel groundB) {
        if (!groundA.Neighbors.Contains(groundB)) { groundA.Neighbors.Add(groundB); }
        if (!groundB.Neighbors.Contains(groundA)) { groundB.Neighbors.Add(groundA); }
    }

    /// <summary>
    /// Visits each candidate once, starting at a random index and wrapping around. For example,
    /// with length 10 and start 7, the order is 7, 8, 9, 0, … 6. When mustBeCentric is true, only
    /// the first ReferenceMeshVertexCount tiles, the mesh-vertex tiles, are tried. Returns null
    /// when every candidate has a child.
    /// </summary>
    public GroundModel GetRandomFreeGround(bool mustBeCentric = true) {
        int length = mustBeCentric ? ReferenceMeshVertexCount : GroundTiles.Count;
        int start = UnityEngine.Random.Range(0, length);
        int attempts = length;
        while (attempts-- > 0) {
            GroundModel ground = GroundTiles[start++ % length];
            if (ground.Child == null) {
                return ground;
            }
        }

        return null;
    }


    /// <summary>
    /// Runs the same wrapping scan over every tile. It skips tiles in groundWithHemkas, tiles with
    /// a child, and tiles farther from centerTile than radius by EstimateDistanceBetweenTile.
    /// Returns null when no tile qualifies.
    /// </summary>
    public GroundModel GetRandomFreeGroundWithinRange(GroundModel centerTile, HashSet<GroundModel> groundWithHemkas, float radius) {
        int length = GroundTiles.Count;
        int start = UnityEngine.Random.Range(0, length);
        int attempts = length;
        while (attempts-- > 0) {
            GroundModel ground = GroundTiles[start++ % length];
            if (groundWithHemkas.Contains(ground)) {
                continue;
            }

            if (ground.Child == null) {
                if (EstimateDistanceBetweenTile(centerTile, ground) > radius) {
                    continue;
                }
                return ground;
            }
        }

        return null;
    }

    /// <summary>
    /// Counts gardens whose tree level is above 0. A null garden list counts as 0.
    /// </summary>
    public int NumberOfTrees() {
        if (MoodGardens == null) { return 0; }
        int sum = 0;
        for (int i = 0; i < MoodGardens.Count; i++) {
            if (MoodGardens[i].Tree.Level > 0) {
                sum++;
            }
        }
        return sum;
    }

    /// <summary>
    /// Returns null for a null garden list, but an empty array when no tree is above level 0.
    /// </summary>
    public Mood[] UnlockedTreeMoods() {
        if (MoodGardens == null) { return null; }
        List<Mood> moods = new List<Mood>();
        for (int i = 0; i < MoodGardens.Count; i++) {
            if (MoodGardens[i].Tree.Level > 0) {
                moods.Add(MoodGardens[i].Mood);
            }
        }
        return moods.ToArray();
    }

    /// <summary>
    /// Whole UTC days since CreationTime, truncated toward zero.
    /// </summary>
    public int GetDaysSinceInstall() {
        return (int)(DateTime.Now.ToUniversalTime() - CreationTime).TotalDays;
    }

    /// <summary>
    /// Multiplies PlanetRadius by the angle between the normals, in the degrees that Vector3.Angle
    /// returns. For example, radius 2 with normals 90 degrees apart gives 180, so any radius
    /// compared with this result must use the same scale.
    /// </summary>
    public float EstimateDistanceBetweenTile(GroundModel tileA, GroundModel tileB) {
        Vector3 normalA = tileA.Normal;
        Vector3 normalB = tileB.Normal;
        float angularDistance = Vector3.Angle(normalA, normalB);
        float lateralDistance = PlanetRadius * angularDistance;
        return lateralDistance;
    }

    /// <summary>
    /// Returns the first garden whose tree mood matches. garden is null when none matches.
    /// </summary>
    public bool TryGetMoodGarden(Mood mood, out MoodGardenModel garden) {
        for (int i = 0; i < MoodGardens.Count; i++) {
            MoodGardenModel g = MoodGardens[i];
            if (g.Mood == mood) {
                garden = g;
                return true;
            }
        }
        garden = null;
        return false;
    }

    /// <summary>
    /// Throwing form of TryGetMoodGarden, for places where the garden must exist.
    /// </summary>
    public MoodGardenModel GetMoodGarden(Mood mood) {
        MoodGardenModel garden;
        if (!TryGetMoodGarden(mood, out garden)) {
            throw new Exception("Can't find mood garden: " + mood);
        }
        return garden;
    }

    /// <summary>
    /// Throws when the garden is missing, but can still return null when the garden has no mapped
    /// tree view.
    /// </summary>
    public TreeTile GetTree(Mood mood) {
        MoodGardenModel garden;
        if (!TryGetMoodGarden(mood, out garden)) {
            throw new Exception("Mood Garden not found: " + mood);
        }
        return garden.GetTree();
    }

    public RalratecModel GetRalratecFromMood(Mood mood) {
        for (int i = 0; i < Hemkas.Count; i++) {
            RalratecModel ralratecModel = Hemkas[i];
            if (ralratecModel.Mood == mood) {
                return ralratecModel;
            }
        }
        return null;
    }

    /// <summary>
    /// The ralratec lookup may give null, which is passed to the view mapping unchanged. An
    /// exception is thrown when no view is found.
    /// </summary>
    public RalratecActor GetRalratecActor(Mood mood) {
        RalratecModel ralratecModel = GetRalratecFromMood(mood);
        RalratecActor ralratecActor;
        if (!GameContext.Instance.ViewMapping.TryGetRalratecView(ralratecModel, out ralratecActor)) {
            throw new Exception("Ralratec not found: " + mood);
        }
        return ralratecActor;
    }

    /// <summary>
    /// The list is created on first use, and a tile already present is not added again.
    /// </summary>
    public void AddUltimateTile(UltimateTile tile)
    {
        if (_ultimateTiles == null) {
            _ultimateTiles = new List<UltimateTile>();
        }

        if (_ultimateTiles.Contains(tile)) {
            return;
        }

        _ultimateTiles.Add(tile);
    }
}
