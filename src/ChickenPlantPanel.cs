/*
 * Binds a plate to the fruit inventory. Each time the panel is enabled, it clears the plate, adds
 * two random moods and plays the plate's enter animation. Disabling the panel plays the exit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class ChickenPlantPanel : ViewBehaviour
{
    [SerializeField] private PlateComponent _plateComponent;

    protected override void Init()
    {
        _plateComponent.Init(_worldModel.FruitInventory);
    }

    void OnEnable()
    {
        _plateComponent.Clearlist();
        // The int form of Random.Range excludes its upper bound, so only mood values below
        // Mood.Other are picked.
        _plateComponent.AddFruit((Mood) UnityEngine.Random.Range(0,(int)Mood.Other));
        _plateComponent.AddFruit((Mood) UnityEngine.Random.Range(0,(int)Mood.Other));
        _plateComponent.Enter();
    }

    void OnDisable()
    {
        _plateComponent.Exit();
    }


}
