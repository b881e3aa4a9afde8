// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh a renderer would draw.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh _mesh;
        // Identity of the filter whose own copy _mesh is (Unity copies the shared mesh on first use of
        // mesh); 0 while it is the shared one.
        int _instancedBy;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; _instancedBy = 0; }
        }

        /// <summary>This filter's own copy of its mesh, made from the shared one on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (_instancedBy != RuntimeHelpers.GetHashCode(this))
                {
                    Mesh copy = _mesh != null ? Mesh.CopyOf(_mesh) : new Mesh();
                    copy.name = (_mesh != null ? _mesh.name : "") + " Instance";
                    _mesh = copy;
                    _instancedBy = RuntimeHelpers.GetHashCode(this);
                }
                return _mesh;
            }
            set { _mesh = value; _instancedBy = RuntimeHelpers.GetHashCode(this); }
        }
    }
}
