/*
 * Looks up view objects from their models, using three dictionaries keyed by model for tiles,
 * ground tiles and ralratec actors. They are filled and emptied only through spawn and delete
 * events on the view bus. Ground tiles are kept apart from other tiles, so the generic
 * TryGetTileView and GetAll never return them; the GroundModel overload reads them instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewMapping
{
    private Dictionary<TileModel, Tile> _tiles = new Dictionary<TileModel, Tile>();

    public Dictionary<GroundModel, GroundTile> GroundTiles { get; private set; }

    private Dictionary<RalratecModel, RalratecActor> _hemkas = new Dictionary<RalratecModel, RalratecActor>();

    public ViewMapping(HZViewEventBus viewEventBus)
    {
        GroundTiles = new Dictionary<GroundModel, GroundTile>();
        viewEventBus.OnSpawnedTileViewModel.Subscribe(RegisterViewModel);
        viewEventBus.OnDeletedTileViewModel.Subscribe(UnregisterViewModel);

        viewEventBus.OnSpawnedRalratec.Subscribe(RegisterRalratec);
        viewEventBus.OnDeletedRalratec.Subscribe(UnregisterRalratec);
    }
    
    private void RegisterViewModel(Tile tile)
    {
        // The second test uses Unity's object truth check, so only a live GroundTile is keyed by
        // its Ground. Dictionary.Add throws ArgumentException when the same model is registered
        // twice, here and in the other Register methods.
        if (tile is GroundTile groundTile && groundTile)
        {
            GroundTiles.Add(groundTile.Ground, groundTile);
        }
        else
        {
            _tiles.Add(tile.TileModel, tile);
        }
    }

    private void UnregisterViewModel(Tile tile)
    {
        if (tile is GroundTile)
        {
            // Removing a model that is not mapped just returns false, so a second delete event has
            // no effect.
            GroundTiles.Remove((tile as GroundTile).Ground);
        }
        else
        {
            _tiles.Remove(tile.TileModel);
        }
    }

    private void RegisterRalratec(RalratecActor ralratec)
    {
        _hemkas.Add(ralratec.RalratecModel, ralratec);
        // Registration also dresses each actor in a random outfit, once per spawn event.
        ralratec.EquipRandomOutfit();
    }

    private void UnregisterRalratec(RalratecActor ralratec)
    {
        _hemkas.Remove(ralratec.RalratecModel);
    }

    public bool TryGetRalratecView(RalratecModel ralratecModel, out RalratecActor ralratecActor)
    {
        // A null model returns false without reaching TryGetValue, which would throw on a null
        // key.
        if(ralratecModel != null)
            _hemkas.TryGetValue(ralratecModel, out ralratecActor);
        else
            ralratecActor = null;
        return ralratecActor != null;
    }
    
    /// <summary>
    /// Returns the first ralratec found with the mood; with several of the same mood the one picked
    /// depends on dictionary order.
    /// </summary>
    public bool TryGetHemakViewFromMood(Mood mood, out RalratecActor ralratecActor)
    {
        ralratecActor = null;
        foreach (var ralratecModelActorPair in _hemkas)
        {
            if (ralratecModelActorPair.Key.Mood == mood)
            {
                ralratecActor = ralratecModelActorPair.Value;
                return true;
            }
        }
        return false;
    }

    public bool TryGetTileView<T>(TileModel tileModel, out T viewModel) where T : Tile
    {
        if (tileModel != null &&
            _tiles.TryGetValue(tileModel, out Tile tempViewModel))
        {
            // A model mapped to a tile of another type yields null through the as cast, so the
            // call returns false.
            viewModel = tempViewModel as T;
        } 
        else { viewModel = null; }
        
        return viewModel != null;
    }
    
    public bool TryGetTileView(GroundModel groundModel, out GroundTile viewModel)
    {
        if (groundModel != null) 
            GroundTiles.TryGetValue(groundModel, out viewModel);
        else 
            viewModel = null;

        return viewModel != null;
    }

    public List<T> GetAll<T>() where T : Tile
    {
        // Builds a new list on each call, in the dictionary's enumeration order.
        List<T> tiles = new List<T>();
        
        foreach (var tile in _tiles.Values)
        {
            if (tile is T)
            {
                tiles.Add(tile as T);
            }
        }
        
        return tiles;
    }
}
