/*
 * Handles a click on the mood panel's backdrop. With a mood selected, it announces the dismissal,
 * restores the previous HUD mode, flies the camera back from the sky and switches to the Game
 * panel and World menu. With no mood selected, it goes to the Splash panel and Constellation menu.
 */
using Selrivia.Input;
using UnityEngine;
using UnityEngine.EventSystems;

public class DismissMoodPanelOnClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {


        if (GameContext.Instance.WorldModel.SelectedMood.HasValue)
        {
            HZViewEventBus.Instance.OnMoodPanelDismissed.Publish();

            HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Instance.PreviousMode, 1.5f);
            CameraManager.Instance.ReturnFromSky(2.0f);
            HZViewEventBus.Instance.OnChangePanel.PublishIfValid("Game", true);
            HZViewEventBus.Instance.OnSetContextualMenu.PublishIfValid(ContextualMenuType.World);
        }
        else
        {
            HZViewEventBus.Instance.OnChangePanel.PublishIfValid("Splash", true);
            HZViewEventBus.Instance.OnSetContextualMenu.PublishIfValid(ContextualMenuType.Constellation);
        }
    }
}
