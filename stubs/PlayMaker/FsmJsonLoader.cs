// Stand-in for PlayMaker's FSM asset loading (HutongGames.PlayMaker): builds an Fsm from the JSON description documented in PlayMakerFSM.cs.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public static class FsmJsonLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>
        /// Builds the FSM described by the JSON; GameObject paths are looked up under the owner.
        /// A mistake in the data (unknown type, field, enum member or child) throws a FormatException.
        /// </summary>
        public static Fsm Load(string json, GameObject owner)
        {
            JObject root = JObject.Parse(json);
            Fsm fsm = new Fsm();
            fsm.Name = (string)root["name"] ?? "FSM";
            fsm.StartState = (string)root["startState"];
            JObject variables = root["variables"] as JObject;
            if (variables != null)
            {
                foreach (JProperty variable in variables.Properties())
                {
                    fsm.Variables.Add(LoadVariable(variable.Name, (JObject)variable.Value, owner));
                }
            }
            ReadTransitions(root["globalTransitions"], fsm.GlobalTransitions);
            JArray states = root["states"] as JArray;
            if (states != null)
            {
                foreach (JObject stateSpec in states)
                {
                    FsmState state = new FsmState((string)stateSpec["name"]);
                    JArray actions = stateSpec["actions"] as JArray;
                    if (actions != null)
                    {
                        foreach (JObject actionSpec in actions)
                        {
                            state.Actions.Add(LoadAction(actionSpec, owner));
                        }
                    }
                    ReadTransitions(stateSpec["transitions"], state.Transitions);
                    fsm.States.Add(state);
                }
            }
            return fsm;
        }

        /// <summary>
        /// A type by full name ("Mood", "RalratecActor+TrackingObject" or "RalratecActor.TrackingObject")
        /// or, failing that, by short name, from the loaded assemblies.
        /// </summary>
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new FormatException("FSM data: a type name is missing");
            }
            lock (_types)
            {
                Type type;
                if (_types.TryGetValue(name, out type))
                {
                    return type;
                }
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    type = assembly.GetType(name) ?? assembly.GetType(name.Replace('.', '+'));
                    if (type != null)
                    {
                        break;
                    }
                }
                if (type == null)
                {
                    foreach (Assembly assembly in assemblies)
                    {
                        string assemblyName = assembly.GetName().Name;
                        if (assembly.IsDynamic || assemblyName.StartsWith("System") || assemblyName.StartsWith("Microsoft")
                            || assemblyName == "netstandard" || assemblyName == "mscorlib")
                        {
                            continue;
                        }
                        foreach (Type candidate in LoadableTypes(assembly))
                        {
                            if (candidate.Name == name)
                            {
                                type = candidate;
                                break;
                            }
                        }
                        if (type != null)
                        {
                            break;
                        }
                    }
                }
                if (type == null)
                {
                    throw new FormatException("FSM data: unknown type " + name);
                }
                _types[name] = type;
                return type;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }

        private static void ReadTransitions(JToken token, Dictionary<string, string> transitions)
        {
            JObject spec = token as JObject;
            if (spec == null)
            {
                return;
            }
            foreach (JProperty transition in spec.Properties())
            {
                transitions[transition.Name] = (string)transition.Value;
            }
        }

        private static NamedVariable LoadVariable(string name, JObject spec, GameObject owner)
        {
            string type = (string)spec["type"];
            NamedVariable variable;
            switch (type)
            {
                case "Int": variable = new FsmInt(name); break;
                case "Float": variable = new FsmFloat(name); break;
                case "Bool": variable = new FsmBool(name); break;
                case "String": variable = new FsmString(name); break;
                case "Vector3": variable = new FsmVector3(name); break;
                case "GameObject": variable = new FsmGameObject(name); break;
                case "Enum": variable = new FsmEnum(name, FindType((string)spec["enumType"])); break;
                default: throw new FormatException("FSM data: variable " + name + " has unknown type " + type);
            }
            JToken value = spec["value"];
            if (value != null)
            {
                SetLiteral(variable, value, null, owner);
            }
            return variable;
        }

        private static FsmStateAction LoadAction(JObject spec, GameObject owner)
        {
            Type type = FindType((string)spec["action"]);
            if (!typeof(FsmStateAction).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new FormatException("FSM data: " + type.FullName + " is not an action");
            }
            // The constructor runs Reset, so fields left out of the data keep their defaults.
            FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type, true);
            foreach (JProperty property in spec.Properties())
            {
                if (property.Name == "action")
                {
                    continue;
                }
                FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                {
                    throw new FormatException("FSM data: action " + type.Name + " has no field " + property.Name);
                }
                field.SetValue(action, ReadField(field, property.Value, owner));
            }
            return action;
        }

        private static object ReadField(FieldInfo field, JToken token, GameObject owner)
        {
            Type type = field.FieldType;
            if (type == typeof(FsmEvent))
            {
                return token.Type == JTokenType.Null ? null : FsmEvent.GetFsmEvent((string)token);
            }
            if (typeof(NamedVariable).IsAssignableFrom(type))
            {
                ObjectTypeAttribute objectType = field.GetCustomAttribute<ObjectTypeAttribute>();
                return ReadVariable(type, token, objectType == null ? null : objectType.ObjectType, owner);
            }
            if (type == typeof(FsmOwnerDefault))
            {
                return ReadOwnerDefault(token, owner);
            }
            if (type == typeof(FsmEventTarget))
            {
                return ReadEventTarget(token, owner);
            }
            if (type.IsEnum && token.Type == JTokenType.String)
            {
                return Enum.Parse(type, (string)token);
            }
            return token.ToObject(type);
        }

        /// <summary>{"variable": name} binds, {"none": true} is None, {"enumType": t, "value": v} or a bare value is a literal.</summary>
        private static NamedVariable ReadVariable(Type type, JToken token, Type enumType, GameObject owner)
        {
            NamedVariable variable = (NamedVariable)Activator.CreateInstance(type);
            JObject spec = token as JObject;
            if (spec != null)
            {
                if (spec["variable"] != null)
                {
                    variable.UseVariable = true;
                    variable.Name = (string)spec["variable"];
                    return variable;
                }
                if ((bool?)spec["none"] == true)
                {
                    variable.UseVariable = true;
                    return variable;
                }
                if (spec["enumType"] != null)
                {
                    enumType = FindType((string)spec["enumType"]);
                }
                token = spec["value"];
            }
            FsmEnum fsmEnum = variable as FsmEnum;
            if (fsmEnum != null && enumType != null)
            {
                fsmEnum.EnumType = enumType;
                fsmEnum.Value = (Enum)Enum.ToObject(enumType, 0);
            }
            if (token != null)
            {
                SetLiteral(variable, token, enumType, owner);
            }
            return variable;
        }

        private static void SetLiteral(NamedVariable variable, JToken token, Type enumType, GameObject owner)
        {
            if (variable is FsmVector3)
            {
                JArray xyz = (JArray)token;
                ((FsmVector3)variable).Value = new Vector3((float)xyz[0], (float)xyz[1], (float)xyz[2]);
            }
            else if (variable is FsmEnum)
            {
                FsmEnum fsmEnum = (FsmEnum)variable;
                Type type = enumType ?? fsmEnum.EnumType;
                if (token.Type == JTokenType.Null)
                {
                    return;
                }
                if (type == null)
                {
                    throw new FormatException("FSM data: enum value " + token + " has no enumType");
                }
                fsmEnum.Value = token.Type == JTokenType.Integer
                    ? (Enum)Enum.ToObject(type, (long)token)
                    : (Enum)Enum.Parse(type, (string)token);
            }
            else if (variable is FsmGameObject)
            {
                ((FsmGameObject)variable).Value = FindGameObject(owner, (string)token);
            }
            else if (variable is FsmString)
            {
                ((FsmString)variable).Value = (string)token;
            }
            else if (variable is FsmInt)
            {
                ((FsmInt)variable).Value = (int)token;
            }
            else if (variable is FsmFloat)
            {
                ((FsmFloat)variable).Value = (float)token;
            }
            else if (variable is FsmBool)
            {
                ((FsmBool)variable).Value = (bool)token;
            }
        }

        /// <summary>"." is the owner; any other path names a child of the owner, as Transform.Find takes it.</summary>
        private static GameObject FindGameObject(GameObject owner, string path)
        {
            if (path == null || owner == null)
            {
                return null;
            }
            if (path == ".")
            {
                return owner;
            }
            Transform child = owner.transform.Find(path);
            if (child == null)
            {
                throw new FormatException("FSM data: " + owner.name + " has no child " + path);
            }
            return child.gameObject;
        }

        /// <summary>Absent, null or "owner" is the owner; anything else is read as an FsmGameObject.</summary>
        private static FsmOwnerDefault ReadOwnerDefault(JToken token, GameObject owner)
        {
            if (token == null || token.Type == JTokenType.Null || (token.Type == JTokenType.String && (string)token == "owner"))
            {
                return new FsmOwnerDefault();
            }
            return new FsmOwnerDefault
            {
                OwnerOption = OwnerDefaultOption.SpecifyGameObject,
                GameObject = (FsmGameObject)ReadVariable(typeof(FsmGameObject), token, null, owner)
            };
        }

        private static FsmEventTarget ReadEventTarget(JToken token, GameObject owner)
        {
            JObject spec = token as JObject;
            if (spec == null)
            {
                return null;
            }
            FsmEventTarget eventTarget = new FsmEventTarget();
            if (spec["target"] != null)
            {
                eventTarget.target = (FsmEventTarget.EventTarget)Enum.Parse(typeof(FsmEventTarget.EventTarget), (string)spec["target"]);
            }
            eventTarget.gameObject = ReadOwnerDefault(spec["gameObject"], owner);
            if (spec["fsmName"] != null)
            {
                eventTarget.fsmName = (FsmString)ReadVariable(typeof(FsmString), spec["fsmName"], null, owner);
            }
            return eventTarget;
        }
    }
}
