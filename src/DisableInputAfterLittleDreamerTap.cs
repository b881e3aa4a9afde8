/*
 * Once the input bus reports a little-dreamer tap, this object's CanvasGroup stops blocking
 * raycasts, and nothing here turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(CanvasGroup))]
public class DisableInputAfterLittleDreamerTap : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    private Panel _panel;

    void Start()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        GameContext.Instance.InputBus.OnLittleDreamerTapped.Subscribe(DisableInput);
    }

    void DisableInput()
    {
        _canvasGroup.blocksRaycasts = false;
    }
}
