// Stand-in for UnityEngine.Resources (Unity engine): loads the files under <build output>/Resources/:
// .txt/.csv/.json/.bytes/.html/.xml as TextAsset, .asset (JSON) as a ScriptableObject, .prefab (JSON) as a
// GameObject template kept outside the scene, .png/.jpg as Texture2D/Sprite placeholders, .wav/.ogg/.mp3 as AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_Text = { ".txt", ".csv", ".json", ".bytes", ".html", ".htm", ".xml" };
        static readonly string[] s_Image = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_Audio = { ".wav", ".ogg", ".mp3" };

        // Loaded assets by file and kind, so loading again gives the same object, as in Unity.
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The asset at path (relative to Resources, no extension) usable as systemTypeInstance, or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue; // names match in any case, as in Unity
                Object asset = LoadFile(file, systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        /// <summary>Every asset of the type in the folder and its subfolders.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return found.ToArray();
            string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                Object asset = LoadFile(file, systemTypeInstance);
                if (asset != null) found.Add(asset);
            }
            return found.ToArray();
        }

        internal static void ClearCache() { s_Cache.Clear(); }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(s_Text, ext) >= 0)
                return type.IsAssignableFrom(typeof(TextAsset)) ? Cached(file, "text", () => new TextAsset(File.ReadAllBytes(file)), name) : null;
            if (ext == ".asset")
            {
                Object asset = Cached(file, "asset", () => ReadAsset(file), name);
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (ext == ".prefab")
            {
                GameObject prefab = (GameObject)Cached(file, "prefab", () => PrefabReader.Read(file, name), name);
                if ((object)prefab == null) return null;
                if (type.IsInstanceOfType(prefab)) return prefab;
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            }
            if (Array.IndexOf(s_Image, ext) >= 0)
            {
                // Image files give a Sprite or Texture2D made without reading the file, so it has
                // none of the image's pixels or size, unlike Unity, which returns the imported
                // image.
                if (type == typeof(Sprite)) return Cached(file, "sprite", () => new Sprite(), name);
                return type.IsAssignableFrom(typeof(Texture2D)) ? Cached(file, "texture", () => new Texture2D(), name) : null;
            }
            if (Array.IndexOf(s_Audio, ext) >= 0)
                return type.IsAssignableFrom(typeof(AudioClip)) ? Cached(file, "audio", () => new AudioClip(), name) : null;
            return null;
        }

        static Object Cached(string file, string kind, Func<Object> load, string name)
        {
            string key = kind + "|" + file;
            if (s_Cache.TryGetValue(key, out Object asset) && Object.Alive(asset)) return asset;
            asset = load();
            if ((object)asset != null) asset.m_Name = name;
            s_Cache[key] = asset;
            return asset;
        }

        // A .asset file: {"$type": "GameConstants", "field": value, ...}.
        static Object ReadAsset(string file)
        {
            JObject json = JObject.Parse(File.ReadAllText(file));
            string typeName = (string)json["$type"];
            Type type = typeName == null ? null : SerializedData.FindType(typeName);
            if (type == null || !typeof(Object).IsAssignableFrom(type))
            {
                Debug.LogError("Resources: " + file + ": unknown \"$type\" " + typeName);
                return null;
            }
            Object asset = (Object)SerializedData.Create(type);
            asset.m_Name = Path.GetFileNameWithoutExtension(file);
            SerializedData.Fill(asset, json, null);
            if (asset is ScriptableObject so) Engine.ScriptableObjectCreated(so);
            return asset;
        }
    }

    /// <summary>Builds a prefab template from a .prefab file's JSON tree, outside the scene (no messages).</summary>
    internal sealed class PrefabReader
    {
        readonly GameObject m_Root;

        PrefabReader(GameObject root) { m_Root = root; }

        internal static GameObject Read(string file, string name)
        {
            JObject json = JObject.Parse(File.ReadAllText(file));
            bool building = GameObject.s_BuildingTemplate;
            GameObject.s_BuildingTemplate = true;
            try
            {
                List<KeyValuePair<Component, JObject>> fills = new List<KeyValuePair<Component, JObject>>();
                GameObject root = Build(json, null, name, fills);
                PrefabReader reader = new PrefabReader(root);
                foreach (KeyValuePair<Component, JObject> fill in fills) SerializedData.Fill(fill.Key, fill.Value, reader);
                return root;
            }
            finally
            {
                GameObject.s_BuildingTemplate = building;
            }
        }

        static GameObject Build(JObject json, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> fills)
        {
            GameObject go = new GameObject((string)json["name"] ?? defaultName);
            go.m_ActiveSelf = (bool?)json["active"] ?? true;
            go.layer = (int?)json["layer"] ?? 0;
            go.tag = (string)json["tag"] ?? "Untagged";
            if ((bool?)json["rect"] == true) go.AddComponent(SerializedData.FindType("UnityEngine.RectTransform"));
            if ((object)parent != null) go.m_Transform.SetParent(parent, false);
            if (json["transform"] is JObject pose) SerializedData.Fill(go.m_Transform, pose, null);

            // Components a [RequireComponent] added before the file names them are taken as the ones it names.
            HashSet<Component> named = new HashSet<Component>();
            if (json["components"] is JArray components)
            {
                foreach (JObject c in components)
                {
                    string typeName = (string)c["$type"];
                    Type type = typeName == null ? null : SerializedData.FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Resources: prefab " + defaultName + ": unknown component \"$type\" " + typeName);
                        continue;
                    }
                    Component component = null;
                    foreach (Component existing in go.m_Components)
                        if (existing.GetType() == type && !named.Contains(existing) && !(existing is Transform)) { component = existing; break; }
                    if ((object)component == null) component = go.AddComponent(type);
                    named.Add(component);
                    fills.Add(new KeyValuePair<Component, JObject>(component, c));
                }
            }
            if (json["children"] is JArray children)
                foreach (JObject child in children) Build(child, go.m_Transform, "GameObject", fills);
            return go;
        }

        /// <summary>{"$ref": "Child/Grandchild"} from the root ("" is the root), as a GameObject or the component fieldType (or "$component") asks for.</summary>
        internal object Resolve(string path, string componentType, Type fieldType)
        {
            Transform t = path.Length == 0 ? m_Root.m_Transform : m_Root.m_Transform.Find(path);
            if ((object)t == null)
            {
                Debug.LogWarning("Resources: prefab " + m_Root.name + " has no object '" + path + "'");
                return null;
            }
            Type want = componentType != null ? SerializedData.FindType(componentType) : fieldType;
            if (want == null || want.IsAssignableFrom(typeof(GameObject))) return t.m_GameObject;
            Component c = t.m_GameObject.GetComponent(want);
            if ((object)c == null) Debug.LogWarning("Resources: prefab object '" + path + "' has no " + want.Name);
            return c;
        }
    }
}
