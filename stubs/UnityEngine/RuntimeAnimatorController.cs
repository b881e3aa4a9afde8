// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an Animator's controller asset, here also
// holding its state graph (Unity's AnimatorController), which the stand-in Animator runs each frame.
//
// Format: a Resources .asset file (e.g. src/Resources/Animators/Name.asset), referenced from a prefab's
// Animator as "runtimeAnimatorController": {"$asset": "Animators/Name"}:
// {"$type": "UnityEngine.RuntimeAnimatorController",
//  "layers": [{"name": "Base Layer", "defaultState": "Idle",
//    "anyState": [transition, ...],                          // taken from any state (checked first)
//    "states": [{"name": "Idle", "speed": 1,
//      "clip": {"length": 1, "loop": true,                    // seconds; a looping clip fires its events each loop
//               "events": [{"time": 0.5, "functionName": "F", "stringParameter": "", "floatParameter": 0, "intParameter": 0}]},
//      "behaviours": [{"$type": "SetBoolOnEnter", ...}],     // StateMachineBehaviours of the state
//      "transitions": [{"to": "Eat", "conditions": [{"parameter": "Eat", "mode": "If"}]},
//                      {"to": "Idle", "hasExitTime": true, "exitTime": 1}]}]}]}
// A transition is taken when all its conditions hold (modes If, IfNot, Equals, NotEqual, Greater, Less with
// "threshold") and, with hasExitTime, once the state's normalized time reaches exitTime; triggers in its
// conditions are then consumed. Transitions are instant (no blending).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public List<Layer> layers;

        public class Layer
        {
            public string name = "Base Layer";
            public string defaultState;
            public List<State> states;
            public List<Transition> anyState;

            internal State Find(string stateName)
            {
                if (states != null)
                    foreach (State s in states)
                        if (s.name == stateName) return s;
                return null;
            }
        }

        public class State
        {
            public string name;
            public float speed = 1f;
            public AnimationClip clip;
            public List<StateMachineBehaviour> behaviours;
            public List<Transition> transitions;
        }

        public class Transition
        {
            public string to;
            public bool hasExitTime;
            public float exitTime = 1f;
            public List<Condition> conditions;
        }

        public class Condition
        {
            public string parameter;
            /// <summary>If, IfNot (bools and triggers), Equals, NotEqual, Greater, Less (ints, against threshold).</summary>
            public string mode = "If";
            public float threshold;
        }
    }
}
