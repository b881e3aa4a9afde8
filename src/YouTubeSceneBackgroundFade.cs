/*
 * Holds fade and background images and reads the selected mood when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class YouTubeSceneBackgroundFade : MonoBehaviour 
{
	public Image Fade;
	public Image Background;
	
    public void OnEnable()
    {
        Mood chosenMood = GameContext.Instance.WorldModel.SelectedMood.Value;
    }
}
