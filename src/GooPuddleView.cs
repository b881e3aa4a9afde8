/*
 * Spawns a puddle tile view under its ground tile when a puddle appears, removes it when depleted,
 * and plays its pickup animation on request.
 */
using System;
using UnityEngine;

public class GooPuddleView : ViewBehaviour
{
    protected override void Init()
    {
        _eventBus.OnGooPuddleSpawned.Subscribe(SpawnPuddle);
        
        _viewBus.OnGooPuddleDepleted.Subscribe((puddle) =>
        {
            puddle.Remove();
        });

        _viewBus.OnPickedGooFromPuddle.Subscribe(PlayPickupAnimation);
    }

    private void SpawnPuddle(GooPuddleModel puddleModel)
    {
        if (!_viewMapping.TryGetTileView(puddleModel.Parent as GroundModel, out GroundTile parent))
        {
            return;
        }

        // Parent and model are set before the view is published; puddles on grounds without a view
        // are ignored.
        GooPuddleTile puddleView = _viewAssets.TileMap.SpawnTile(puddleModel) as GooPuddleTile;
        puddleView.SetParentObject(parent);
        puddleView.TileModel = puddleModel;

        _viewBus.OnSpawnedTileViewModel.Publish(puddleView);
        _viewBus.OnGooPuddleSpawned.Publish(puddleView);
    }

    private void PlayPickupAnimation(GooPuddleTile puddle)
    {
        puddle.PlayPickupAnimation();
    }
}
