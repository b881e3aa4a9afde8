/*
 * Records the mood of the latest obtained treasure. On click it goes back a dialog, selects that
 * mood garden's tree, jumps the camera to the end of the transition and starts the Little Dreamer
 * drop routine.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HandOutTreasure : ViewBehaviour, IPointerClickHandler
{
    Mood _treasureMood;

    protected override void Init()
    {
        _eventBus.OnTreasureObtained.Subscribe(ShowTreasure);
    }

    private void ShowTreasure(TreasureModel t)
    {
        _treasureMood = t.Mood;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DialogManager.GoBack();

        // MixyMarvellous has no garden lookup. Before any treasure arrives, the field holds the
        // enum's default value.
        if (_treasureMood != Mood.MixyMarvellous)
        {
            MoodGardenModel gardenModel;
            if (_worldModel.TryGetMoodGarden(_treasureMood, out gardenModel))
            {
                TreeTile tree = gardenModel.GetTree();

                SelectableController.Instance.SelectObject(tree);
                CameraManager.Instance.TeleportToEndOfTransition();
            }
        }

        DeliveryLittleDreamer.Instance.BeginDropRoutine();
    }
}
