// Stand-in for PlayMaker's FsmStateAction (HutongGames.PlayMaker): base of the actions a state runs.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// An action of a state. Its FSM calls Awake once when it initialises, then OnEnter when the
    /// state is entered, OnUpdate every frame until the action calls Finish, and OnExit when the
    /// state is left. Reset runs when the action is created (as when it is added in the editor),
    /// so it gives the fields their defaults before the FSM's data or the builder sets them.
    /// </summary>
    public abstract class FsmStateAction
    {
        protected FsmStateAction()
        {
            Reset();
        }

        /// <summary>The FSM this action runs in.</summary>
        public Fsm Fsm { get; internal set; }

        /// <summary>The state that holds this action.</summary>
        public FsmState State { get; internal set; }

        /// <summary>The GameObject of the FSM's owner.</summary>
        public GameObject Owner
        {
            get { return Fsm == null ? null : Fsm.GameObject; }
        }

        /// <summary>Set by Finish; cleared each time the state is entered.</summary>
        public bool Finished { get; internal set; }

        /// <summary>Stops OnUpdate calls until the state is entered again.</summary>
        public void Finish()
        {
            Finished = true;
        }

        public virtual void Reset() { }

        public virtual void Awake() { }

        public virtual void OnEnter() { }

        public virtual void OnUpdate() { }

        public virtual void OnExit() { }
    }
}
