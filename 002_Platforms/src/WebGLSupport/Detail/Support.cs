/*
 * Computes the on-screen bounding rectangle of a UI element. It takes the element's four world
 * corners and projects them through a camera unless the canvas is screen-space overlay, then takes
 * the minimum and maximum on each axis.
 */
using UnityEngine;

namespace WebGLSupport.Detail
{
    public static class Support
    {
        public static Rect GetScreenCoordinates(RectTransform uiElement)
        {
            var worldCorners = new Vector3[4];
            uiElement.GetWorldCorners(worldCorners);
            var canvas = uiElement.GetComponentInParent<Canvas>();
            // True when the canvas is not in overlay mode; overlay canvases already place world
            // corners in screen pixels, so only other modes need projecting.
            bool isScreenSpaceOverlay = canvas.renderMode != RenderMode.ScreenSpaceOverlay;
            if (canvas && isScreenSpaceOverlay)
            {
                Camera camera = canvas.worldCamera;
            
                // Falls back to the main camera when the canvas has no world camera assigned.
                if (!camera)
                    camera = Camera.main;
            
                for (var i = 0; i < worldCorners.Length; i++)
                    worldCorners[i] = camera.WorldToScreenPoint(worldCorners[i]);
            }

            // Seeded with extreme values so the first corner always replaces them; corners with x
            // of 10 and 110 give x 10 and width 100.
            var minPos = new Vector3(float.MaxValue, float.MaxValue);
            var maxPos = new Vector3(float.MinValue, float.MinValue);

            for (var i = 0; i < worldCorners.Length; i++)
            {
                minPos.x = Mathf.Min(minPos.x, worldCorners[i].x);
                minPos.y = Mathf.Min(minPos.y, worldCorners[i].y);

                maxPos.x = Mathf.Max(maxPos.x, worldCorners[i].x);
                maxPos.y = Mathf.Max(maxPos.y, worldCorners[i].y);
            }

            return new Rect(minPos.x, minPos.y, maxPos.x - minPos.x, maxPos.y - minPos.y);
        }
    }
}
