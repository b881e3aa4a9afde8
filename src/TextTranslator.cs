/*
 * Translates a Text in place by using its current contents as the lookup key, and can upper-case
 * the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTranslator : MonoBehaviour 
{
    Text mTextToTranslate;

    public bool ToUpperCase = false;

    /// <summary>
    /// Holds the last text written, so another Translate call on unchanged text returns early
    /// instead of looking up the translated copy as a key.
    /// </summary>
    private string mPostTranslation = string.Empty;
    public string PostTranslation
    {
        get { return mPostTranslation; }
        set { mPostTranslation = value; }
    }

    void Start()
    {
        Translate();
    }

    public void Translate()
    {
        GetText();

        // After the first translation, later calls do nothing until something else changes the
        // text.
        if (mTextToTranslate.text == mPostTranslation)
            return;
       
        if (ToUpperCase == true)
        { 
            mTextToTranslate.text = Translator.Instance.GetCopy(mTextToTranslate.text).ToUpper();
        }
        else
        {
            mTextToTranslate.text = Translator.Instance.GetCopy(mTextToTranslate.text);
        }
        mPostTranslation = mTextToTranslate.text;
    }

    void GetText()
    {
        if (mTextToTranslate != null)
            return;

        mTextToTranslate = gameObject.GetComponent<Text>();

        if (mTextToTranslate == null)
        {
            Debug.LogError("Couldn't find text component to translate.");
            return;
        }
    }
}
