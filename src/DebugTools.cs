/*
 * Draws an immediate-mode debug panel of cheat buttons. It takes the world model, buses and
 * context from its ViewBehaviour base, and it draws nothing until a context is set. Most buttons
 * publish the same bus events that normal play uses. Others write straight to the model,
 * controllers or singletons to skip time, grant resources, force unlocks or kill enemies.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class DebugTools : ViewBehaviour {
    private int _targetTreeLevel = 3;
    [SerializeField] private Vector2 _referenceResolution = new Vector2(800, 450);

    public DebugTools() {
    }

    void Start() {
        ViewContextInjecter injecter = transform.root.GetComponent<ViewContextInjecter>();
        // Takes the context from the injecter on the root object only when this view has no
        // context yet, so it is not initialised twice.
        if(injecter.Context != null && _context == null) {
            SetContextAndInit(injecter.Context);
        }
    }

    protected override void Init() {
    }

    /// <summary>
    /// Picks a random garden whose tree has grown past level 0 and that no big bad already targets.
    /// Returns null when no garden qualifies.
    /// </summary>
    private MoodGardenModel GetPossibleTargetGarden() {
        List<MoodGardenModel> moodGardens = _worldModel.MoodGardens.FindAll(m => {
            return m.Tree.Level > 0;
        });
        foreach(BigBadModel bb in _worldModel.BigBads) {
            moodGardens.Remove(bb.TargetMoodGarden);
        }
        if (moodGardens.Count == 0) {
            return null;
        }
        return moodGardens[UnityEngine.Random.Range(0, moodGardens.Count)];
    }

    void OnGUI() {
        if(_context == null) {
            return;
        }
        // Scales the panel to 75% of the reference layout. Example: at 1600x900, both axes give
        // 1600/800*0.75 = 1.5. The smaller factor is used so the panel keeps its proportions.
        float scaleX = Screen.width / _referenceResolution.x * 0.75f;
        float scaleY = Screen.height / _referenceResolution.y * 0.75f;
        float scale = Math.Min(scaleX, scaleY);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1));
        if (GUILayout.Button("Save Backup file")) {
            SaveController.SaveWorldBackup();
        }
        if(GUILayout.Button("Crash Button")) {
            Crash(0);
        }
        if(GUILayout.Button("Upgrade all trees to level " + _targetTreeLevel + " and spawn creep")) {
            // Runs one pass per level up to the target. Each pass rebuilds the tree list and
            // publishes a grow request for every tree still below that pass's level.
            for(int i = 1; i <= _targetTreeLevel; i++) {
                List<TreeModel> trees = _worldModel.GroundTiles.FindAll(g => {
                    return g.Child is TreeModel;
                }).ConvertAll<TreeModel>(g => {
                    return g.Child as TreeModel;
                });
                foreach(TreeModel t in trees) {
                    if(t.Level < i) {
                        _inputBus.OnGrowTreeFromTreasure.Publish(t, null);
                    }
                }
            }
        }
        // The slider value is rounded, so the target level stays a whole number from 1 to 15.
        _targetTreeLevel = Mathf.RoundToInt(GUILayout.HorizontalSlider(_targetTreeLevel, 1, 15));
        if(DialogManager.Current.Name == "ConstellationPanel" && GUILayout.Button("Force Outfit Unlock")) {
            ConstellationManager.Instance.UnlockCurrentOutfit();
        }
        if(GUILayout.Button("Give me all the goop")) {
            _eventBus.OnAddGooToBucket.Publish(999);
        }
        if(GUILayout.Button("Spawn vegetation (spend goop)")) {
            for(int x = 0; x < _worldModel.MoodGardens.Count; ++x) {
                MoodGardenModel garden = _worldModel.MoodGardens[x];
                for(int y = 0; y < garden.Tiles.Count; ++y) {
                    // Uses PublishIfValid, so tiles that cannot take goo are skipped.
                    _inputBus.OnUseGoo.PublishIfValid(garden.Tiles[y]);
                }
            }
        }
        if(GUILayout.Button("Rush fruit")) {
            for(int x = 0; x < _worldModel.MoodGardens.Count; ++x) {
                MoodGardenModel garden = _worldModel.MoodGardens[x];
                for(int y = 0; y < garden.Tiles.Count; ++y) {
                    if(garden.Tiles[y].Child is PlantModel) {
                        FruitController.Instance.SpawnFruitOnPlant((PlantModel)garden.Tiles[y].Child);
                    }
                }
            }
        }
        if(_worldModel.BigBads.Count > 0) {
            if(GUILayout.Button("Kill Big Bad")) {
                // Iterates over a snapshot so each big bad can be removed from the live list
                // inside the loop; the last one also gets the last-defeated event.
                foreach (BigBadModel bb in GameContext.Instance.WorldModel.BigBads.ToArray()) {
                    bb.HitPoints = 0;
                    GameContext.Instance.WorldModel.BigBads.Remove(bb);
                    GameContext.Instance.EventBus.OnBigBadDefeated.Publish(bb);
                    if(GameContext.Instance.WorldModel.BigBads.Count == 0) {
                        GameContext.Instance.EventBus.OnLastBigBadDefeated.Publish(bb);
                    }
                }
            }
        } else if(HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.Game && !BigBadController.Instance.ShouldShowBigBad) {
            TimeSpan timeLeft = BigBadController.Instance.GetTimeRemaining();
            string str = string.Format("{0}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            if (GUILayout.Button("Spawn Big Bad " + str)) {
                BigBadController.Instance.EnableBigBad();
            }
        }
        if (!GameContext.Instance.WorldModel.HasLittleDreamer) {
            if (GUILayout.Button("Little Dreamer Show")) {
                // Sets the last appearance back by the full wait, given in minutes, so the wait
                // counts as already over.
                GameContext.Instance.WorldModel.LastLittleDreamerAppearance = DateTime.Now.ToUniversalTime()
                    - TimeSpan.FromMinutes(GameContext.Instance.WorldModel.LittleDreamerWait);
            }
        }
        else if (GUILayout.Button("Little Dreamer Hide")) {
            GameContext.Instance.WorldModel.ResetLittleDreamerTimer();
        }
        if(GUILayout.Button("Tree Select HUD")) {
            MoodGardenModel garden;
            if(_worldModel.TryGetMoodGarden(_worldModel.SelectedMood.Value, out garden)) {
                // Clears the current selection before the tree-select HUD is shown, then selects
                // the tree of the garden for the selected mood.
                SelectableController.Instance.Deselect();
                _eventBus.OnShowTreeSelect.PublishIfValid(true);
                SelectableController.Instance.SelectObject(garden.GetTree());
            }
        }
        if(CameraManager.Instance.LockedOnObject is UltimateTile) {
            UltimateTile eu = CameraManager.Instance.LockedOnObject as UltimateTile;
            if(!eu.UltimateModel.IsUnlocked) {
                if(GUILayout.Button("Unlock Epic")) {
                    eu.EpicUnlock();
                    eu.UpdateView();
                }
                if(GUILayout.Button("Setup Epic Unlock")) {
                    int required = eu.UltimateInfo.RequiredTokens;
                    // Leaves the ultimate one token short of its requirement, and names it as the
                    // chicken plant's override.
                    eu.UltimateModel.TokensCollected = required - 1;
                    eu.UltimateModel.TokensRemaining = 1;
                    eu.UpdateView();
                    GameContext.Instance.WorldModel.ChickenPlant.OverrideUltimate = eu.UltimateInfo.gameObject.name;
                }
            }
        }
        if(GUILayout.Button("Get Treasure then unlock outfit")) {
            GameContext.Instance.LastScan = null;
            GameContext.Instance.LastTreasure = null;
            Mood selectedMood = _worldModel.SelectedMood.Value;
            List<string> unlockables = GameContext.Instance.ViewAssets.MoodTreasures[selectedMood];
            // Gives priority to treasures not yet collected for the selected mood. If every one is
            // collected, it falls back to the full list, so the pick below always has a candidate.
            unlockables = GameContext.Instance.WorldModel.TreasureInventory.RemoveCollectedTreasures(unlockables);
            if(unlockables.Count == 0) {
                UnityEngine.Debug.Log("Ran out of treasure for " + selectedMood.ToString() + " to collect - repeating");
                unlockables = GameContext.Instance.ViewAssets.MoodTreasures[selectedMood];
            }
            string selectedUnlockable = unlockables[UnityEngine.Random.Range(0, unlockables.Count)];
            GameContext.Instance.LastTreasure = new TreasureModel() 
                { 
                    Id = selectedUnlockable, 
                    Mood = GameContext.Instance.ViewAssets.TreasureMoods[selectedUnlockable] 
                };

            CollectionConstellation constellation = _viewAssets.ConstellationFromScanCode(selectedUnlockable);
            // Marks every other item of the picked treasure's constellation as collected, so this
            // treasure is the only one left in that set.
            for(int i = 0; i < constellation.collection.Length; i++) {
                if (constellation.collection[i].GetZapparCode() != selectedUnlockable) {
                    _worldModel.TreasureInventory.CollectedTreasureIds.Add(constellation.collection[i].GetZapparCode());
                }
            }
            GameContext.Instance.ScanType = GameContext.ScanReward.NONE;
            GameContext.Instance.WorldModel.TreasureInventory.UnplantedTreasures.Add(GameContext.Instance.LastTreasure);
            DialogManager.ReplaceDialog("TreasureRecieved", GameContext.Instance.LastTreasure.Id);

            SaveController.SaveWorldBackup();
        }
        if(GUILayout.Button("Add Gem")) {
            _eventBus.OnGemCollected.Publish();
        }
        if(GUILayout.Button("Add Mood EXP")) {
            _viewBus.OnGainExperience.Publish(null, 30);
        }
        if(GUILayout.Button("Reset Triggers")) {
            ResetController.ResetTriggers();
        }
        if(GUILayout.Button(MusicManager.Instance.Mute ? "Unmute Music" : "Mute Music")) {
            MusicManager.Instance.Mute = !MusicManager.Instance.Mute;
        }

        if(GUILayout.Button(CreepView.ForceSuperCharge ? "Remove Mood Supercharge" : "Add Mood Supercharge")) {
            CreepView.ForceSuperCharge = !CreepView.ForceSuperCharge;
        }

        if(GUILayout.Button("Pass 5 Minutes")) {
            // Each time skip moves the general clock and the little dreamer timer forward by the
            // same amount, so the two stay in step.
            TimeKeeper.PassTime(TimeSpan.FromMinutes(5));
            GameContext.Instance.WorldModel.PassLittleDreamerTime(TimeSpan.FromMinutes(5));
        }
        if(GUILayout.Button("Pass 1 Hour")) {
            TimeKeeper.PassTime(TimeSpan.FromHours(1));
            GameContext.Instance.WorldModel.PassLittleDreamerTime(TimeSpan.FromHours(1));
        }
        if(GUILayout.Button("Pass 4 Hours")) {
            TimeKeeper.PassTime(TimeSpan.FromHours(4));
            GameContext.Instance.WorldModel.PassLittleDreamerTime(TimeSpan.FromHours(4));
        }
        // The happiness buttons appear only when the selection is a RalratecActor, and each adds
        // or removes 50.
        if(SelectableController.Instance.Is<RalratecActor>()) {
            if(GUILayout.Button("Add Happyness")) {
                SelectableController.Instance.GetSelected<RalratecActor>().GiveHappyness(50);
            }
            if(GUILayout.Button("Remove Happyness")) {
                SelectableController.Instance.GetSelected<RalratecActor>().GiveHappyness(-50);
            }
        }
    }

    /// <summary>
    /// Builds a treasure with a random id from the given mood's list.
    /// </summary>
    private TreasureModel GetRandomTreasure(Mood mood) {
        List<string> moodTreasures = _viewAssets.MoodTreasures[mood];
        string treasure = moodTreasures[UnityEngine.Random.Range(0, moodTreasures.Count)];
        return new TreasureModel() {Id = treasure, Mood = mood};
    }

    /// <summary>
    /// Calls itself with no stopping condition, so the call never returns.
    /// </summary>
    private void Crash (int i) {
        Crash(i++);
    }
}
