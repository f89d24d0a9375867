// Stand-in for TextMesh Pro (TMPro): plain replacement of its text and UI components; nothing renders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only two of TextMesh Pro's alignment values exist in this stub; the rest of its enum is
    /// absent.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Center = 514,
    }

    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private Color32 m_faceColor = new Color32(255, 255, 255, 255);
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text { get => m_text; set => m_text = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public Color32 faceColor { get => m_faceColor; set => m_faceColor = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
    }

    /// <summary>World-space text.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>Canvas (UI) text.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [System.NonSerialized] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        public List<OptionData> options => m_Options;

        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>
        /// Ignored while there are no options or when unchanged; otherwise clamped to the options
        /// and onValueChanged fires.
        /// </summary>
        public int value
        {
            get => m_Value;
            // Unlike TextMesh Pro, which also refreshes the shown caption when the value is set,
            // this stub only stores the value and fires the event.
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = value < 0 ? 0 : (value > m_Options.Count - 1 ? m_Options.Count - 1 : value);
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<string> options)
        {
            foreach (string text in options)
            {
                m_Options.Add(new OptionData(text));
            }
        }
    }

    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        /// <summary>Fired when the player ends editing (Enter or leaving the field).</summary>
        [System.NonSerialized] public SubmitEvent onEndEdit = new SubmitEvent();

        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
