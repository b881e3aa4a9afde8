using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Responsible for creating and managing PlantTiles along with EntityTiles they contain and other plant-related Views
/// </summary>
public class PlantView : ViewBehaviour
{
    [SerializeField] private TreeConfigs _treeConfigs;
    [SerializeField] private MoodMaterialMap _materialsMap;
    
    protected override void Init()
    {
        _eventBus.OnPlantSpawned.Subscribe(SpawnPlant);
        _eventBus.OnPlantGrewFruit.Subscribe(ShowGrownFruit);

        _viewBus.OnPickedFruit.Subscribe((fruit) => fruit.Remove());
        _viewBus.OnAllTilesSpawnedAndViewsInited.Subscribe(OnWorldAndGroundTilesLoaded);
        _viewBus.OnSpawnedTileViewModel.Subscribe(AddViewModelToPlantTile);
        _viewBus.OnPlantTapped.Subscribe(PlantReactToTap);
        _viewBus.OnFruitDestroyed.Subscribe(RemoveFruit);
        _viewBus.OnPlantSpawned.Subscribe(ShowFruitOfSpawnedPlant);
    }
    
    /// <summary>
    /// Attachment points must be set from the tree config before any fruit is placed, because
    /// AddFruitViewToPlant asks the tile for a free attachment.
    /// </summary>
    private void AddViewModelToPlantTile(Tile tile)
    {
        if (tile is PlantTile)
        {
            var plantTile = tile as PlantTile;
            // Passing on the config for the attachmentPoints
            var treeConfig = _treeConfigs.GetTreeConfig(plantTile.TileModel as PlantModel);
            plantTile.UpdateAttachmentPoints(treeConfig);
            
            GameObject treeMeshInstance = Instantiate(treeConfig.TreeMeshPrefab);
            treeMeshInstance.transform.SetParent(plantTile.MeshRoot, false);
            if (_materialsMap.TryGetMaterial(plantTile.Mood, out var material))
            {
                var renderer = treeMeshInstance.GetComponent<Renderer>();
                if (renderer)
                {
                    // A copied material is given to each tree so changing it on one plant does not
                    // change every tree sharing the mapped material.
                    Material materialInstance = Instantiate(material);
                    renderer.material = materialInstance;
                    plantTile.SetMaterial(materialInstance);
                }
            }
        }
    }

    private void SpawnPlant(PlantModel plantModel)
    {
        if (!_viewMapping.TryGetTileView(plantModel.Parent as GroundModel, out GroundTile parentView))
        {
            // This might happen when the ground is picked up. No model remapping is done but plants are removed
            return;
        }

        // The spawned tile is cast to PlantTile without a check, so the tile map must return a
        // PlantTile for a plant model.
        PlantTile plantView = _viewAssets.TileMap.SpawnTile(plantModel) as PlantTile;
        plantView.SetParentObject(parentView);
        plantView.TileModel = plantModel;

        // Publishing OnSpawnedTileViewModel first registers the tile in ViewMapping and runs
        // AddViewModelToPlantTile, so listeners of OnPlantSpawned see a mapped tile with its mesh
        // and attachment points.
        _viewBus.OnSpawnedTileViewModel.Publish(plantView);
        _viewBus.OnPlantSpawned.Publish(plantView);
    }

    /// <summary>
    /// Plants loaded with the world already hold fruits, so each plant gets its mesh first and then
    /// one fruit view per existing fruit.
    /// </summary>
    private void OnWorldAndGroundTilesLoaded()
    {
        var plantViews = _viewMapping.GetAll<PlantTile>();
        foreach (var plantTile in plantViews)
        {
            AddViewModelToPlantTile(plantTile);
            
            var plant = plantTile.TileModel as PlantModel;
            foreach (var fruit in plant.Fruits)
            {
                AddFruitViewToPlant(plant, fruit);
            }
        }
    }
    
    /// <summary>
    /// Fruit given to a plant between its spawn and its view (the daily reward of the goo that grew
    /// it is queued ahead of the view) is shown once the view is there.
    /// </summary>
    private void ShowFruitOfSpawnedPlant(PlantTile plantTile)
    {
        var plant = plantTile.TileModel as PlantModel;
        foreach (var fruit in plant.Fruits)
        {
            AddFruitViewToPlant(plant, fruit);
        }
    }

    private void ShowGrownFruit(PlantModel plantModel, FruitModel fruitModel)
    {
        var fruit = AddFruitViewToPlant(plantModel, fruitModel);
        // Fruit may be null when the plant has no view or no free attachment point, so the grew
        // event is only published if valid.
        _viewBus.OnFruitGrew.PublishIfValid(fruit);
    }
    
    /// <summary>
    /// Returns null when the plant has no registered view or every attachment point is taken.
    /// </summary>
    private FruitTile AddFruitViewToPlant(PlantModel plantModel, FruitModel fruitModel)
    {
        if (_viewMapping.TryGetTileView<PlantTile>(plantModel, out var plantView))
        {
            Transform fruitContainer = plantView.GetFirstFruitAttachment();
            if (fruitContainer == null)
            {
                // Happens if we try to spawn more fruits than we have attachment points for
                return null;
            }
            
            var fruitView = _viewAssets.TileMap.SpawnTile(fruitModel).GetComponent<FruitTile>();
            fruitView.SetParentObject(fruitContainer);
            fruitView.TileModel = fruitModel;
            
            _viewBus.OnSpawnedTileViewModel.Publish(fruitView);

            return fruitView;
        }

        return null;
    }

    private void PlantReactToTap(PlantTile plantTile)
    {
        plantTile.ReactToTap();
    }

    private void RemoveFruit(FruitModel fruitModel)
    {
        if (_viewMapping.TryGetTileView<FruitTile>(fruitModel, out var fruitView))
        {
            // The eating effect is played at the fruit's position before it is removed.
            GameContext.Instance.EventBus.OnBigBadPlayPlantEatingEffect.Publish(fruitView.transform.position);
            
            // Deactivated first because Destroy only takes effect at the end of the frame.
            fruitView.gameObject.SetActive(false);
            Destroy(fruitView.gameObject);
        }
    }
}
