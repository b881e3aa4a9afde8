// Stand-in for PlayMaker's PlayMakerFSM component (PlayMaker): runs one Fsm from the frame loop; the FSM comes from the JSON in FsmJson or is built in code.
//
// FSM data format (the FsmJson field; loaded by HutongGames.PlayMaker.FsmJsonLoader):
// {
//   "name": "FSM",                        // the FsmName (ActionHelpers.GetGameObjectFsm finds FSMs by it); default "FSM"
//   "startState": "Idle",                 // default: the first state
//   "variables": {                        // name -> { "type", "value" }; type is Int, Float, Bool, String, Vector3, Enum or GameObject
//     "Mood":      { "type": "Enum", "enumType": "Mood", "value": "FeistyFury" },   // enumType: the enum's type name
//     "Cheer":     { "type": "Bool", "value": false },
//     "PetIndex":  { "type": "Int", "value": -1 },
//     "PetArea":   { "type": "String", "value": "" },
//     "NavPoint":  { "type": "Vector3", "value": [0, 0, 0] },
//     "Target":    { "type": "GameObject", "value": "." }   // "." = the owner, "A/B" = the owner's child at that path
//   },
//   "globalTransitions": { "Cheer": "CheerState" },       // event name -> state, taken from any state (before the state's own)
//   "states": [
//     { "name": "Idle",
//       "actions": [                                        // run in this order
//         { "action": "IfTracking",                         // the action's class name (or full name)
//           "ralratecGameObject": "owner",                  // FsmOwnerDefault: "owner" (or left out) = the owner, else a GameObject value as below
//           "trackedObjectType": { "variable": "trackedObjectType" },   // any Fsm* field: bound to the FSM variable of that name
//           "trackingRadius": 4.5,                          // or a literal: number, bool, string, [x, y, z] for FsmVector3
//           "trackingFruitEvent": "TrackFruit",             // FsmEvent field: the event's name; null or left out = no event
//           "trackingOtherEvent": null
//         },
//         { "action": "SendMoodFabricPlayEvent",
//           "mood": { "variable": "Mood" },
//           "playOnStatePhase": "OnEntry",                  // FsmEnum literal: member name (enum type from [ObjectType] on the field)
//           "eventNamePrefix": "Ralratec/" },
//         { "action": "IfTracking", "trackingRadius": { "none": true },  // {"none": true}: the field is None (IsNone)
//           "trackedObjectType": { "enumType": "RalratecActor+TrackingObject", "value": "Fruit" } },  // enum literal with its type
//         { "action": "SendEventOnEnter", "sendEvent": "Go",
//           "eventTarget": { "target": "GameObjectFSM", "gameObject": "Child", "fsmName": "FSM" } },  // FsmEventTarget: Self (default), GameObject or GameObjectFSM
//         { "action": "SendFabricEvent", "eventType": "PlaySound" }   // plain fields: JSON value of the field's type, enums by member name
//       ],
//       "transitions": { "FINISHED": "Walk", "TrackFruit": "LookAtFruit" }   // event name -> state; FINISHED is sent once all actions have finished
//     }
//   ]
// }
// Fields left out keep what the action's Reset gives them (Reset runs when the action is created);
// Fsm* fields still unset get a default value when the FSM initialises. A mistake in the data
// (unknown action, field, type, enum member or child path) throws a FormatException on load.
//
// In code: var fsm = new Fsm { StartState = "Idle" }; fsm.Variables.Add(new FsmBool("Cheer"));
// fsm.States.Add(new FsmState("Idle") { Actions = { new CheerAnimation { _cheerEvent = FsmEvent.GetFsmEvent("Go") } },
// Transitions = { ["Go"] = "Walk" } }); component.Fsm = fsm;  (an action field naming a variable:
// new FsmFloat { UseVariable = true, Name = "Speed" }).
using System.Runtime.CompilerServices;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Awake builds the FSM (from FsmJson unless one was given in code) and initialises it; Start
/// enters its start state; Update runs its active state's actions.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>The FSM's description (format at the top of this file).</summary>
    public string FsmJson;

    /// <summary>
    /// The running FSM of each component, kept outside its fields: Instantiate copies a stand-in's
    /// fields, and a copy must build its own FSM rather than share its original's.
    /// </summary>
    private static readonly ConditionalWeakTable<PlayMakerFSM, Runtime> _runtimes = new ConditionalWeakTable<PlayMakerFSM, Runtime>();

    private class Runtime
    {
        public Fsm Fsm;
        public bool Awake;
        /// <summary>The FsmJson the FSM was built from; null for an FSM given in code.</summary>
        public string BuiltFrom;
    }

    private Runtime State
    {
        get { return _runtimes.GetValue(this, _ => new Runtime()); }
    }

    /// <summary>
    /// Setting it after Awake initialises the new FSM at once; it starts on the next Update. An FSM
    /// built from FsmJson is built again if FsmJson changes before it starts (e.g. set just after
    /// AddComponent, whose Awake came first).
    /// </summary>
    public Fsm Fsm
    {
        get
        {
            Runtime state = State;
            string json = FsmJson ?? "";
            if (state.Fsm == null || (state.BuiltFrom != null && state.BuiltFrom != json && !state.Fsm.Started))
            {
                state.Fsm = json.Length == 0 ? new Fsm() : FsmJsonLoader.Load(json, gameObject);
                state.BuiltFrom = json;
                if (state.Awake)
                {
                    state.Fsm.Init(this);
                }
            }
            return state.Fsm;
        }
        set
        {
            Runtime state = State;
            state.Fsm = value;
            state.BuiltFrom = null;
            if (state.Awake)
            {
                value.Init(this);
            }
        }
    }

    public string FsmName
    {
        get { return Fsm.Name; }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    void Awake()
    {
        State.Awake = true;
        Fsm.Init(this);
    }

    void Start()
    {
        Fsm.Start();
    }

    void Update()
    {
        Fsm fsm = Fsm;
        if (!fsm.Started)
        {
            fsm.Start();
            return;
        }
        fsm.Update();
    }
}
