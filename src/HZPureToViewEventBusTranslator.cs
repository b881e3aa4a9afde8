/*
 * Relays model-level events from the pure bus to the view bus. Init subscribes to each pure
 * channel, looks up the view object for every model argument through _viewMapping, and republishes
 * on the paired view channel. If any lookup fails the event is dropped, so view listeners see only
 * models that have a view. Arguments that are not tiles or Ralratecs, such as ints and fruit
 * models, pass through unchanged, while the treasure overload drops its treasure argument. The
 * compiler picks each Translate overload from the two channels' type arguments.
 */
using Selrivia.Events;

public class HZPureToViewEventBusTranslator : ViewBehaviour
{
    protected override void Init()
    {
        var pureBus = _eventBus;
        var viewBus = _viewBus;

        Translate(pureBus.OnPlacedTileOnGround, viewBus.OnPlacedTileOnGround);
        Translate(pureBus.OnPlacedRalratecOnGround, viewBus.OnPlacedRalratecOnGround);

        // This is written out instead of using Translate because the TreasureModel argument must
        // reach the view channel, and the Translate overload for a treasure channel would drop it.
        // The tree is looked up as a TreeTile.
        pureBus.OnGrewTreeFromTreasure.Subscribe((t, u) =>
        {
            TreeTile treeView;
            if (_viewMapping.TryGetTileView(t, out treeView))
            {
                viewBus.OnGrewTreeFromTreasure.Publish(treeView, u);
            }
        });

        Translate(pureBus.OnAppliedGooToUnripeFruit, viewBus.OnAppliedGooToUnripeFruit);
        Translate(pureBus.OnPickedGooFromPuddle, viewBus.OnPickedGooFromPuddle);
        Translate(pureBus.OnPickedFruit, viewBus.OnPickedFruit);
        Translate(pureBus.OnGooPuddleDepleted, viewBus.OnGooPuddleDepleted);
        Translate(pureBus.OnRalratecReturnedFruit, viewBus.OnRalratecReturnedFruit);
        Translate(pureBus.OnFedFruitToRalratec, viewBus.OnFedFruitToRalratec);
        Translate(pureBus.OnGroundCoveredInCreep, viewBus.OnGroundCoveredInCreep);

        Translate(pureBus.OnRalratecTapped, viewBus.OnRalratecTapped);

        Translate(pureBus.OnTreeRadiatedEnergy, viewBus.OnTreeRadiatedEnergy);
        
        Translate(pureBus.OnTreeAttackLevel1, viewBus.OnTreeAttackLevel1);
        Translate(pureBus.OnTreeAttackLevel2, viewBus.OnTreeAttackLevel2);
        Translate(pureBus.OnTreeAttackLevel3, viewBus.OnTreeAttackLevel3);
        Translate(pureBus.OnTreeAttackWithBracelet, viewBus.OnTreeAttackWithBracelet);
        
        Translate(pureBus.OnPlantTapped, viewBus.OnPlantTapped);
    }

    void Translate<TModelParm1, TViewParm1>(Channel<TModelParm1> pureChannel, Channel<TViewParm1> viewChannel)
        where TModelParm1 : TileModel
        where TViewParm1 : Tile
    {
        // The out variable is typed TViewParm1, so the view channel receives that type.
        pureChannel.Subscribe(tileModel1 =>
        {
            TViewParm1 view;
            if (_viewMapping.TryGetTileView(tileModel1, out view))
            {
                viewChannel.Publish(view);
            }
        });
    }

    void Translate<TModelParm1, TModelParm2, TViewParm1, TViewParm2>(Channel<TModelParm1, TModelParm2> pureChannel, Channel<TViewParm1, TViewParm2> viewChannel)
        where TModelParm1 : TileModel
        where TModelParm2 : TileModel
        where TViewParm1 : Tile
        where TViewParm2 : Tile
    {
        pureChannel.Subscribe((tileModel1, tileModel2) =>
        {
            TViewParm1 view1;
            TViewParm2 view2;
            // Both tiles must map. The && operator skips the second lookup when the first fails,
            // and nothing is published unless both succeed.
            if (_viewMapping.TryGetTileView(tileModel1, out view1) && 
                _viewMapping.TryGetTileView(tileModel2, out view2))
            {
                viewChannel.Publish(view1, view2);
            }
        });
    }

    /// <summary>
    /// The int is passed through unchanged; only the Ralratec is mapped.
    /// </summary>
    void Translate(Channel<RalratecModel, int> pureChannel, Channel<RalratecActor, int> viewChannel)
    {
        // Ralratecs use TryGetRalratecView rather than the tile lookup, and a failed lookup drops
        // the int along with the event.
        pureChannel.Subscribe((ralratecModel, intValue) =>
        {
            RalratecActor ralratecActor;
            if (_viewMapping.TryGetRalratecView(ralratecModel, out ralratecActor))
            {
                viewChannel.Publish(ralratecActor, intValue);
            }
        });
    }

    void Translate<TModelParm1, TViewParm1>(Channel<TModelParm1, int> pureChannel, Channel<TViewParm1, int> viewChannel)
        where TModelParm1 : TileModel
        where TViewParm1 : Tile
    {
        // This matches the single-tile case, with the int copied through untouched.
        pureChannel.Subscribe((tileModel1, intValue) =>
        {
            TViewParm1 view;
            if (_viewMapping.TryGetTileView(tileModel1, out view))
            {
                viewChannel.Publish(view, intValue);
            }
        });
    }

    void Translate(Channel<RalratecModel, FruitModel> pureChannel, Channel<RalratecActor, FruitModel> viewChannel)
    {
        // Only the Ralratec becomes an actor; the view channel still carries the FruitModel.
        pureChannel.Subscribe((ralratecModel, fruitModel) =>
        {
            RalratecActor ralratecActor;
            if (_viewMapping.TryGetRalratecView(ralratecModel, out ralratecActor))
            {
                viewChannel.Publish(ralratecActor, fruitModel);
            }
        });
    }

    void Translate<TModelParm1, TViewParm1>(Channel<TModelParm1, FruitModel> pureChannel, Channel<TViewParm1, FruitModel> viewChannel)
        where TModelParm1 : TileModel
        where TViewParm1 : Tile
    {
        // The tile comes first and is replaced by its view, and the fruit model is passed on.
        pureChannel.Subscribe((tileModel1, fruitModel) =>
        {
            TViewParm1 view;
            if (_viewMapping.TryGetTileView(tileModel1, out view))
            {
                viewChannel.Publish(view, fruitModel);
            }
        });
    }

    /// <summary>
    /// The order is mirrored here: the fruit stays a model and only the second argument, a Ralratec,
    /// is mapped to its actor.
    /// </summary>
    void Translate(Channel<FruitModel, RalratecModel> pureChannel, Channel<FruitModel, RalratecActor> viewChannel)
    {
        // The lambda's second parameter, named tileModel1, holds the RalratecModel and is the only
        // argument looked up.
        pureChannel.Subscribe((fruitModel, tileModel1) =>
        {
            RalratecActor ralratecActor;
            if (_viewMapping.TryGetRalratecView(tileModel1, out ralratecActor))
            {
                viewChannel.Publish(fruitModel, ralratecActor);
            }
        });
    }

    void Translate<TModelParm1, TViewParm1>(Channel<FruitModel, TModelParm1> pureChannel, Channel<FruitModel, TViewParm1> viewChannel)
        where TModelParm1 : TileModel
        where TViewParm1 : Tile
    {
        // This is the fruit-first counterpart of the tile-and-fruit overload.
        pureChannel.Subscribe((fruitModel, tileModel1) =>
        {
            TViewParm1 view;
            if (_viewMapping.TryGetTileView(tileModel1, out view))
            {
                viewChannel.Publish(fruitModel, view);
            }
        });
    }

    void Translate<TModelParm1, TViewParm1>(Channel<TModelParm1, TreasureModel> pureChannel, Channel<TViewParm1> viewChannel)
        where TModelParm1 : TileModel
        where TViewParm1 : Tile
    {
        // treasureValue is discarded because the view channel takes only the tile view.
        pureChannel.Subscribe((tileModel1, treasureValue) =>
        {
            TViewParm1 view;
            if (_viewMapping.TryGetTileView(tileModel1, out view))
            {
                viewChannel.Publish(view);
            }
        });
    }

    void Translate(Channel<GroundModel> pureChannel, Channel<GroundTile> viewChannel)
    {
        // A non-generic overload for ground maps a GroundModel channel straight to GroundTile
        // views.
        pureChannel.Subscribe(tileModel1 =>
        {
            GroundTile view;
            if (_viewMapping.TryGetTileView(tileModel1, out view))
            {
                viewChannel.Publish(view);
            }
        });
    }

    void Translate(Channel<RalratecModel> pureChannel, Channel<RalratecActor> viewChannel)
    {
        // In this single-Ralratec form, the actor found for the model is published, or nothing is
        // if the lookup fails.
        pureChannel.Subscribe(ralratecModel =>
        {
            RalratecActor ralratecActor;
            if (_viewMapping.TryGetRalratecView(ralratecModel, out ralratecActor))
            {
                viewChannel.Publish(ralratecActor);
            }
        });
    }
}
