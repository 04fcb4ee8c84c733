using UnityEngine;

namespace ru.cyvomex.tanks.utils {
    public class ScreenUtils {
        /// <summary>
        /// Viewport coordinates from 0 to 1 are scaled to pixels and divided by the canvas scale
        /// factor; e.g. x 0.5, width 1920, scale 2 gives 480.
        /// </summary>
        public static Vector2 toGUICoordinat(Canvas canvas, Vector3 worldPosition) {
            Vector3 screenPos = Camera.main.WorldToViewportPoint(worldPosition);
            return new Vector2(
                screenPos.x * Screen.width / canvas.scaleFactor,
                screenPos.y * Screen.height / canvas.scaleFactor);
        }
    }
}
