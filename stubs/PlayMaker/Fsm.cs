// Stand-in for PlayMaker's Fsm (HutongGames.PlayMaker): a small finite-state-machine runtime: states with actions, events routed along state and global transitions, named variables.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// One state machine. Build it in code (add FsmState objects to States, name-to-state entries
    /// to GlobalTransitions, variables to Variables) or load it from JSON (see PlayMakerFSM).
    ///
    /// Running: Init binds the actions to the FSM (fields naming a variable are replaced by that
    /// variable, owner-default fields get the owner) and calls every action's Awake. Start enters
    /// the start state (StartState, or the first state). Update calls OnUpdate on the active
    /// state's unfinished actions. Entering a state calls OnEnter on each action in order; once all
    /// of a state's actions have finished, the state sends itself FINISHED (once per entry).
    ///
    /// Events: an event is followed through a global transition of that name first, otherwise
    /// through the active state's transition; with neither it is ignored. Leaving a state calls
    /// OnExit on all its actions, then the next state is entered. An event sent while actions run
    /// (from OnEnter/OnUpdate/OnExit or from code they call) is queued: the remaining actions of
    /// that round are skipped and the queue is worked off, in order, as soon as the running action
    /// returns. An event sent to an FSM not yet started starts it first.
    /// </summary>
    public class Fsm
    {
        /// <summary>State changes allowed in one run before the FSM is taken to be looping.</summary>
        public const int MaxLoopCount = 1000;

        private readonly Queue<string> _queued = new Queue<string>();
        private bool _processing;
        private bool _finishedSent;

        public Fsm()
        {
            Name = "FSM";
            States = new List<FsmState>();
            GlobalTransitions = new Dictionary<string, string>();
            Variables = new FsmVariables();
        }

        public string Name { get; set; }

        /// <summary>Name of the state entered on Start; null means the first state.</summary>
        public string StartState { get; set; }

        public List<FsmState> States { get; set; }

        /// <summary>Event name to state name, taken from whatever state is active.</summary>
        public Dictionary<string, string> GlobalTransitions { get; set; }

        public FsmVariables Variables { get; set; }

        /// <summary>The component that runs this FSM (set by Init).</summary>
        public MonoBehaviour Owner { get; private set; }

        public GameObject GameObject
        {
            get { return Owner == null ? null : Owner.gameObject; }
        }

        public bool Initialized { get; private set; }

        public bool Started { get; private set; }

        public FsmState ActiveState { get; private set; }

        /// <summary>Name of the active state, empty before Start.</summary>
        public string ActiveStateName
        {
            get { return ActiveState == null ? "" : ActiveState.Name; }
        }

        public FsmState GetState(string name)
        {
            return States.Find(s => s.Name == name);
        }

        public FsmBool GetFsmBool(string name)
        {
            return Variables.GetFsmBool(name);
        }

        /// <summary>The owner for a UseOwner field, otherwise the specified GameObject; null for a null field.</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
            {
                return GameObject;
            }
            return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
        }

        /// <summary>Binds the actions to this FSM and its owner, then calls their Awake. Runs once.</summary>
        public void Init(MonoBehaviour owner)
        {
            if (Initialized)
            {
                return;
            }
            Initialized = true;
            Owner = owner;
            foreach (FsmState state in States)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    action.Fsm = this;
                    action.State = state;
                    BindFields(action);
                }
            }
            foreach (FsmState state in States)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    action.Awake();
                }
            }
        }

        /// <summary>Enters the start state. Runs once.</summary>
        public void Start()
        {
            if (Started)
            {
                return;
            }
            Init(Owner);
            Started = true;
            FsmState start = StartState != null ? GetState(StartState) : (States.Count > 0 ? States[0] : null);
            if (start == null)
            {
                Debug.LogError("FSM " + Name + " has no start state " + StartState);
                return;
            }
            Run(() => SwitchTo(start));
        }

        /// <summary>One frame: OnUpdate of the active state's unfinished actions.</summary>
        public void Update()
        {
            if (ActiveState == null)
            {
                return;
            }
            FsmState state = ActiveState;
            Run(() => RunActions(state, a => a.OnUpdate(), true));
        }

        public void Event(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }
            if (!Started)
            {
                Start();
            }
            // With nothing queued the event is weighed against the active state now; behind
            // other events it is weighed when its turn comes.
            if (_queued.Count == 0 && FindTarget(eventName) == null)
            {
                return;
            }
            _queued.Enqueue(eventName);
            if (!_processing)
            {
                Run(() => { });
            }
        }

        /// <summary>A null event is ignored.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        /// <summary>Sends to this FSM when the target is null or Self, otherwise to the FSMs on the target GameObject.</summary>
        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (fsmEvent == null)
            {
                return;
            }
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            GameObject target = GetOwnerDefaultTarget(eventTarget.gameObject);
            if (target == null)
            {
                return;
            }
            foreach (PlayMakerFSM component in target.GetComponents<PlayMakerFSM>())
            {
                if (eventTarget.target == FsmEventTarget.EventTarget.GameObject
                    || (eventTarget.fsmName != null && component.FsmName == eventTarget.fsmName.Value))
                {
                    component.Fsm.Event(fsmEvent);
                }
            }
        }

        /// <summary>Does the work, then follows the queued events one by one.</summary>
        private void Run(Action work)
        {
            if (_processing)
            {
                work();
                return;
            }
            _processing = true;
            try
            {
                work();
                int changes = 0;
                while (_queued.Count > 0)
                {
                    FsmState target = FindTarget(_queued.Dequeue());
                    if (target == null)
                    {
                        continue;
                    }
                    if (++changes > MaxLoopCount)
                    {
                        Debug.LogError("FSM " + Name + " changed state " + MaxLoopCount + " times in a row; stopped in " + ActiveStateName);
                        _queued.Clear();
                        break;
                    }
                    SwitchTo(target);
                }
            }
            catch
            {
                _queued.Clear();
                throw;
            }
            finally
            {
                _processing = false;
            }
        }

        private FsmState FindTarget(string eventName)
        {
            string stateName;
            if (!GlobalTransitions.TryGetValue(eventName, out stateName)
                && (ActiveState == null || !ActiveState.Transitions.TryGetValue(eventName, out stateName)))
            {
                return null;
            }
            FsmState state = GetState(stateName);
            if (state == null)
            {
                Debug.LogError("FSM " + Name + ": event " + eventName + " leads to unknown state " + stateName);
            }
            return state;
        }

        private void SwitchTo(FsmState state)
        {
            if (ActiveState != null)
            {
                foreach (FsmStateAction action in ActiveState.Actions)
                {
                    action.OnExit();
                }
            }
            ActiveState = state;
            _finishedSent = false;
            foreach (FsmStateAction action in state.Actions)
            {
                action.Finished = false;
            }
            RunActions(state, a => a.OnEnter(), false);
        }

        /// <summary>Calls each action in turn until an event is queued; then checks whether all have finished.</summary>
        private void RunActions(FsmState state, Action<FsmStateAction> call, bool skipFinished)
        {
            foreach (FsmStateAction action in state.Actions)
            {
                if (skipFinished && action.Finished)
                {
                    continue;
                }
                call(action);
                if (_queued.Count > 0)
                {
                    return;
                }
            }
            if (!_finishedSent && state.Actions.TrueForAll(a => a.Finished))
            {
                _finishedSent = true;
                Event(FsmEvent.FinishedName);
            }
        }

        /// <summary>
        /// Gives every public Fsm* field of the action its runtime object: a field naming a
        /// variable becomes that variable, a missing field a default value (an FsmEnum field with
        /// [ObjectType] holds that enum's zero value), a UseOwner field the owner.
        /// </summary>
        private void BindFields(FsmStateAction action)
        {
            foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                object value = field.GetValue(action);
                if (typeof(NamedVariable).IsAssignableFrom(type))
                {
                    field.SetValue(action, BindVariable((NamedVariable)value, type, field));
                }
                else if (type == typeof(FsmOwnerDefault))
                {
                    field.SetValue(action, BindOwnerDefault((FsmOwnerDefault)value));
                }
                else if (type == typeof(FsmEventTarget) && value != null)
                {
                    FsmEventTarget eventTarget = (FsmEventTarget)value;
                    eventTarget.gameObject = BindOwnerDefault(eventTarget.gameObject);
                    eventTarget.fsmName = (FsmString)BindVariable(eventTarget.fsmName, typeof(FsmString), null);
                }
            }
        }

        private NamedVariable BindVariable(NamedVariable value, Type type, FieldInfo field)
        {
            if (value == null)
            {
                if (type.IsAbstract)
                {
                    return null;
                }
                value = (NamedVariable)Activator.CreateInstance(type);
                FsmEnum fsmEnum = value as FsmEnum;
                ObjectTypeAttribute objectType = field == null ? null : field.GetCustomAttribute<ObjectTypeAttribute>();
                if (fsmEnum != null && objectType != null && objectType.ObjectType.IsEnum)
                {
                    fsmEnum.Value = (Enum)Enum.ToObject(objectType.ObjectType, 0);
                }
                return value;
            }
            if (!value.UseVariable || string.IsNullOrEmpty(value.Name))
            {
                return value;
            }
            NamedVariable variable = Variables.Find(value.Name);
            if (variable == null || !type.IsInstanceOfType(variable))
            {
                Debug.LogError("FSM " + Name + " has no " + type.Name + " variable named " + value.Name);
                return value;
            }
            return variable;
        }

        private FsmOwnerDefault BindOwnerDefault(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                ownerDefault = new FsmOwnerDefault();
            }
            if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
            {
                ownerDefault.GameObject = new FsmGameObject { Value = GameObject };
            }
            else
            {
                ownerDefault.GameObject = (FsmGameObject)BindVariable(ownerDefault.GameObject, typeof(FsmGameObject), null);
            }
            return ownerDefault;
        }
    }
}
