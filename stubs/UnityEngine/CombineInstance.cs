// Stand-in for UnityEngine.CombineInstance (Unity engine): one mesh and its placement for Mesh.CombineMeshes.
namespace UnityEngine
{
    public struct CombineInstance
    {
        Matrix4x4? _transform;

        public Mesh mesh { get; set; }

        /// <summary>Where the mesh goes; identity unless set.</summary>
        public Matrix4x4 transform
        {
            get { return _transform ?? Matrix4x4.identity; }
            set { _transform = value; }
        }
    }
}
