/*
 * When the object is selected in the editor, draws a debug ray from every vertex of each child
 * mesh along that vertex's normal, both converted from mesh-local to world space.
 */
using UnityEngine;

public class DrawGizmoNormals : MonoBehaviour
{

    void OnDrawGizmosSelected()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in meshFilters)
        {
            if (meshFilter.sharedMesh != null)
            {
                for (int i = 0; i < meshFilter.sharedMesh.vertices.Length; i++)
                {
                    Debug.DrawRay(meshFilter.transform.TransformPoint(meshFilter.sharedMesh.vertices[i]), meshFilter.transform.TransformVector(meshFilter.sharedMesh.normals[i]));
                }
            }
        }
    }
}
