/*
 * Shows a prompt themed for one mood. Init tints the headline with that mood's colour and shows
 * only the matching Ralratec object. Open and Close switch the whole GameObject on or off and
 * record the result for IsOpen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindRalratecPrompt : MonoBehaviour
{
    public Text Headline;

    public GameObject Ralratec_FeistyFury;
    public GameObject Ralratec_WackyShocks;
    public GameObject Ralratec_FunnySunbeam;
    public GameObject Ralratec_ScaredySocks;
    public GameObject Ralratec_MellonOut;
    public GameObject Ralratec_GlimmerGlam;
    public GameObject Ralratec_SadScoops;
    public GameObject Ralratec_RiskyRascal;
    public GameObject Ralratec_CheeriePie;

    /// <summary>
    /// Changes only through Open and Close, so it stays wrong if other code activates or
    /// deactivates this GameObject directly.
    /// </summary>
    private bool _open = false;


    public bool IsOpen
    {
        get { return _open; }
    }

    /// <summary>
    /// Changes only the headline and which Ralratec is visible, not whether the prompt is visible,
    /// so it can be called before or after Open.
    /// </summary>
    public void Init(Mood mood)
    {
        Headline.color = MoodColors.GetColor(mood);

        SetRalratec(mood);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        _open = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        _open = false;
    }

    /// <summary>
    /// All nine objects are hidden first so that a mood from an earlier Init does not stay visible.
    /// </summary>
    private void SetRalratec(Mood mood)
    {
        Ralratec_FeistyFury.SetActive(false);
        Ralratec_WackyShocks.SetActive(false);
        Ralratec_FunnySunbeam.SetActive(false);
        Ralratec_ScaredySocks.SetActive(false);
        Ralratec_MellonOut.SetActive(false);
        Ralratec_GlimmerGlam.SetActive(false);
        Ralratec_SadScoops.SetActive(false);
        Ralratec_RiskyRascal.SetActive(false);
        Ralratec_CheeriePie.SetActive(false);

        // A mood with no case here, such as Mood.MixyMarvellous or Mood.Count, leaves every
        // Ralratec hidden and shows only the tinted headline.
        switch (mood)
        {
            case Mood.FeistyFury:
                Ralratec_FeistyFury.SetActive(true);
                break;
            case Mood.WackyShocks:
                Ralratec_WackyShocks.SetActive(true);
                break;
            case Mood.FunnySunbeam:
                Ralratec_FunnySunbeam.SetActive(true);
                break;
            case Mood.ScaredySocks:
                Ralratec_ScaredySocks.SetActive(true);
                break;
            case Mood.MellonOut:
                Ralratec_MellonOut.SetActive(true);
                break;
            case Mood.GlimmerGlam:
                Ralratec_GlimmerGlam.SetActive(true);
                break;
            case Mood.SadScoops:
                Ralratec_SadScoops.SetActive(true);
                break;
            case Mood.RiskyRascal:
                Ralratec_RiskyRascal.SetActive(true);
                break;
            case Mood.CheeriePie:
                Ralratec_CheeriePie.SetActive(true);
                break;
        }
    }
}
