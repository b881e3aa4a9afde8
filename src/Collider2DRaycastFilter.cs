/*
 * Limits UI hit testing to the shape of a 2D collider. A screen point counts only if it projects
 * onto the RectTransform's plane and the resulting world point lies inside the attached
 * Collider2D.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[RequireComponent(typeof(RectTransform), typeof(Collider2D))]
public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
	private Collider2D myCollider;
	private RectTransform rectTransform;
	
	void Awake()
	{
		myCollider = GetComponent<Collider2D>();
		rectTransform = GetComponent<RectTransform>();
	}
	
	public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
	{
		Vector3 worldPos = Vector3.zero;
		bool result = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPos);
		// If the point can't be projected onto the rect's plane, the hit is rejected without
		// testing the collider.
		if(result)
		{
			result = myCollider.OverlapPoint(worldPos);
		}
		return result;
	}
}
