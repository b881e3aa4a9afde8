/*
 * Runs one onboarding step around a treasure. Once the dialog is shown, it waits and then chains
 * three text bubbles, where each bubble's dismiss callback shows the next one. The last callback
 * clears the text and points the items tray arrow. Separately, it listens on the view bus for a
 * tree grown from a treasure. That event starts a second sequence: the selected mood's ralratec
 * actor drops in, the HUD is set to no mode, and one more text appears whose dismissal makes the
 * tree eat the treasure. The handler is subscribed in OnShown and removed in Hide, so it only
 * reacts while the dialog is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hazuki;

public class OnboardingTreasureDialog : OnboardingDialog {

    private static Action my;

    [SerializeField]
    private float _delay = 2f;

    public override void Show(object message)
    {
        base.Show(message);
        
        // Input is disabled as soon as showing starts, before the scripted text sequence begins.
        OnboardingManager.Instance.DisableInput();
    }

    public override void OnShown()
    {
        // Subscribed only once the dialog is fully shown; Hide unsubscribes the same method, so
        // each showing adds and removes one subscription.
        Context.ViewBus.OnGrewTreeFromTreasure.Subscribe( OnTreasureDrop );
        OnboardingManager.Instance.SetHanazukiShowing(true);

        // Starts the text chain after the serialized delay, which is 2 seconds unless changed in
        // the inspector.
        StartCoroutine(LittleDreamer8());
    }

    public override void Hide()
    {
        Context.ViewBus.OnGrewTreeFromTreasure.Unsubscribe( OnTreasureDrop );

        base.Hide();
    }

    public override void OnHidden()
    {
        base.OnHidden();
    }

    IEnumerator LittleDreamer8()
    {
        yield return new WaitForSeconds(_delay);

        // Each ShowText is given the next step as its callback, so dismissing text 8 shows 9 and
        // dismissing 9 shows 10.
        OnboardingManager.Instance.ShowText("onboarding_littledreamer_8", OnboardingManager.Placement.Left, LittleDreamer9);
    }

    void LittleDreamer9()
    {
        OnboardingManager.Instance.ShowText("onboarding_littledreamer_9", OnboardingManager.Placement.Left, LittleDreamer10);
    }

    void LittleDreamer10()
    {
        OnboardingManager.Instance.ShowText("onboarding_littledreamer_10", 
                                            OnboardingManager.Placement.Left, 
                                            () => {
                                                OnboardingManager.Instance.HideAllText();
                                                ItemsTray.Instance.ShowArrow(0);
                                            });
    }

    void OnTreasureDrop(TreeTile tree, TreasureModel treasure)
    {
        // Runs as a coroutine on this component so LittleDreamer11 can wait, and it passes the
        // tree and treasure through to the final callback.
        StartCoroutine(LittleDreamer11(tree, treasure));
    }

    IEnumerator LittleDreamer11(TreeTile tree, TreasureModel treasure)
    {
        // The 0.75 second wait lets the tree growth play before the ralratec drops in.
        yield return new WaitForSeconds(0.75f);
        // SelectedMood.Value is read directly, so a mood must already be selected when a tree
        // grows from a treasure here.
        RalratecActor ralratecActor = WorldModel.GetRalratecActor(WorldModel.SelectedMood.Value);
        ralratecActor.Drop(true);
        ralratecActor.FaceCamera();
        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.None, 0, true);
        OnboardingManager.Instance.ShowText("onboarding_littledreamer_11",
                                    OnboardingManager.Placement.Left,
                                    () => { 
                                        OnboardingManager.Instance.HideAllText(); 
                                        // The tree and the treasure Id are captured by the closure
                                        // and used only when the player dismisses text 11.
                                        tree.ShowEatTreasure(treasure.Id);
                                    });
    }

    void SendOff()
    {
        OnboardingManager.Instance.HideAllText();
        ItemsTray.Instance.ShowArrow(0);
    }
}
