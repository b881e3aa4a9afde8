/*
 * Gives scene-wide access to one UI object, its own RectTransform and a public TopRight
 * RectTransform; the instance and its RectTransform are each found on first access and then
 * cached.
 */
using UnityEngine;

public class UIEffectsContainer : MonoBehaviour {

    private static UIEffectsContainer _instance;
    public static UIEffectsContainer Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<UIEffectsContainer>();
            }
            return _instance;
        }
    }

    private RectTransform _rectTransform;
    public RectTransform RectTrans {
        get {
            if (_rectTransform == null) {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    // | Fields
    public RectTransform TopRight;

}
