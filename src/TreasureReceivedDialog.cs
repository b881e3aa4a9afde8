/*
 * Full-screen notice of a received treasure, tinted by the treasure's mood, which dismisses itself
 * on tap or after a timeout. Show works out the mood from a scanned item or from the last treasure
 * and falls back to the selected mood. OnTreasureClicked then leaves the dialog and, depending on
 * the scan type, focuses the mood garden's tree, focuses the ralratec actor, or does nothing more.
 * Hide publishes the selected mood and starts its music, or the big bad music when any big bads
 * exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureReceivedDialog : HanazukiDialog
{
    public RawImage BackgroundImage;
    /// <summary>
    /// Seconds the dialog may stay up before Update dismisses it; _time counts up from 0, which
    /// each Show resets.
    /// </summary>
    public float _timeout;
    private float _time;
    private Mood treasureMood;
    private bool _showing;

    private void Update()
    {
        if (_showing)
        {
            _time += Time.deltaTime;

            // Only counted while _showing is true; OnTreasureClicked clears it, so the timeout
            // fires at most once per showing.
            if (_time > _timeout)                
            {
                OnTreasureClicked();
            }
        }
    }

    public override void Show(object message)
    {
        // A Scannable message uses its own mood for treasures and plushes, and Other for any other
        // scannable. A string message uses the last treasure's mood. Any other message keeps the
        // mood left from the previous showing.
        if (message is Scannable) /* Scan a Bracelet */
        {
            treasureMood = Mood.Other;
            if(message is ScannableTreasure) {
                ScannableTreasure tmp = (ScannableTreasure)message;
                treasureMood = tmp.mood;
            }
            else if (message is ScannablePlush) {
                ScannablePlush tmp = (ScannablePlush)message;
                treasureMood = tmp.mood;
            }
            SFXManager.Instance.Play("ScanTreasureReceived", "Scan", 0);
        }
        else if (message is string) /* Big Dreams, Testing Time*/
        {
            treasureMood = GameContext.Instance.LastTreasure.Mood;
            SFXManager.Instance.Play("LittleDreamerTreasureReceived", "LittleDreamer", 0.5f);
        }

        // Other is replaced by the selected mood, which must have a value at this point.
        if (treasureMood == Mood.Other)
        {
        	treasureMood = GameContext.Instance.WorldModel.SelectedMood.Value;
        }

        BackgroundImage.color = MoodColors.GetColor(treasureMood);
        base.Show(message);
        _showing = true;
        _time = 0;
    }

    public void OnTreasureClicked()
    {
        // Not yet onboarded leads to the onboarding treasure step; otherwise go back to Game if it
        // was the previous dialog, else replace this dialog with Game.
        if (!GameContext.Instance.WorldModel.HasBeenOnboarded)
        {
            DialogManager.ReplaceDialog("OnboardingTreasure", null);
        }
        else if (DialogManager.Previous.Name == "Game")
        {
            DialogManager.GoBack();
        }
        else
        {
            DialogManager.ReplaceDialog("Game", null);
        }

        // Moods at or past InvalidColorMoodPickerMoodBoundary are mapped to the selected mood
        // before any lookup uses them.
        if (treasureMood >= Mood.InvalidColorMoodPickerMoodBoundary)
        {
        	treasureMood = GameContext.Instance.WorldModel.SelectedMood.Value;
        }
        
        switch (GameContext.Instance.ScanType)
        {
            case GameContext.ScanReward.TREASURE:
                ReturnToTree();
                break;
            case GameContext.ScanReward.PLUSH:
                // For plush rewards, LastScan is cast to ScannablePlush, so it must hold one; only
                // a ralratec plush moves the camera.
                ScannablePlush plush = (ScannablePlush)GameContext.Instance.LastScan;
                if (plush.isRalratec)
                {
                    ReturnToRalratec();
                }
                else
                {
                    ReturnToWorld();
                }
                break;
            case GameContext.ScanReward.LITTLEDREAMER:
                ReturnToWorld();
                break;
            case GameContext.ScanReward.COLLECTIBLE:
                ReturnToWorld();
                break;
            case GameContext.ScanReward.NONE:
                ReturnToTree();
                break;
        }

        // Cleared after the navigation and camera work so that Update stops counting toward the
        // timeout.
        _showing = false;
    }

    private void ReturnToTree()
    {
    	if (treasureMood >= Mood.InvalidColorMoodPickerMoodBoundary)
        {
        	treasureMood = GameContext.Instance.WorldModel.SelectedMood.Value;
        }
        MoodGardenModel mood;
        // When the mood has no garden, selection and camera are skipped, but the tap sound and
        // drop routine still run.
        if (GameContext.Instance.WorldModel.TryGetMoodGarden(treasureMood, out mood))
        {
            TreeTile tree = mood.GetTree();

            SelectableController.Instance.SelectObject(tree);
            CameraManager.Instance.TeleportToEndOfTransition();
        }

        SFXManager.Instance.Play("LittleDreamerTreasureTap", "LittleDreamer", 0);
        DeliveryLittleDreamer.Instance.BeginDropRoutine();
    }

    private void ReturnToRalratec()
    {
        RalratecActor ralratecActor;
        Mood mood = ((ScannablePlush)GameContext.Instance.LastScan).mood;

        // A plush of mood Other uses the selected mood to find its actor.
        if (mood == Mood.Other) {
            mood = GameContext.Instance.WorldModel.SelectedMood.Value;
        }

        if(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(mood, out ralratecActor))
        {
            SelectableController.Instance.SelectObject(ralratecActor);
            float delay = CameraManager.Instance.LockOn(ralratecActor);
            HZPureEventBus.Instance.OnTargetRalratecMode.PublishIfValid(HeadsUpDisplay.Mode.RalratecDressing);
            // The HUD switch is delayed by the camera lock-on time minus the HUD transition time;
            // for example, a 1.5 second lock-on with a 0.5 second transition switches after 1
            // second.
            HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.RalratecDressing, delay - GameConstants.Instance.HUDTransitionTime, true);
            CameraManager.Instance.TeleportToEndOfTransition();
        }
    }

    private void ReturnToWorld()
    {
        // do nothing
    }

    public override void Hide()
    {
        // Without a selected mood, Hide publishes nothing and leaves the music unchanged.
        if (GameContext.Instance.WorldModel.SelectedMood.HasValue)
        {
            GameContext.Instance.EventBus.OnMoodSelected.Publish(GameContext.Instance.WorldModel.SelectedMood.Value);

            if (GameContext.Instance.WorldModel.BigBads.Count > 0)
            {
                MusicManager.Instance.Play(Mood.BigBad.ToString());
            }
            else
            {
                MusicManager.Instance.Play(GameContext.Instance.WorldModel.SelectedMood.ToString());
            }
        }

        // Do not call "base.Hide()" as it navigates back to the previous overlay in the stack.
        // Since we may use ReplaceDialog to replace this with another overlay at this point the
        // previous overlay we are looking for will be destroyed by now and therefore causing an error.
    }
}
