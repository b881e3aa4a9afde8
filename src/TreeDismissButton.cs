/*
 * Decides whether the tree dismiss button shows for the object the camera is locked on, and turns
 * a device back press into a click on its DeselectOnClick.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(HideableElement))]
public class TreeDismissButton : HudElement
{
    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        // When the button is asked to show, a tree shows it only if no unplanted treasures of its
        // mood remain. An ultimate always shows it, a chicken plant never does, and anything else
        // keeps the requested state.
        if (showing)
        {
            if (CameraManager.Instance.LockedOnObject is TreeTile)
            {
                Mood mood = (CameraManager.Instance.LockedOnObject as TreeTile).Mood;
                TreasureInventoryModel treasures = GameContext.Instance.WorldModel.TreasureInventory;
                return treasures.CountUnplantedTreasures(mood) == 0;
            }
            else if (CameraManager.Instance.LockedOnObject is UltimateTile)
            {
                return true;
            }
            else if (CameraManager.Instance.LockedOnObject is ChickenPlantTile)
            {
                return false;
            }
        }
        return showing;
    }

    public void Update()
    {
        if (DeviceBackButton.Pressed)
        {
            // Simulates a tap on the deselect handler, passing null as the pointer data.
            GetComponent<DeselectOnClick>().OnPointerClick(null);
        }
    }


}
