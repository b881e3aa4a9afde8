/*
 * Raises came-into-focus and moved-out-of-focus events for tree tiles and ralratec actors as the
 * main camera moves. Spawn and delete events add and remove tracked objects. Each frame, Update
 * tests every tracked object and moves it between the tracked and visible lists, publishing only
 * on a change. Separate thresholds for entering and leaving keep an object near the edge from
 * flickering.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewVisibilityController : ViewBehaviour
{
    private List<Tile> trackedTiles = new List<Tile>();
    private List<Tile> visibleTiles = new List<Tile>();

    private List<RalratecActor> trackedHemkas = new List<RalratecActor>();
    private List<RalratecActor> visibleHemkas = new List<RalratecActor>();

    /// <summary>
    /// This is the dot product between the camera's forward vector and the direction to the object
    /// that is needed to enter view. A value of 0.9 means within about 26 degrees of centre.
    /// </summary>
    [Range(0, 1)]
    public float inViewSensitivity;
    /// <summary>
    /// An object leaves once the dot product drops to this value or below. With 0.8 here and 0.9
    /// above, an object that entered stays visible until it reaches 0.8.
    /// </summary>
    [Range(0, 1)]
    public float outOfViewSensitivity;

    protected override void Init()
    {
        _viewBus.OnSpawnedTileViewModel.Subscribe(TrackTile);
        _viewBus.OnDeletedTileViewModel.Subscribe(StopTrackingTile);

        _viewBus.OnSpawnedRalratec.Subscribe(TrackRalratec);
        _viewBus.OnDeletedRalratec.Subscribe(StopTrackingRalratec);
    }

    private void TrackTile(Tile tile)
    {
        // Only TreeTile instances are tracked; other tiles arriving on the spawn event are
        // ignored.
        if (tile is TreeTile) trackedTiles.Add(tile);
    }

    private void TrackRalratec(RalratecActor ralratec)
    {
        trackedHemkas.Add(ralratec);
    }

    private void StopTrackingTile(Tile tile)
    {
        trackedTiles.Remove(tile);
        // An object deleted while visible gets a final moved-out-of-focus event, so listeners see
        // every entry matched by an exit.
        if (visibleTiles.Remove(tile))
        {
            _viewBus.OnTileMovedOutOfFocus.Publish(tile);
        }
    }

    private void StopTrackingRalratec(RalratecActor ralratec)
    {
        trackedHemkas.Remove(ralratec);
        if (visibleHemkas.Remove(ralratec))
        {
            _viewBus.OnRalratecMovedOutOfFocus.Publish(ralratec);
        }
    }

    private void Update()
    {
        foreach(var tile in trackedTiles)
        {
            UpdateVisibility(tile);
        }

        foreach (var ralratec in trackedHemkas)
        {
            UpdateVisibility(ralratec);
        }
    }

    private void UpdateVisibility(Tile tile)
    {
        if (visibleTiles.Contains(tile))
        {
            if (TileIsOutOfView(tile))
            {
                visibleTiles.Remove(tile);
                _viewBus.OnTileMovedOutOfFocus.Publish(tile);
            }
        }
        else if (TileIsInView(tile))
        {
            visibleTiles.Add(tile);
            _viewBus.OnTileCameIntoFocus.Publish(tile);
        }
    }

    private void UpdateVisibility(RalratecActor ralratec)
    {
        if (visibleHemkas.Contains(ralratec))
        {
            if (RalratecIsOutOfView(ralratec))
            {
                visibleHemkas.Remove(ralratec);
                _viewBus.OnRalratecMovedOutOfFocus.Publish(ralratec);
            }
        }
        else if (RalratecIsInView(ralratec))
        {
            visibleHemkas.Add(ralratec);
            _viewBus.OnRalratecCameIntoFocus.Publish(ralratec);
        }
    }

    private bool TileViewAlignment(Tile tile, float sensitivity)
    {
        Vector3 direction = (tile.transform.position - Camera.main.transform.position).normalized;
        // Besides facing the object, the camera must be closer to it than the camera is to the
        // world origin. With the camera at (0, 10, -10), the squared distance limit is 200, so
        // only objects within about 14.1 units pass.
        return Vector3.Dot(direction, Camera.main.transform.forward) > sensitivity &&
            Vector3.SqrMagnitude(tile.transform.position - Camera.main.transform.position) < Camera.main.transform.position.sqrMagnitude;
    }

    private bool RalratecViewAlignment(RalratecActor ralratec, float sensitivity)
    {
        Vector3 direction = (ralratec.transform.position - Camera.main.transform.position).normalized;
        return Vector3.Dot(direction, Camera.main.transform.forward) > sensitivity &&
            Vector3.SqrMagnitude(ralratec.transform.position - Camera.main.transform.position) < Camera.main.transform.position.sqrMagnitude;
    }

    private bool TileIsInView(Tile tile)
    {
        return TileViewAlignment(tile, inViewSensitivity);
    }

    private bool TileIsOutOfView(Tile tile)
    {
        return !TileViewAlignment(tile, outOfViewSensitivity);
    }

    private bool RalratecIsInView(RalratecActor ralratec)
    {
        return RalratecViewAlignment(ralratec, inViewSensitivity);
    }

    private bool RalratecIsOutOfView(RalratecActor ralratec)
    {
        return !RalratecViewAlignment(ralratec, outOfViewSensitivity);
    }
}
