// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): keeps its mesh, bounds and blend shape weights; skins nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> _blendShapeWeights;
        int _blendShapeWeightsOwner;
        Bounds? _localBounds;

        public Mesh sharedMesh { get; set; }

        /// <summary>Bounds in the renderer's space: those set, else the mesh's.</summary>
        public Bounds localBounds
        {
            get
            {
                if (_localBounds.HasValue)
                    return _localBounds.Value;
                return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
            set { _localBounds = value; }
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            OwnedTable.Writable(this, ref _blendShapeWeights, ref _blendShapeWeightsOwner)[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            float value;
            return _blendShapeWeights != null && _blendShapeWeights.TryGetValue(index, out value) ? value : 0f;
        }
    }
}
