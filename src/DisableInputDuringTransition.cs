/*
 * Keeps a panel from taking pointer input while it moves: the panel's transition events switch its
 * CanvasGroup's raycast blocking off when a transition begins and on when it completes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Panel))]
[RequireComponent(typeof(CanvasGroup))]
public class DisableInputDuringTransition : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    private Panel _panel;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _panel = GetComponent<Panel>();

        // Starts blocked, so the panel ignores taps until its first transition completes.
        _canvasGroup.blocksRaycasts = false;
        _panel.TransitionBegin.AddListener(DisableInput);
        _panel.TransitionComplete.AddListener(EnableInput);
    }

    private void DisableInput()
    {
        _canvasGroup.blocksRaycasts = false;
    }

    private void EnableInput()
    {
        _canvasGroup.blocksRaycasts = true;
    }
}
