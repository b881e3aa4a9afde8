using UnityEngine;

/// <summary>
/// A HUD element that exists in the left SelectedItemBar containing an epic tokens remaining UI
/// </summary>
public class UltimatePlotBubbleHud : HudElement
{
    private bool isShowing = false;
    public UltimateUIController UIController;

    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        // A repeated call with the same state does nothing, so Setup never stacks a second set of
        // content.
        if(isShowing == showing)
        {
            return showing;
        }

        isShowing = showing;
        if (isShowing)
        {
            Open();
        }
        else
        {
            Close();
        }

        return showing;
    }

    private void Open()
    {
        // Content is built only for a locked ultimate. An unlocked one gets no Show call, and any
        // other selection hides the content.
        if(SelectableController.Instance.Is<UltimateTile>())
        {
            // Selected ultimate has not been unlocked
            if(!SelectableController.Instance.GetSelected<UltimateTile>().UltimateModel.IsUnlocked)
            {
                UIController.Setup();
                UIController.Show(true);
            }
        }
        else
        {
            UIController.Show(false);
        }
    }

    private void Close()
    {
        UIController.Show(false);
        // Content is destroyed on close and rebuilt by Setup on the next open.
        UIController.RemoveContent();
    }
}
