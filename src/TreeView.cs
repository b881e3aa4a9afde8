/*
 * Drives tree visuals from bus events: growth or treasure-eating animations, a tap reaction to
 * radiated energy, and a sick state. That sick state follows both the big bad's arrival and
 * departure and the mood garden's hitpoint percentage.
 */
using UnityEngine;

/// <summary>
/// Visualizes the TreeModel by creating the TreeTile and 
/// showing the current growth stage
/// </summary>
public class TreeView : ViewBehaviour
{
    protected override void Init()
    {
        _viewBus.OnGrewTreeFromTreasure.Subscribe(
            (tree, treasure) =>
            {
                // A null treasure shows plain growth. A treasure plays the eating animation only
                // when its Id is a constellation scan code and the world has been onboarded;
                // otherwise plain growth shows.
                if (treasure == null)
                {
                    tree.ShowGrowth();
                }
                else if (_viewAssets.ConstellationContainsScanCode(treasure.Id)
                         && _worldModel.HasBeenOnboarded)
                {
                    tree.ShowEatTreasure(treasure.Id);
                }
                else
                {
                    tree.ShowGrowth();
                }
            });

        _viewBus.OnTreeRadiatedEnergy.Subscribe(t => t.OnTapped());
        
        _viewBus.OnBigBadSpawnedOnTree.Subscribe((t) =>
        {
            t.SetSick(true);
            t.BeingAttacked = true;
            SelectableController.Instance.Deselect();
        });
        
        _viewBus.OnBigBadDespawnedOnTree.Subscribe((t) =>
        {
            t.SetSick(false);
            t.BeingAttacked = false;
        });

        _eventBus.OnFoliageChange.Subscribe(UpdateTreeSickState);
    }

    void UpdateTreeSickState(Mood mood)
    {
        MoodGardenModel moodGardenModel = GameContext.Instance.WorldModel.GetMoodGarden(mood);
        // Hitpoints strictly above TreeSickThreshold make the tree healthy, so a value equal to
        // the threshold counts as sick. When the garden has no tree, nothing is set or published.
        if (moodGardenModel.GetHitpointPercent() > GameContext.Instance.Constants.TreeSickThreshold)
        {
            var tree = moodGardenModel.GetTree();
            if (tree != null)
            {
                tree.SetSick(false);
                _viewBus.OnFoliageSickChange.Publish(tree.Mood, false);
            }
        }
        else
        {
            var tree = moodGardenModel.GetTree();
            if (tree != null)
            {
                tree.SetSick(true);
                _viewBus.OnFoliageSickChange.Publish(tree.Mood, true);
            }
        }
    }

}
