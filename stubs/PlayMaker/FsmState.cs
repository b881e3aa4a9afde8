// Stand-in for PlayMaker's FsmState (HutongGames.PlayMaker): a named state with its actions and its transitions.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// A state: its actions run in list order; Transitions maps an event name to the name of the
    /// state that event leads to (FINISHED is sent when every action has finished).
    /// Example: new FsmState("Idle") { Actions = { new IfSelected() }, Transitions = { ["Selected"] = "Look" } }.
    /// </summary>
    public class FsmState
    {
        public FsmState(string name)
        {
            Name = name;
            Actions = new List<FsmStateAction>();
            Transitions = new Dictionary<string, string>();
        }

        public string Name { get; set; }

        public List<FsmStateAction> Actions { get; set; }

        public Dictionary<string, string> Transitions { get; set; }
    }
}
