/*
 * Hides the UI graphics of scrolled content that lie outside a vertical window, so fewer of them
 * render. When this object's anchoredPosition.y differs from the last value seen, Update walks all
 * descendants, summing anchoredPosition.y down the hierarchy, and enables each MaskableGraphic
 * only when its span fits the window. setActive pauses or resumes this tracking. setRender forces
 * every graphic off, or returns them to the window rule.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ru.cyvomex.tanks.component
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRectOptimization : MonoBehaviour
    {
        private bool isNotActive = false;

        private GameObject me;

        /// <summary>
        /// NaN equals no float, so the next Update always re-evaluates.
        /// </summary>
        private float lastPositionY = float.NaN;

        private float minYToScreen;

        private float screenHeight;

        private bool isDisableRender;

        private void Start()
        {
            me = gameObject;
            minYToScreen = -1000.0f;
        }

        private void Update()
        {
            if (isNotActive)
            {
                return;
            }

            RectTransform parent = (RectTransform) me.transform;
            float currentPositionY = parent.anchoredPosition.y;
            if (currentPositionY == lastPositionY)
            {
                return;
            }

            lastPositionY = currentPositionY;
            switchRender(parent, parent.anchoredPosition.y, minYToScreen, 0.0f);
        }

        public void setActive(bool isActive)
        {
            isNotActive = !isActive;
            lastPositionY = float.NaN;
        }

        public void setRender(bool isRender)
        {
            isDisableRender = !isRender;
            if (me == null)
            {
                return;
            }

            RectTransform parent = (RectTransform) me.transform;
            switchRender(parent, parent.anchoredPosition.y, minYToScreen, 0.0f);
        }

        private void switchRender(RectTransform parent, float parentPositionY, float minY, float maxY)
        {
            foreach (RectTransform child in parent)
            {
                MaskableGraphic graphic = child.GetComponent<MaskableGraphic>();
                float positionY = parentPositionY + child.anchoredPosition.y;
                float sizeY = positionY - child.sizeDelta.y;
                if (graphic != null)
                {
                    // Shown when the bottom edge (position minus height) is at or below 0 and the
                    // top is above minY, which is -1000. With height 100, position -150 gives a
                    // bottom of -250 and is shown; position 200 gives a bottom of 100 and is
                    // hidden.
                    bool visible = !isDisableRender && (sizeY <= maxY && positionY > minY);
                    if (visible != graphic.enabled)
                    {
                        graphic.enabled = visible;
                    }
                }

                switchRender(child, positionY, minY, maxY);
            }
        }
    }
}
