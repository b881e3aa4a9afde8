/*
 * Applies a 0–100 sickness value to a tree's skinned mesh every LateUpdate, both as the first
 * blend shape's weight and as a 0–1 shader float. It also reports the tree's height from the mesh
 * bounds.
 */
using UnityEngine;

public class TreeRenderer : MonoBehaviour
{
    private SkinnedMeshRenderer _renderer;
    [Range(0, 100)] public float _sickness;
    private int _sicknessHash;

    private void Awake()
    {
        _sicknessHash = Shader.PropertyToID("_sickness");
    }

    public SkinnedMeshRenderer GetRenderer()
    {
        UpdateRenderer();
        return _renderer;
    }

    public void UpdateRenderer()
    {
        // Includes inactive children. Until this runs, _renderer is null and LateUpdate does
        // nothing.
        _renderer = GetComponentInChildren<SkinnedMeshRenderer>(true);
    }

    public float GetHeight()
    {
        UpdateRenderer();

        if (_renderer == null)
        {
            return 0.0f;
        }

        // The full height is twice the half-extent of the bounds in local space.
        return _renderer.localBounds.extents.y * 2.0f;
    }

    private void LateUpdate()
    {
        if (_renderer != null)
        {
            _renderer.SetBlendShapeWeight(0, _sickness);
            // Reading .material makes a per-renderer material copy. A sickness of 50 sends 0.5 to
            // the shader.
            _renderer.material.SetFloat(_sicknessHash, _sickness / 100f);
        }
    }
}
