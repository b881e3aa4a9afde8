// Stand-in for UnityEngine.Renderer (Unity engine): keeps its materials and flags, draws nothing.
using System.Runtime.CompilerServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        // Identity of the renderer whose own copies the materials are (Unity copies them on first use
        // of material/materials); 0 while they are the shared ones. A copy of the renderer made by
        // Instantiate does not own them, so it makes its own copies in turn.
        int _instancedBy;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new Material[] { value }; _instancedBy = 0; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instancedBy = 0; }
        }

        /// <summary>The renderer's own copy of its first material; a blank one when it has none.</summary>
        public Material material
        {
            get
            {
                Instance();
                if (_materials.Length == 0 || _materials[0] == null)
                {
                    Material[] copy = _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone();
                    copy[0] = new Material();
                    copy[0].name = "Default-Material (Instance)";
                    _materials = copy;
                }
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
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); _instancedBy = RuntimeHelpers.GetHashCode(this); }
        }

        void Instance()
        {
            if (_instancedBy == RuntimeHelpers.GetHashCode(this))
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
            _instancedBy = RuntimeHelpers.GetHashCode(this);
        }
    }
}
