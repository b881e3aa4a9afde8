// Stand-in for UnityEngine.Shader (Unity engine): a named shader and the table of property ids; compiles and runs nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        public Shader()
        {
        }

        /// <summary>The same id for the same name, for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                int id;
                if (!_ids.TryGetValue(name, out id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }

        /// <summary>The shader of that name; one is made the first time a name is asked for.</summary>
        public static Shader Find(string name)
        {
            lock (_found)
            {
                Shader shader;
                if (!_found.TryGetValue(name, out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    _found[name] = shader;
                }
                return shader;
            }
        }
    }
}
