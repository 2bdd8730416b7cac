/*
 * Replaces only the alpha of an Image's color, keeping its RGB channels.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtensions
{
    public static void SetAlpha(this Image image, float alpha) {
        Color color = image.color;
        image.color = new Color(color.r, color.g, color.b, alpha);
    }
}
