/*
 * Converts the mouse's screen position to 2D world coordinates through a camera, or to canvas
 * coordinates through the canvas's world camera. The z part of the world point is dropped.
 */
using UnityEngine;
using Sigh.UI;

namespace Sigh
{
	public static class Mouse2D
	{
		public static Vector2 Position()
		{
			return Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		
		public static Vector2 Position(Camera camera)
		{
			return camera.ScreenToWorldPoint(Input.mousePosition);
		}
		
		public static Vector2 CanvasMousePosition(RectTransform canvasTransform,Canvas canvas)
		{
			return Position(canvas.worldCamera).ToCanvasPosition(canvasTransform,canvas);
		}
	}
}
