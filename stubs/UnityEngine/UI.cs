// Stand-in for Unity's UnityEngine.UI components (nothing is drawn): Graphic, Text and Image keep their content and
// colour; Slider keeps a clamped value and raises onValueChanged when it changes, and can be dragged by the host's
// touches (Unity's event system) along its track.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        // Stand-in-only: the track's size in world units (Unity's RectTransform), centred on the slider.
        public Vector2 size;

        private static Slider dragged;

        /// <summary>
        /// Stand-in-only, for the host's touch input: a finger going down on a visible slider's track takes that
        /// slider and sets its value from where the finger lies along the track; false when no slider is there.
        /// </summary>
        public static bool PointerDown(Vector2 worldPoint)
        {
            dragged = null;
            foreach (Slider slider in Object.FindObjectsOfType<Slider>())
            {
                Vector3 half = Vector3.Scale(slider.size, slider.transform.lossyScale) / 2f;
                Vector3 centre = slider.transform.position;
                if (slider.isActiveAndEnabled && Mathf.Abs(worldPoint.x - centre.x) <= half.x && Mathf.Abs(worldPoint.y - centre.y) <= half.y)
                {
                    dragged = slider;
                }
            }
            return PointerMove(worldPoint);
        }

        /// <summary>
        /// Stand-in-only: the finger that took a slider moves; false when no slider was taken.
        /// </summary>
        public static bool PointerMove(Vector2 worldPoint)
        {
            if (dragged == null)
            {
                return false;
            }
            float width = dragged.size.x * dragged.transform.lossyScale.x;
            float along = Mathf.Clamp01((worldPoint.x - dragged.transform.position.x) / width + 0.5f);
            dragged.value = dragged.m_MinValue + (dragged.m_MaxValue - dragged.m_MinValue) * along;
            return true;
        }

        /// <summary>
        /// Stand-in-only: the finger is lifted; false when no slider was taken.
        /// </summary>
        public static bool PointerUp()
        {
            bool taken = dragged != null;
            dragged = null;
            return taken;
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float minValue
        {
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}
