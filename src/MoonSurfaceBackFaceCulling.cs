/*
 * Hides child renderers whose footprint faces away from the main camera. On the first LateUpdate
 * with children, Init caches every child renderer and four world-space corners of its mesh bounds.
 * Each later frame enables a renderer if any of its corners passes the view test. Corners and the
 * renderer list are taken once, so children added or moved afterwards are not reflected.
 */
using UnityEngine;

public class MoonSurfaceBackFaceCulling : MonoBehaviour
{
	SubRenderer[] _childRenderers;

	void Init()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		_childRenderers = new SubRenderer[renderers.Length];
		for (int i = 0; i < _childRenderers.Length; i++)
		{
			SubRenderer subRenderer = new SubRenderer { Renderer = renderers[i] };
			_childRenderers[i] = subRenderer;
			Bounds bounds = subRenderer.Renderer.GetComponent<MeshFilter>().sharedMesh.bounds;
			Transform rendererTransform = subRenderer.Renderer.transform;
			// Corners lie at the bounds' centre height, one per x/z extent sign combination.
			subRenderer.Corners = new Vector3[] {
				rendererTransform.TransformPoint(bounds.center + new Vector3(bounds.extents.x, 0, bounds.extents.z)),
				rendererTransform.TransformPoint(bounds.center + new Vector3(-bounds.extents.x, 0, bounds.extents.z)),
				rendererTransform.TransformPoint(bounds.center + new Vector3(bounds.extents.x, 0, -bounds.extents.z)),
				rendererTransform.TransformPoint(bounds.center + new Vector3(-bounds.extents.x, 0, -bounds.extents.z))
			};
		}
	}

	void LateUpdate()
	{
		if (transform.childCount == 0)
			return;

		if (_childRenderers == null)
			Init();

		Vector3 viewDirection = Camera.main.transform.forward.normalized;
		for (int i = 0; i < _childRenderers.Length; i++)
		{
			SubRenderer subRenderer = _childRenderers[i];
			bool visible = false;
			for (int j = 0; j < subRenderer.Corners.Length; j++)
			{
				// Corners are world positions, not unit vectors, so the test depends on distance
				// from the world origin. With forward (0,0,1), a corner at (0,0,-10) gives -10 and
				// shows, while one at (0,0,10) gives 10 and does not.
				visible |= Vector3.Dot(viewDirection, subRenderer.Corners[j]) < 0.5f;
			}
			subRenderer.Renderer.enabled = visible;
		}
	}

	void OnDrawGizmosSelected()
	{
		if (_childRenderers == null)
			return;

		Matrix4x4 previousMatrix = Gizmos.matrix;
		foreach (SubRenderer subRenderer in _childRenderers)
		{
			// Draws each cached renderer's mesh bounds in its own position and rotation, ignoring
			// scale, then restores the previous gizmo matrix.
			Gizmos.matrix = Matrix4x4.TRS(subRenderer.Renderer.transform.position, subRenderer.Renderer.transform.rotation, Vector3.one);
			Bounds bounds = subRenderer.Renderer.GetComponent<MeshFilter>().sharedMesh.bounds;
			Gizmos.DrawWireCube(bounds.center, bounds.size);
			Gizmos.DrawRay(Vector3.up * 8, Vector3.up);
		}
		Gizmos.matrix = previousMatrix;
	}

	class SubRenderer
	{
		public Renderer Renderer;
		public Vector3[] Corners;
	}
}
