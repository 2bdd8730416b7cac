/*
 * Sets only the alpha of a sprite renderer's tint and keeps its red, green and blue.
 */
using UnityEngine;

namespace Sigh
{
	public static class SpriteRendererExtensions
	{
		public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
		{
			var color = spriteRenderer.color;
			spriteRenderer.color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
