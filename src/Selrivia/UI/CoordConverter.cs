/*
 * Converts world or screen positions into canvas coordinates based on the canvas size.
 */
using UnityEngine;

namespace Selrivia.UI
{
	public class CoordConverter
	{
		public static Vector2 WorldPositionToCanvas(Camera camera, RectTransform canvasRect, Vector3 worldPosition)
		{
			var viewportPosition = (Vector2)camera.WorldToViewportPoint(worldPosition);

			// The result is measured from the canvas centre. For example, viewport x 0.75 on an
			// 800-wide canvas gives 600 - 400 = 200.
			var cx = viewportPosition.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f);
			var cy = viewportPosition.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f);

			return new Vector2(cx, cy);
		}

		public static Vector2 ScreenPositionToCanvas(RectTransform canvasRect, Vector3 screenPosition)
		{
			// Unlike the world conversion, this result is measured from the bottom-left corner,
			// with no centre shift.
			var cx = (screenPosition.x / Screen.width) * canvasRect.sizeDelta.x;
			var cy = (screenPosition.y / Screen.height) * canvasRect.sizeDelta.y;

			return new Vector2(cx, cy);
		}
	}
}
