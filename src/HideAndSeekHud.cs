/*
 * Runs the hide-and-seek HUD. When the HUD mode turns it on, it takes the selected RalratecActor,
 * resets each sub-panel and starts a two-second countdown in Update, after which the prompt opens
 * once with a sound. Clicking the prompt swaps it for the hunt panel and mood UI and zooms the
 * camera out.
 */
using Fabric;
using UnityEngine;

public class HideAndSeekHud : HudElement
{
    public FindRalratecPrompt Prompt;
    public RalratecHuntPanel HuntPanel;
    public RalratecHuntMoodUI MoodUI;

    private RalratecActor mRalratec;

    bool mShowing;


    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        
        // The mode argument is ignored: only a change in visibility opens or closes, so repeat
        // calls with the same flag do nothing.
        if(mShowing == showing)
            return showing;

        if (showing)
        {
            // Open reads this actor's Mood, so it must be set first.
            mRalratec = SelectableController.Instance.GetSelected<RalratecActor>();
            Open();
        }
        else
            Close();

        mShowing = showing;
        return showing;
    }

    private void Open()
    {
        promptDelay = 2f;
		Prompt.Close();
        hasPrompted = false;
        Prompt.Init(mRalratec.Mood);

        HuntPanel.Close();
        MoodUI.Close();

        HuntPanel.Init(mRalratec.Mood);
    }

    private void Close()
    {
        Prompt.Close();
        HuntPanel.Close();
        MoodUI.Close();
    }

    float promptDelay = 2f;
    bool hasPrompted;

    public void Update()
    {
        if(mShowing)
        {
            if(promptDelay < 0  && !hasPrompted)
            {
                Prompt.Open();
                SFXManager.Instance.Play("TreasureHuntPrompt", "TreasureHunt");
                hasPrompted = true;
            }
            else
            {
                promptDelay -= Time.deltaTime;
            }
        }
    }

    public void OnPromptButtonClick()
    {
        SFXManager.Instance.Play("TreasureHuntConfirm", "TreasureHunt");
        Prompt.Close();

        HuntPanel.Open();     
        MoodUI.Open();

        CameraManager.Instance.ZoomOut(null);
    }

}
