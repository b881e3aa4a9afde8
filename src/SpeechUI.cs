/*
 * Positions a translated speech prompt at a given anchor, parents its arrow to the chosen side,
 * and drives showing and hiding through the animator's Show flag.
 */
using UnityEngine;

using UnityEngine.UI;

public class SpeechUI : MonoBehaviour {
	public enum ArrowAnchor{
		LEFT,
		CENTER
	}

    [SerializeField] private Animator animator;
    [SerializeField] private Text textField;
    [SerializeField] private GameObject arrow;
    [SerializeField] private Transform arrowAnchorLeft;
    [SerializeField] private Transform arrowAnchorCenter;

    private string currentTextKey;

    public void SetText(string textKey)
    {
        currentTextKey = textKey;
        // The key is stored, while the text shown is the translated copy.
        textField.text = Translator.Instance.GetCopy(textKey);
    }

    public void Show(Transform anchor, ArrowAnchor arrowAnchor){

        transform.position = anchor.position;

        if (arrow != null)
        {
            if (arrowAnchor == ArrowAnchor.LEFT)
            {
                // Passing false keeps the arrow's local position, so it takes the same offset
                // under whichever anchor it moves to.
                arrow.transform.SetParent(arrowAnchorLeft, false);
            }
            else if (arrowAnchor == ArrowAnchor.CENTER)
            {
                arrow.transform.SetParent(arrowAnchorCenter, false);
            }
        }

        animator.SetBool("Show", true);
    }

    public void Hide(){

        animator.SetBool("Show", false);
    }
}
