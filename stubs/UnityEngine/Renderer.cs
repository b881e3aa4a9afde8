// Stand-in for UnityEngine.Renderer (Unity engine): keeps its materials and flags, draws nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        // True once the materials are this renderer's own copies (Unity instantiates them on first
        // use of material/materials).
        bool _instanced;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new Material[] { value }; _instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = false; }
        }

        /// <summary>The renderer's own copy of its first material; a blank one when it has none.</summary>
        public Material material
        {
            get
            {
                if (_materials.Length == 0 || _materials[0] == null)
                {
                    Material blank = new Material();
                    blank.name = "Default-Material (Instance)";
                    Material[] copy = _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone();
                    copy[0] = blank;
                    _materials = copy;
                }
                Instance();
                return _materials[0];
            }
            set
            {
                Instance();
                Material[] copy = _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone();
                copy[0] = value;
                _materials = copy;
            }
        }

        /// <summary>The renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get { Instance(); return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instanced = true; }
        }

        void Instance()
        {
            if (_instanced)
                return;
            Material[] copy = new Material[_materials.Length];
            for (int i = 0; i < copy.Length; i++)
            {
                if (_materials[i] != null)
                {
                    copy[i] = new Material(_materials[i]);
                    copy[i].name = _materials[i].name + " (Instance)";
                }
            }
            _materials = copy;
            _instanced = true;
        }
    }
}
