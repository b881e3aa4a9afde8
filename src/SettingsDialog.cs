/*
 * Settings screen for the bracelet, sound, videos, notifications and the two legal pages. Show
 * hides the panels, stores enabled for any unset sound or video setting and sets the toggles.
 * DelayedShow then styles the bracelet button by connection state and animates the panels in. Each
 * frame, Update copies the notification setting onto its toggle and closes the dialog on the
 * device back button. The click handlers write the toggles back to the world model, mute audio,
 * and open the legal pages through the shared viewer.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : HanazukiDialog
{
    public GameObject BraceletPanel;

    public GameObject LeftPanel;

    public GameObject RightPanel;

    public GameObject BackButton;

    public SnappyButton BraceletButton;
    public Text BraceletButtonLabel;
    public Image BraceletButtonIcon;
    public Image BraceletButtonBacking;

    public GameObject BraceletConnectedIcon;

    public Color ActiveColor;

    public ToggleSnappyButton SFXButton;
    
    public ToggleSnappyButton VideosButton;

    public ToggleSnappyButton NotificationsButton;

    public PPUserAgreementViewer PPUserAgreementViewer;

    public GameObject[] Buttons;

    private bool braceletConnected = false;

    public override void Show(object message)
    {
        // The panels and back button stay hidden until DelayedShow turns them on and animates them
        // in.
        this.LeftPanel.SetActive(false);
        this.RightPanel.SetActive(false);
        this.BackButton.SetActive(false);

        bool sfxEnabled = true;
        // An unset setting reads as enabled and is also saved as true in the world model.
        if (GameContext.Instance.WorldModel.SFXEnabled.HasValue)
        {
            sfxEnabled = GameContext.Instance.WorldModel.SFXEnabled.Value;
        }
        else
        {
            GameContext.Instance.WorldModel.SFXEnabled = true;
        }

        bool videosEnabled = true;
        if (GameContext.Instance.WorldModel.VideosEnabled.HasValue)
        {
            videosEnabled = GameContext.Instance.WorldModel.VideosEnabled.Value;
        }
        else
        {
            GameContext.Instance.WorldModel.VideosEnabled = true;
        }

        SFXButton.Toggle(sfxEnabled);
        VideosButton.Toggle(videosEnabled);

        // Both labels are translated strings in upper case, one for each toggle state.
        NotificationsButton.InitToggleMessage(Translator.Instance.GetCopy("settings_notifications_enabled").ToUpper(),
                                              Translator.Instance.GetCopy("settings_notifications_disabled").ToUpper());

        base.Show(message);
    }

    protected override void DelayedShow()
    {
        
        // A connected bracelet turns the button into a disabled status display with swapped
        // colours; braceletConnected then makes OnBraceletClick ignore clicks.
        if(BraceletManager.Instance.CurrentState == BraceletManager.State.Connected)
        {
            BraceletButton.Disable(false);
            BraceletButtonLabel.text = Translator.Instance.GetCopy("settings_bracelet_connected").ToUpper();
            BraceletButtonLabel.color = ActiveColor;
            BraceletButtonIcon.color = ActiveColor;
            BraceletButtonBacking.color = Color.white;
            BraceletConnectedIcon.SetActive(true);
            braceletConnected = true;
        }
        else
        {
            BraceletButton.Enable();
            BraceletButtonLabel.text = Translator.Instance.GetCopy("settings_connect_bracelet").ToUpper();
            BraceletButtonLabel.color = Color.white;
            BraceletButtonIcon.color = Color.white;
            BraceletButtonBacking.color = ActiveColor;
            BraceletConnectedIcon.SetActive(false);
            braceletConnected = false;
        }

        this.LeftPanel.SetActive(true);
        this.RightPanel.SetActive(true);
        this.BackButton.SetActive(true);

        for(int i = 0; i < Buttons.Length; i++)
        {
            // Each button starts 1200 units below its laid-out position and slides up over 0.75
            // seconds. The start times are staggered by 0.05 seconds, for example 0.2, 0.25 and
            // 0.3 for the first three buttons.
            Vector2 endPosition = Buttons[i].GetComponent<RectTransform>().anchoredPosition;
            Vector2 startPosition = endPosition;
            startPosition.y -= 1200f;
            Buttons[i].AnimateUIPositionTo(endPosition, 0.75f, EaseMode.Out, EaseType.Exponential, startPosition, 0.2f + i*0.05f);
        }

        BraceletPanel.AnimateScaleTo(new Vector3(1,1,1), 0.75f, EaseMode.Out, EaseType.OverAndBack, new Vector3(0.3f, 0.3f, 1), 0);

    }

    public void Update()
    {
        // The setting is read from the notifications manager every frame, so the toggle follows
        // its state, including after OnNotificationsClick.
        if(NotificationsEnabled)
        {
            NotificationsButton.Toggle(true);
        }
        else
        {
            NotificationsButton.Toggle(false);
        }

        if(DeviceBackButton.Pressed)
        {
            Close();
        }
    }

    private bool NotificationsEnabled
    {
        get { return UTNotifications.Manager.Instance.NotificationsEnabled(); }
    }

    public void OnBraceletClick()
    {
        // Clicks do nothing while the bracelet shows as connected.
        if(!braceletConnected)
        {
            Fabric.EventManager.Instance.PostEvent("UI/Button");
            NavigateTo("ConnectBracelet");
        }
    }

    public void OnSFXClick()
    {
        // Copies the toggle state into the world model, then mutes music and sound effects when it
        // is false. Each component returned by GetComponents on the Fabric manager also has its
        // game object set active or inactive to match.
        GameContext.Instance.WorldModel.SFXEnabled = SFXButton.IsEnabled;
        MusicManager.Instance.Mute = !GameContext.Instance.WorldModel.SFXEnabled.Value;
        SFXManager.Instance.Mute = !GameContext.Instance.WorldModel.SFXEnabled.Value;
        Fabric.FabricManager.Instance.GetComponents().ToList().ForEach(
            delegate(Component obj) {
                obj.gameObject.SetActive(GameContext.Instance.WorldModel.SFXEnabled.Value);
            });
    }

    public void OnVideosClick()
    {
        GameContext.Instance.WorldModel.VideosEnabled = VideosButton.IsEnabled;
    }

    public void OnNotificationsClick()
    {
        // Flips the manager's current state; Update shows the new state on the toggle on a later
        // frame.
        UTNotifications.Manager.Instance.SetNotificationsEnabled(!NotificationsEnabled);
    }

    public void OnPrivacyPolicyClick()
    {
      this.PPUserAgreementViewer.gameObject.SetActive(true);
      // The path is built from the current language; for example, a Language of "en" gives
      // PrivacyPolicy/en.html. The viewer adds the platform-specific base URL.
      string htmlPath = "PrivacyPolicy/" + Translator.Instance.Language + ".html";
      this.PPUserAgreementViewer.Open(htmlPath);
    }
    
    public void OnUserAgreementClick()
    {
      this.PPUserAgreementViewer.gameObject.SetActive(true);
      string htmlPath = "UserAgreement/" + Translator.Instance.Language + ".html";
      this.PPUserAgreementViewer.Open(htmlPath);
    }
}
