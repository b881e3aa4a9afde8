/*
 * Grants rewards and manages loot boxes. Mood selection and big-bad defeats roll a named loot
 * table into a new loot box of fruit and goo; a box that rolls nothing is discarded. Opening a box
 * removes it from the unopened list and hands out its goo, fruit and treasures through events.
 * Zapcode scans are checked against already-scanned codes, looked up as a Scannable, and
 * dispatched by concrete type. The chosen handler records the result in the inventories and in
 * GameContext's LastScan, LastTreasure and ScanType.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Selrivia.Events;

public class RewardController : PureController
{
    /// <summary>
    /// Assigned at the end of the constructor, so it points at the most recently constructed
    /// controller.
    /// </summary>
    public static RewardController Instance
    {
        get;
        private set;
    }

    public RewardController(GameContext context) : base(context)
    {
        _eventBus.OnBigBadDefeated.Subscribe(RewardKillingBigBad);
        _eventBus.OnDebugSpawnLootBox.Subscribe(DebugSpawnLootBox);
        HZViewEventBus.Instance.OnZapcodeDetectedSteady.Subscribe(RewardScanning);
        // Opening is gated by CanOpenLootBox, which accepts only boxes still in UnopenedLootBoxes.
        _inputBus.OnOpenLootBox.ValidationFunction = CanOpenLootBox;
        _inputBus.OnOpenLootBox.Subscribe(OpenLootBox);

        RewardController.Instance = this;
    }

    public void RewardSelectingMood(Mood mood)
    {
        // The loot tables must contain an entry with Id MoodTune, because List.Find returns null
        // when nothing matches.
        LootTable tuneLootTable = _constants.LootTables.LootTables.Find(lt => lt.Id == "MoodTune");
        AddRewardFromLootTable(tuneLootTable, mood);
    }

    void RewardKillingBigBad(BigBadModel bigBad)
    {
        LootTable bigBadLootTable = _constants.LootTables.LootTables.Find(lt => lt.Id == "DefeatBigBad");
        // Fruit drops take the mood of the garden the defeated big bad was targeting.
        AddRewardFromLootTable(bigBadLootTable, bigBad.TargetMoodGarden.Mood);
    }

    void DebugSpawnLootBox()
    {
        LootTable bigBadLootTable = _constants.LootTables.LootTables.Find(lt => lt.Id == "DefeatBigBad");
        // Debug helper that rolls the DefeatBigBad table with a fixed MellonOut mood.
        AddRewardFromLootTable(bigBadLootTable, Mood.MellonOut);
    }

    void RewardScanning(ulong zapcode)
    {
        // Both results are cleared first, so any scan that ends in an error leaves no stale result
        // from an earlier scan.
        GameContext.Instance.LastScan = null;
        GameContext.Instance.LastTreasure = null;
        string code = zapcode.ToString();
        // A code already in either inventory is rejected before lookup, which stops the same
        // treasure or collectible from being rewarded twice.
        if (_worldModel.TreasureInventory.ScannedTreasureIds.Contains(code) || _worldModel.CollectedInventory.ScannedCollected.Contains(code))
        {
            GameContext.Instance.ScanType = GameContext.ScanReward.ERROR;
            GameContext.Instance.ViewBus.OnZapcodeCameraAlreadyScanned.Publish();
            return;
        }
        Scannable scannable = _viewAssets.ScannableFromCode(code);
        if (scannable == null)
        {
            GameContext.Instance.ScanType = GameContext.ScanReward.ERROR;
            HZViewEventBus.Instance.OnZapcodeError.PublishIfValid("Scanning Error");
            return;
        }

        // Tagging happens before the type handler runs, so scans that a handler later rejects for
        // missing data are still tagged.
        LocalyticsManager.TagScan(scannable);
        // The specific subclasses are tested first. Any other Scannable falls through to the
        // ScannableModel handler.
        if (scannable is ScannablePlush)
        {
            HandleScanPlush((ScannablePlush)scannable);
        }
        else if (scannable is ScannableTreasure)
        {
            HandleScanTreasure((ScannableTreasure)scannable);
        }
        else if (scannable is ScannableLittleDreamer)
        {
            HandleScanLD((ScannableLittleDreamer)scannable);
        }
        else
        {
            HandleScanCollectible((ScannableModel)scannable);
        }
        // A backup is saved after every dispatched scan, including scans a handler ended with
        // ERROR.
        SaveController.SaveWorldBackup();
    }

    private void HandleScanTreasure(ScannableTreasure scannable)
    {
        // LastTreasure is set before the image check, so on an error it stays filled in while
        // ScanType reads ERROR.
        GameContext.Instance.LastTreasure = new TreasureModel {
            Id = scannable.GetZapparCode(),
            Mood = scannable.mood
        };

        if (scannable.image == null)
        {
            GameContext.Instance.ScanType = GameContext.ScanReward.ERROR;
            HZViewEventBus.Instance.OnZapcodeError.PublishIfValid("Scanning Error");
            return;
        }

        // Recording the code makes the duplicate check at the top of RewardScanning reject this
        // code from now on.
        _worldModel.TreasureInventory.ScannedTreasureIds.Add(scannable.GetZapparCode());
        _worldModel.TreasureInventory.UnplantedTreasures.Add(GameContext.Instance.LastTreasure);

        GameContext.Instance.LastScan = scannable;
        GameContext.Instance.ScanType = GameContext.ScanReward.TREASURE;
    }

    private void HandleScanPlush(ScannablePlush scannable)
    {
        // LastScan and ScanType are set before validation. ScanType is overwritten with ERROR if
        // the model is missing.
        GameContext.Instance.LastScan = scannable;
        GameContext.Instance.ScanType = GameContext.ScanReward.PLUSH;

        if (scannable.model == null) { 
            GameContext.Instance.ScanType = GameContext.ScanReward.ERROR;
            HZViewEventBus.Instance.OnZapcodeError.PublishIfValid("Scanning Error");
            return;
        }

        if (scannable.isRalratec)
        {
            HZPureEventBus.Instance.OnOutfitUnlocked.PublishIfValid(scannable.model.name);
        }

        _worldModel.CollectedInventory.ScannedCollected.Add(scannable.GetZapparCode());
        _worldModel.CollectedInventory.Collected.Add(scannable.model.name);
    }

    private void HandleScanLD(ScannableLittleDreamer scannable)
    {
        GameContext.Instance.LastScan = scannable;
        GameContext.Instance.ScanType = GameContext.ScanReward.LITTLEDREAMER;

        if (scannable.outfit == null)
        {
            GameContext.Instance.ScanType = GameContext.ScanReward.ERROR;
            HZViewEventBus.Instance.OnZapcodeError.PublishIfValid("Scanning Error");
            return;
        }

        // Little dreamers record the outfit id as the collected item, whereas plush and
        // collectible scans record the model name.
        _worldModel.CollectedInventory.Collected.Add(scannable.outfit.id);
        _worldModel.CollectedInventory.ScannedCollected.Add(scannable.GetZapparCode());

        HZPureEventBus.Instance.OnLittleDreamerSetOutfit.PublishIfValid(scannable.outfit.id);
    }

    private void HandleScanCollectible(ScannableModel scannable)
    {
        GameContext.Instance.LastScan = scannable;
        GameContext.Instance.ScanType = GameContext.ScanReward.COLLECTIBLE;

        if(scannable.model == null)
        {
            GameContext.Instance.ScanType = GameContext.ScanReward.ERROR;
            HZViewEventBus.Instance.OnZapcodeError.PublishIfValid("Scanning Error");
            return;
        }

        _worldModel.CollectedInventory.ScannedCollected.Add(scannable.GetZapparCode());
        _worldModel.CollectedInventory.Collected.Add(scannable.model.name);

        HZPureEventBus.Instance.OnOutfitUnlocked.PublishIfValid(scannable.model.name);
    }

    /// <summary>
    /// Each table entry is rolled on its own: an entry passes when Random.value is below its
    /// Chance, so a Chance of 0.25 passes about a quarter of the time. The amount includes
    /// MaxAmount because of the +1. For example, a Fruit entry with a range of 1 to 3 adds one to
    /// three fruits of the given mood. Treasure entries can pass but add nothing to the box.
    /// </summary>
    void AddRewardFromLootTable(LootTable lootTable, Mood mood)
    {
        LootBoxModel newLootBox = new LootBoxModel();
        newLootBox.LootBoxType = lootTable.LootBoxType;
        foreach(LootTableEntry entry in lootTable.Content)
        {
            if(UnityEngine.Random.value < entry.Chance)
            {
                int amount = UnityEngine.Random.Range(entry.MinAmount, entry.MaxAmount + 1);
                switch(entry.ItemType)
                {
                    case LootTableItemType.Fruit:
                        for (int i = 0; i < amount; i++)
                            newLootBox.Fruits.Add(mood);
                        break;
                    case LootTableItemType.Goo:
                        newLootBox.Goo += amount;
                        break;
                    case LootTableItemType.Treasure:
                        break;
                    default:
                        Debug.LogError("Unknown item type in loottable " + lootTable.Id);
                        break;
                }
            }
        }

        // A box with no goo, fruit or treasure is dropped without being stored or announced.
        bool hasContent = newLootBox.Goo > 0 || newLootBox.Fruits.Count > 0 || newLootBox.Treasures.Count > 0;
        if (hasContent)
        {
            _worldModel.UnopenedLootBoxes.Add(newLootBox);
            _eventBus.OnLootBoxReceived.Publish(newLootBox);
        }
    }

    bool CanOpenLootBox(LootBoxModel lootBoxContent)
    {
        return _worldModel.UnopenedLootBoxes.Contains(lootBoxContent);
    }

    void OpenLootBox(LootBoxModel lootBox)
    {
        // The box leaves the unopened list before its contents are granted.
        _worldModel.UnopenedLootBoxes.Remove(lootBox);
        _eventBus.OnLootBoxOpened.Publish(lootBox);
        // Goo
        if (lootBox.Goo > 0)
            _eventBus.OnAddGooToBucket.Publish(lootBox.Goo);
        // Fruit 
        foreach (var fruitMood in lootBox.Fruits)
        {
            FruitModel fruit = new FruitModel(fruitMood, null);
            _worldModel.FruitInventory.Inventory.Add(fruit);
            _eventBus.OnFruitObtained.Publish(fruit);
        }
        foreach (var id in lootBox.Treasures)
        {
            // Each treasure id must have an entry in _viewAssets.TreasureMoods, which supplies the
            // treasure's mood.
            TreasureModel treasure = new TreasureModel { Id = id, Mood = _viewAssets.TreasureMoods[id] };
            _worldModel.TreasureInventory.UnplantedTreasures.Add(treasure);
            _eventBus.OnTreasureObtained.Publish(treasure);
        }
    }
}
