/*
 * Turns off best-fit text resizing on this object's Text when the translator's active language is
 * Korean or Traditional Chinese.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableBestfitOriental : MonoBehaviour
{

	// Use this for initialization
	public void Start () {

        if(Translator.Instance.Language == SystemLanguage.Korean.ToString()
            || Translator.Instance.Language == SystemLanguage.ChineseTraditional.ToString())
        {
            GetComponent<Text>().resizeTextForBestFit = false;
        }
	}
}
