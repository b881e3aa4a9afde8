/*
 * Title screen that animates a logo, flare effects and a row of buttons in, switches to theme
 * music after a countdown, asks before quitting on the device back button, and animates everything
 * out on hide. Which buttons appear depends on onboarding. Before onboarding only the play button
 * shows; afterwards all buttons and the settings button show, except the videos button when videos
 * are switched off. Show hides everything, DelayedShow resets the per-visit flags and plays the
 * entry animations, and Hide picks the music for the next screen, using playClicked to tell
 * whether play led there.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashDialog : HanazukiDialog
{
    public GameObject Logo;

    public GameObject FlareContainer;

    public GameObject FXLightspeed;

    public GameObject FXParticles;

    public GameObject[] Buttons;

    public GameObject SettingsButton;

    public GameObject PlayButton;

    public GameObject VideosButton;

    public GameObject CloseGamePrompt;

    bool isHiding = false;
    bool hasSwitchedToThemeMusic = false;
    bool closeGameOpen = false;
    /// <summary>
    /// Seconds counted down in Update before the theme music starts. It is set only here, so it
    /// runs down once per instance, not once per showing.
    /// </summary>
    float themeMusicDelay = 5f;

    public override void Show(object message)
    {
        Logo.SetActive(false);
        FlareContainer.SetActive(false);
        SettingsButton.SetActive(false);
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].SetActive(false);
        }
        
        base.Show(message);
    }

    private bool playClicked = false;

    protected override void DelayedShow()
    {
        SFXManager.Instance.Play("SplashLogo", "UI", 0.2f);

        isHiding = false;
        playClicked = false;

        hasSwitchedToThemeMusic = false;
        GameContext.Instance.EventBus.OnSplashStarted.Publish();


        FlareContainer.FadeIn(0.01f, EaseMode.In, EaseType.Quadratic, 0);

        FlareContainer.transform.localScale = new Vector3(1, 1, 1);

        Logo.transform.localPosition = new Vector3(0, 90, 0);
        Logo.SetActive(true);
        FlareContainer.SetActive(true);
        FXLightspeed.SetActive(true);
        FXParticles.SetActive(true);

        FlareContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Before onboarding only PlayButton passes this check; afterwards every button passes,
            // except VideosButton when VideosEnabled is set to false. An unset value still shows
            // it.
            if (Buttons[i] == PlayButton || GameContext.Instance.WorldModel.HasBeenOnboarded)
            {
                if (GameContext.Instance.WorldModel.VideosEnabled.HasValue && Buttons[i] == VideosButton)
                {
                    if (GameContext.Instance.WorldModel.VideosEnabled.Value == false)
                    {
                        continue;
                    }
                }

                Buttons[i].SetActive(true);
                // Y is reset to 0 because Hide slides the buttons down to -800 and leaves them
                // there.
                Buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(Buttons[i].GetComponent<RectTransform>().anchoredPosition.x, 0);

                // Staggered pop-in: button i starts after 0.95 + 0.1 × i seconds (0.95, 1.05 and
                // 1.15 for the first three) and scales from 0.3 to full size over 0.5 seconds.
                Buttons[i].AnimateScaleTo(new Vector3(1, 1, 1), 0.5f, EaseMode.Out, EaseType.OverAndBack, new Vector3(0.3f, 0.3f, 1), 0.95f + (i * 0.1f));
                Buttons[i].AnimateAlphaTo(1, 0.01f, EaseMode.Out, EaseType.Quartic, 0f, 0.95f + (i * 0.1f));
            }
        }

        if (GameContext.Instance.WorldModel.HasBeenOnboarded)
        {
            SettingsButton.SetActive(true);
            SettingsButton.AnimateUIPositionTo(new Vector2(0, 0), 0.5f, EaseMode.Out, EaseType.Exponential, new Vector2(0f, 300f), 0.5f);
        }
    }

    public void Update()
    {
        // When the countdown ends, the Neutral theme starts once unless hiding has begun; in that
        // case Hide starts it itself.
        if (themeMusicDelay > 0)
        {
            themeMusicDelay -= Time.deltaTime;
        }
        else if (!hasSwitchedToThemeMusic && !isHiding)
        {
            MusicManager.Instance.Play("Neutral");
            hasSwitchedToThemeMusic = true;
        }

        if(DeviceBackButton.Pressed)
        {
            // The first press opens the quit prompt; a second press closes it the same way cancel
            // does.
            if(!closeGameOpen)
            {
                CloseGamePrompt.SetActive(true);
                closeGameOpen = true;
            }
            else
            {
                OnCloseGameCancel();
            }
        }
    }

    public void OnCloseGameCancel()
    {
        CloseGamePrompt.SetActive(false);
        closeGameOpen = false;
    }

    public void OnCloseGameConfirm()
    {
        CloseGamePrompt.SetActive(false);
        Application.Quit();
        closeGameOpen = false;
    }

    public void OnPlayClick()
    {
        // Hide reads this flag to decide whether to play mood music for the game.
        playClicked = true;
        NavigateTo("Game");
        if (GameContext.Instance.WorldModel.SelectedMood.HasValue)
        {
            GameContext.Instance.EventBus.OnMoodSelected.Publish(GameContext.Instance.WorldModel.SelectedMood.Value);
        }
    }

    public override void Hide()
    {
        isHiding = true;
        if (!hasSwitchedToThemeMusic)
        {
            // Start theme music if we didn't already
            MusicManager.Instance.Play("Neutral");
        }

        // Mood music plays only when play led here and a mood is selected. Any big bad takes
        // priority over the selected mood's track.
        if (GameContext.Instance.WorldModel.SelectedMood.HasValue && playClicked)
        {
            if (GameContext.Instance.WorldModel.BigBads.Count > 0)
            {
                MusicManager.Instance.Play(Mood.BigBad.ToString());
            }
            else
            {
                // SelectedMood is nullable; ToString gives the mood's name because HasValue was
                // checked above.
                MusicManager.Instance.Play(GameContext.Instance.WorldModel.SelectedMood.ToString());
            }
        }

        SettingsButton.SetActive(false);
        // The logo and flare fly up to y 1500 over 0.75 seconds from wherever they are now, while
        // the flare also fades out and grows to twice its size.
        Logo.AnimatePositionTo(new Vector3(0, 1500, 0), 0.75f, EaseMode.In, EaseType.OverAndBack, new Vector3(0, Logo.transform.localPosition.y, 0), 0, false);
        FlareContainer.AnimateUIPositionTo(new Vector2(0, 1500), 0.75f, EaseMode.In, EaseType.OverAndBack, new Vector2(0, FlareContainer.GetComponent<RectTransform>().anchoredPosition.y), 0);
        FlareContainer.AnimateAlphaTo(0, 0.75f, EaseMode.Out, EaseType.Cubic, 1f, 0);
        FlareContainer.AnimateScaleTo(new Vector3(2, 2, 2), 0.75f, EaseMode.Out, EaseType.Cubic, FlareContainer.transform.localScale, 0);

        FXLightspeed.SetActive(false);
        FXParticles.SetActive(false);

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Uses the same filter as DelayedShow, so only buttons that were shown animate out,
            // each 0.1 seconds after the one before, sliding down to y -800.
            if (Buttons[i] == PlayButton || GameContext.Instance.WorldModel.HasBeenOnboarded)
            {
                if (GameContext.Instance.WorldModel.VideosEnabled.HasValue && Buttons[i] == VideosButton)
                {
                    if (GameContext.Instance.WorldModel.VideosEnabled.Value == false)
                    {
                        continue;
                    }
                }

                Buttons[i].SetActive(true);
                
                Buttons[i].AnimateUIPositionTo(new Vector3(Buttons[i].GetComponent<RectTransform>().anchoredPosition.x, -800f, 0), 0.5f, EaseMode.In, EaseType.Quartic, new Vector2(Buttons[i].GetComponent<RectTransform>().anchoredPosition.x, 0), i * 0.1f);
            }
        }

        base.Hide();
    }
}
