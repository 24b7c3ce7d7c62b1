/*
 * Static helpers: ToGuiTexture returns its input unchanged, and getxy maps a column and row to a
 * row-major index.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityExtensions {
    public static class ExtensionUtils {

        /// <summary>
        /// Converts Monochrome texture to GUITexture
        /// </summary>
        public static Texture2D ToGuiTexture(this Texture2D src) {
            return src;
        }

    /// <summary>
    /// With width 10, x 3 and y 2 give index 23.
    /// </summary>
    public static int getxy(int x, int y, int w) {
            return y * w + x;
        }



    }
}
