/*
 * Forwards game events to the Fabric event manager. On Awake, BridgeEvents subscribes to channels
 * on the HZPureEventBus and HZViewEventBus singletons, and each notification posts a Fabric event
 * named after the channel, sometimes with a suffix read from the argument or a GameObject position
 * taken from it. The same BridgeEvents pass also serves as an editor step. When
 * _pushToAddFabricEvents is ticked, OnValidate reruns it, every Bridge overload takes its
 * registration branch instead of subscribing, and the flag is then cleared. The read functions and
 * signature helpers build the '/'-separated name suffixes.
 */
using System;
using Fabric;
using UnityEngine;

public class FabricEventBridge : MonoBehaviour
{
    /// <summary>
    /// Sets the mode of every Bridge overload: false subscribes live handlers, and true registers
    /// signatures instead. Ticking it in the inspector triggers OnValidate, which runs one
    /// registration pass and sets it back to false.
    /// </summary>
    public bool _pushToAddFabricEvents;

    void Awake()
    {
        // With the flag cleared, as OnValidate leaves it, every Bridge call here subscribes a
        // handler rather than registering a signature.
        BridgeEvents();

        // Tell Fabric that the game has opened
        FabricPost("OnGameStarted");
    }

    void BridgeEvents()
    {
        // Both buses are fetched once. Each Bridge call below picks its overload from the
        // channel's argument count and from whether a read function is passed.
        var pureBus = HZPureEventBus.Instance;
        var viewBus = HZViewEventBus.Instance;

        Bridge(pureBus.OnFedFruitToRalratec);
        
        Bridge(viewBus.OnGrewTreeFromTreasure);
        
        // Passing ReadMood appends the mood, so selecting a mood named X posts the channel name
        // followed by '/X', with no position.
        Bridge(viewBus.OnMoodPanelMoodSelected, ReadMood);

        Bridge(viewBus.OnMoodPanelMoodHighlighted, ReadMood);

        Bridge(viewBus.OnMoodPanelMoodUnselected);

        Bridge(pureBus.OnPickedGooFromPuddle);

        // ReadTileType turns the tile's model type into the suffix, so a tile whose model is a
        // TreeModel posts the channel name plus '/Tree'.
        Bridge(viewBus.OnPlacedTileOnGround, ReadTileType);
        Bridge(viewBus.OnPlacedRalratecOnGround);

        Bridge(viewBus.OnZapcodeDetectedSteady);

        Bridge(viewBus.OnPickedFruit);
        Bridge(viewBus.OnResourceUIFruitPointerDown);
        Bridge(viewBus.OnResourceUITreasurePointerDown);
        Bridge(viewBus.OnAppliedGooToUnripeFruit);
        Bridge(viewBus.OnResourceUIGooPointerDown);

        Bridge(viewBus.OnTriedToGrowTreeFromWrongTreasure);
        
        Bridge(viewBus.OnGooPuddleSpawned);

        Bridge(viewBus.OnTapPosition);
        Bridge(viewBus.OnFoliageGrew);
        Bridge(viewBus.OnTreeRadiatedEnergy);
        Bridge(viewBus.OnBigBadInitiatedAttack);
        Bridge(viewBus.OnBigBadDestroyedFoliage);
        Bridge(viewBus.OnFoliageDestroyed);

        Bridge(viewBus.OnFirstBigBadSpawned);
        Bridge(viewBus.OnBigBadSpawned);
        Bridge(viewBus.OnLastBigBadDestroyed);
        Bridge(viewBus.OnEnableBigBadAmbience);
        Bridge(viewBus.OnDisableBigBadAmbience);

        Bridge(pureBus.OnLittleDreamerTapped);
        Bridge(viewBus.OnPlantSpawned);

        Bridge(viewBus.OnLootEggTapped);
        Bridge(viewBus.OnLootEggOpened);
        Bridge(viewBus.OnLootEggShown);

        Bridge(viewBus.OnFruitGrew);
        Bridge(viewBus.OnMoodPanelMoodButtonClicked);
        Bridge(pureBus.OnConstellationFromTreasure);
        
        Bridge(viewBus.OnMoodBurst);

        Bridge(viewBus.OnGainedExperience);

        Bridge(pureBus.OnOnboardingIntroStart);
        Bridge(pureBus.OnOnboardingIntroComplete);

        Bridge(pureBus.OnSplashStarted);
        Bridge(pureBus.OnSplashEnded);

        Bridge(pureBus.OnMoodHighlighted);

        // Unlike Bridge, these calls are made in both modes and name events directly rather than
        // through a channel. OnGameStarted is the name Awake posts.
        RegisterEventSignature("OnGameStarted");
        RegisterEventSignature("OnRalratecStartsEatingAnimation", ReadMood);
        RegisterEventSignature("OnRalratecTappedAnimation");
        RegisterEventSignature("UI/Button");
        RegisterEventSignature("UI/AcceptTreasure");
        RegisterEventSignature("UI/GetTreasure");
    }

    void OnValidate()
    {
        // Unity calls OnValidate in the editor when inspector values change, so the flag acts as a
        // one-shot button.
        if (_pushToAddFabricEvents)
        {
            BridgeEvents();
            // The flag is cleared only after BridgeEvents, because every Bridge reads it. Clearing
            // it first would subscribe handlers instead of registering them, and leaving it set
            // would repeat the pass on each later validation.
            _pushToAddFabricEvents = false;
            Debug.Log("Added events to Fabric. Remember to save & apply Fabric prefab!", Fabric.EventManager.Instance);
        }
    }

    private static string GetSignature(object parmFunc)
    {
        return string.Empty;
    }

    private static string[] GetSignatureVariations(string signature)
    {
        // The signature is compared against the enum type name in angle brackets, so '<Mood>'
        // expands to every Mood member name and '<TileType>' to the fixed four. Anything else
        // yields one empty entry, so callers always get at least one variation.
        if (signature == ("<" + typeof(Mood).Name + ">"))
        {
            return Enum.GetNames(typeof(Mood));
        }
        if (signature == "<TileType>")
        {
            return new[] { "Ralratec", "Fruit", "Decoration", "Tree" };
        }
        return new string[] { string.Empty };
    }

    /// <summary>
    /// Null and empty both give an empty string, so an absent parameter adds nothing, while 'Tree'
    /// gives '/Tree'.
    /// </summary>
    private static string PrefixParam(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return string.Empty;
        }
        return "/" + param;
    }

    private static void FabricPost(string eventName, Transform position = null)
    {
        // With a Transform, the event is posted against its GameObject; otherwise Fabric gets only
        // the name.
        if (position != null)
        {
            Fabric.EventManager.Instance.PostEvent(eventName, position.gameObject);
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent(eventName);
        }
    }

    private static void RegisterEventSignature(Selrivia.Events.IChannel channel, object parmFunc1 = null, object parmFunc2 = null)
    {
        // Reduces a channel to its Name so both overloads share the string form.
        RegisterEventSignature(channel.Name, parmFunc1, parmFunc2);
    }

    private static void RegisterEventSignature(string channelName, object parmFunc1 = null, object parmFunc2 = null)
    {
    }

    private void Bridge(Selrivia.Events.Channel channel)
    {
        // In live mode, each publish on the channel posts its Name with no position.
        if (!_pushToAddFabricEvents)
        {
            channel.Subscribe(() =>
            {
                FabricPost(channel.Name);
            });
        }
        else
        {
            RegisterEventSignature(channel);
        }
    }

    private void Bridge<T>(Selrivia.Events.Channel<T> channel)
    {
        if (!_pushToAddFabricEvents)
        {
            // The argument is used only to find a position: a Transform or MonoBehaviour gives
            // one, and any other value posts without one.
            channel.Subscribe(param1 =>
            {
                FabricPost(channel.Name, GetTransform(param1));
            });
        }
        else
        {
            RegisterEventSignature(channel);
        }
    }

    private void Bridge<T, U>(Selrivia.Events.Channel<T, U> channel)
    {
        if (!_pushToAddFabricEvents)
        {
            // Only the first argument can supply a position; the second is ignored.
            channel.Subscribe((t, u) =>
            {
                FabricPost(channel.Name, GetTransform(t));
            });
        }
        else
        {
            RegisterEventSignature(channel);
        }
    }

    private void Bridge<T>(Selrivia.Events.Channel<T> channel, Func<T, string> read)
    {
        if (!_pushToAddFabricEvents)
        {
            channel.Subscribe(parm1 =>
            {
                // The read suffix forms the name, and no position is sent even if the argument is
                // a component.
                FabricPost(channel.Name + read(parm1));
            });
        }
        else
        {
            RegisterEventSignature(channel, read);
        }
    }

    private void Bridge<T, U>(Selrivia.Events.Channel<T, U> channel, Func<T, string> readParm1, Func<U, string> readParm2)
    {
        if (!_pushToAddFabricEvents)
        {
            channel.Subscribe((parm1, parm2) =>
            {
                // Both suffixes are appended in argument order, giving the name plus '/A' plus
                // '/B'.
                FabricPost(channel.Name + readParm1(parm1) + readParm2(parm2));
            });
        }
        else
        {
            RegisterEventSignature(channel, readParm1, readParm2);
        }
    }

    private Transform GetTransform<T>(T source)
    {
        // The value is boxed to object because C# rejects a direct cast from an unconstrained type
        // parameter to a class type.
        object tmp = source;

        // Transform is tested first because a Transform is a Component, not a MonoBehaviour, so
        // the second check would not catch it.
        if (source is Transform)
        {
            return source as Transform;
        }
        if (tmp is MonoBehaviour)
        {
            return ((MonoBehaviour) tmp).transform;
        }
        // Values such as enums or models fall through to null, which FabricPost treats as no
        // position.
        return null;
    }

    static Func<Mood, string> ReadMood = mood => "/" + mood;

    /// <summary>
    /// Reads the mood from the actor instead of taking a Mood argument, giving '/' plus its Mood.
    /// </summary>
    static Func<RalratecActor, string> ReadRalratecMood = ralratec => "/" + ralratec.Mood;

    /// <summary>
    /// The suffix is the type name minus 'Model', so a FruitModel gives '/Fruit'. Replace removes
    /// every occurrence of 'Model', not just a trailing one.
    /// </summary>
    static Func<Tile, string> ReadTileType = tile => "/" + tile.TileModel.GetType().ToString().Replace("Model", string.Empty);

    static Func<Tile, string> ReadTileMood = tile => "/" + tile.TileModel.Mood;
}
