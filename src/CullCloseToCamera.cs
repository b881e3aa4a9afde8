using UnityEngine;

/// <summary>
/// Enable/Disable renderer when object is too close to camera.
/// </summary>
public class CullCloseToCamera : MonoBehaviour 
{
    /// <summary>
    /// Distance to camera.
    /// </summary>
    public float cullingDistance = 5f;

    /// <summary>
    /// Reference to the renderer this object holds.
    /// </summary>
    private MeshRenderer renderer;
	
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () 
    {
        // Without a MeshRenderer this stays null and Update does nothing.
        renderer = GetComponent<MeshRenderer>();
    }
	
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update () 
    {
        if(renderer) {
            // Strictly greater, so the mesh is hidden at exactly cullingDistance.
            renderer.enabled = ( Vector3.Distance(transform.position,Camera.main.transform.position) > cullingDistance );
        }
    }
}
