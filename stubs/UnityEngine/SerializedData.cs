// Stand-in for Unity's serializer (Unity engine): which fields a script keeps, copying them for Instantiate,
// and filling objects from the JSON of Resources .asset/.prefab files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class SerializedData
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        /// <summary>Whether the type is one of the stand-ins (engine or plug-ins) rather than the game's own.</summary>
        internal static bool IsStandIn(Type t) { return t.Assembly == s_Engine; }

        static bool IsCore(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
        }

        /// <summary>A new instance through its parameterless constructor (public or not), with Unity's defaults for the game's serialized fields.</summary>
        internal static object Create(Type type)
        {
            object o;
            try { o = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(type); }
            FillDefaults(o, 0);
            return o;
        }

        internal static IEnumerable<Type> RequiredComponents(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 != null) yield return r.m_Type0;
                if (r.m_Type1 != null) yield return r.m_Type1;
                if (r.m_Type2 != null) yield return r.m_Type2;
            }
        }

        /// <summary>The fields Unity would keep: for the game's types public or [SerializeField] fields of serializable
        /// types (not static, readonly or [NonSerialized]); for the stand-ins every instance field (they keep their state in them).</summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsStandIn(t)) { list.Add(f); continue; }
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            s_Fields[type] = list;
            return list;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Element types are checked the same way as the outer type, so arrays of arrays, lists
            // of lists and lists of arrays all pass as serializable here, unlike Unity, which
            // keeps no nested container types.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || IsSystem(t)) return false;
            return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Values copied (and built) as values rather than shared: serializable classes and the stand-ins' helper classes.
        static bool IsValueClass(Type t)
        {
            return !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
                && !t.IsArray && !IsSystem(t) && (IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false));
        }

        // .NET's own types (Dictionary, HashSet, ...) are marked [Serializable] but Unity keeps none of them.
        static bool IsSystem(Type t) { return t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System")); }

        /// <summary>Unity never leaves a serialized string, array, list or serializable class null; neither does this.</summary>
        static void FillDefaults(object o, int depth)
        {
            if (o == null || depth > MaxDepth || IsStandIn(o.GetType())) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) value = Activator.CreateInstance(t);
                else if (IsValueClass(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(o, value);
            }
        }

        // ---- copying (Instantiate) ----

        internal static void CopyFields(object source, object target, Func<Object, Object> remap)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), remap, 0));
        }

        static object CopyValue(object value, Func<Object, Object> remap, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > MaxDepth) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), remap, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, remap, depth + 1));
                return copy;
            }
            if (t.IsValueType)
            {
                if (IsStandIn(t)) return value;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(box, CopyValue(f.GetValue(value), remap, depth + 1));
                return box;
            }
            if (!IsValueClass(t)) return value;
            object clone = RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Declared))
                    f.SetValue(clone, CopyValue(f.GetValue(value), remap, depth + 1));
            return clone;
        }

        // ---- JSON (Resources) ----

        /// <summary>A type by full name (e.g. "UnityEngine.UI.Image") or, failing that, by its plain name, in any loaded assembly.</summary>
        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = a.GetType(name);
                if (found != null) break;
            }
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null && t.Name == name) { found = t; break; }
                    if (found != null) break;
                }
            }
            if (found != null) s_Types[name] = found;
            return found;
        }

        /// <summary>Sets the members named in json on target: serialized fields (for the stand-ins also settable properties).
        /// prefab resolves {"$ref": ...} inside a prefab; it is null for .asset files.</summary>
        internal static void Fill(object target, JObject json, PrefabReader prefab)
        {
            Type type = target.GetType();
            foreach (JProperty p in json.Properties())
            {
                if (p.Name.StartsWith("$")) continue;
                if (p.Name == "enabled" && target is Behaviour behaviour)
                {
                    behaviour.m_Enabled = (bool)p.Value;
                    continue;
                }
                // Members are matched by their exact field name only, so a [FormerlySerializedAs]
                // old name in the JSON is not found, unlike Unity, which also reads a value stored
                // under that old name.
                FieldInfo field = Fields(type).Find(f => f.Name == p.Name);
                if (field != null)
                {
                    field.SetValue(target, Convert(p.Value, field.FieldType, prefab));
                    continue;
                }
                PropertyInfo prop = IsStandIn(type) ? FindProperty(type, p.Name) : null;
                if (prop != null) prop.SetValue(target, Convert(p.Value, prop.PropertyType, prefab));
                else Debug.LogWarning("Resources: " + type.FullName + " has no serialized field '" + p.Name + "'");
            }
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Declared);
                if (p != null && p.GetIndexParameters().Length == 0 && p.SetMethod != null) return p;
            }
            return null;
        }

        static readonly string[] s_Xyzw = { "x", "y", "z", "w" };
        static readonly string[] s_Rgba = { "r", "g", "b", "a" };
        static readonly string[] s_Rect = { "x", "y", "width", "height" };

        internal static object Convert(JToken token, Type type, PrefabReader prefab)
        {
            if (token == null || token.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            JObject obj = token as JObject;
            if (obj != null && obj["$asset"] != null) return LoadAsset((string)obj["$asset"], type);
            if (obj != null && obj["$ref"] != null)
            {
                if (prefab != null) return prefab.Resolve((string)obj["$ref"], (string)obj["$component"], type);
                Debug.LogWarning("Resources: a $ref outside a prefab: " + obj);
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type) && (obj == null || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))) // an asset (clip, behaviour) may be written inline
            {
                Debug.LogWarning("Resources: a " + type.Name + " reference must be {\"$asset\": ...} or {\"$ref\": ...}: " + token);
                return null;
            }
            if (type == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString();
            if (type.IsEnum)
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (long)token);
            if (type.IsPrimitive) return token.ToObject(type);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JArray items = (JArray)token;
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], element, prefab), i);
                return array;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in (JArray)token) list.Add(Convert(item, element, prefab));
                return list;
            }
            if (type == typeof(AnimationCurve))
            {
                List<Keyframe> keys = new List<Keyframe>();
                foreach (JToken k in (JArray)((obj ?? new JObject())["keys"] ?? new JArray()))
                    keys.Add(new Keyframe((float?)k["time"] ?? 0f, (float?)k["value"] ?? 0f, (float?)k["inTangent"] ?? 0f, (float?)k["outTangent"] ?? 0f));
                return new AnimationCurve(keys.ToArray());
            }
            if (token is JArray values && type.IsValueType)
            {
                object box = Activator.CreateInstance(type);
                string[] names = FindProperty(type, "width") != null ? s_Rect
                    : type.GetField("r") != null ? s_Rgba : s_Xyzw;
                JObject named = new JObject();
                for (int i = 0; i < values.Count && i < names.Length; i++) named[names[i]] = values[i];
                Fill(box, named, prefab);
                return box;
            }
            if (obj != null)
            {
                Type actual = type;
                if (obj["$type"] != null)
                {
                    actual = FindType((string)obj["$type"]);
                    if (actual == null || !type.IsAssignableFrom(actual))
                    {
                        Debug.LogWarning("Resources: unknown type " + obj["$type"]);
                        return null;
                    }
                }
                if (!actual.IsValueType && (actual.IsAbstract || actual.IsInterface))
                {
                    Debug.LogWarning("Resources: " + actual.Name + " is abstract; give a \"$type\"");
                    return null;
                }
                object instance = actual.IsValueType ? Activator.CreateInstance(actual) : Create(actual);
                Fill(instance, obj, prefab);
                return instance;
            }
            return token.ToObject(type);
        }

        static object LoadAsset(string path, Type type)
        {
            if (path.StartsWith("Resources/")) path = path.Substring("Resources/".Length);
            Object asset = Resources.Load(path, typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (asset != null && !type.IsInstanceOfType(asset)) return null;
            if (asset == null) Debug.LogWarning("Resources: no asset '" + path + "' for a " + type.Name);
            return asset;
        }
    }
}
