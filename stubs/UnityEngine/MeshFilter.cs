// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh a renderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh _mesh;
        // True once _mesh is this filter's own copy (Unity copies the shared mesh on first use of mesh).
        bool _instanced;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; _instanced = false; }
        }

        /// <summary>This filter's own copy of its mesh, made from the shared one on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!_instanced)
                {
                    Mesh copy = _mesh != null ? Mesh.CopyOf(_mesh) : new Mesh();
                    copy.name = (_mesh != null ? _mesh.name : "") + " Instance";
                    _mesh = copy;
                    _instanced = true;
                }
                return _mesh;
            }
            set { _mesh = value; _instanced = true; }
        }
    }
}
