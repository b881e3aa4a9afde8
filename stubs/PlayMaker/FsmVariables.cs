// Stand-in for PlayMaker's FsmVariables (HutongGames.PlayMaker): the named variables of one FSM.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmVariables
    {
        private readonly List<NamedVariable> _variables = new List<NamedVariable>();

        /// <summary>Adds a variable (its Name must be set); a variable of the same name is replaced.</summary>
        public void Add(NamedVariable variable)
        {
            _variables.RemoveAll(v => v.Name == variable.Name);
            _variables.Add(variable);
        }

        /// <summary>The variable of that name, or null.</summary>
        public NamedVariable Find(string name)
        {
            foreach (NamedVariable variable in _variables)
            {
                if (variable.Name == name)
                {
                    return variable;
                }
            }
            return null;
        }

        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }

        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }

        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }

        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }

        public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }

        public FsmEnum GetFsmEnum(string name) { return Get<FsmEnum>(name); }

        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }

        /// <summary>
        /// A missing variable (or one of another type) is reported, and a detached variable is
        /// handed back so that the caller's read or write goes nowhere.
        /// </summary>
        private T Get<T>(string name) where T : NamedVariable, new()
        {
            T variable = Find(name) as T;
            if (variable == null)
            {
                Debug.LogWarning("FSM has no " + typeof(T).Name + " variable named " + name);
                variable = new T { Name = name };
            }
            return variable;
        }
    }
}
