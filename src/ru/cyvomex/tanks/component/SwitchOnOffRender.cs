/*
 * Turns every MaskableGraphic below this RectTransform on or off together, recursing through all
 * descendants but leaving any graphic on the object itself alone. The IsOnRender setter walks the
 * hierarchy only when the value changes, so graphics added or toggled elsewhere keep their state
 * until the next change. onRender and offRender are shortcuts for setting the property.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ru.cyvomex.tanks.component
{
    [RequireComponent(typeof(RectTransform))]
    public class SwitchOnOffRender : MonoBehaviour
    {
        private bool _isOnRender = true;

        public bool IsOnRender
        {
            get { return _isOnRender; }
            set
            {
                if (_isOnRender != value)
                {
                    _isOnRender = value;
                    setVisible((RectTransform) transform);
                }
            }
        }

        public void onRender()
        {
            IsOnRender = true;
        }

        public void offRender()
        {
            IsOnRender = false;
        }

        private void setVisible(RectTransform parent)
        {
            foreach (RectTransform child in parent)
            {
                MaskableGraphic graphic = child.GetComponent<MaskableGraphic>();
                if (graphic != null)
                {
                    if (_isOnRender != graphic.enabled)
                    {
                        graphic.enabled = _isOnRender;
                    }
                }

                setVisible(child);
            }
        }
    }
}
