/*
 * Links a UI Text to a translation key. On Start it caches the Text and registers with the
 * translator, which writes the current copy through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ParserItem : MonoBehaviour {

    public string mKey;

    Text mText;

    void Start()
    {
        mText = GetComponent<Text>();
        Translator.Instance.AddItem(this);
    }
    
    public string GetText()
    {
        return mText.text;
    }

    public void SetText(string i_text)
    {
        mText.text = i_text;
    }

    public void SetFont(Font font)
    {
        if (font == null)
            return;
        mText.font = font;
    }
    
}
