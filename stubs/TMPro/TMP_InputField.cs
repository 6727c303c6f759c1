// Stand-in for TextMesh Pro: TMP_InputField (only what the game's scripts call). Holds its text and fires its events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] protected int m_CharacterLimit;
        [SerializeField] protected ContentType m_ContentType = ContentType.Standard;
        [SerializeField] protected InputType m_InputType = InputType.Standard;
        [SerializeField] protected LineType m_LineType = LineType.SingleLine;
        [SerializeField] protected CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] protected TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] private bool m_Focused;

        /// <summary>Setting the text (cut to characterLimit) fires onValueChanged when it changes.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public bool isFocused { get { return m_Focused; } }

        /// <summary>Gives the field the focus (editing starts).</summary>
        public void ActivateInputField()
        {
            // Focus is set at once, so isFocused reads true straight after this call; TextMesh Pro
            // itself only marks the field for activation and focuses it in its next LateUpdate,
            // where it can also open the touch-screen keyboard, which this stub never does.
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
        }

        /// <summary>Ends editing: fires onEndEdit with the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>Selected by the event system (Select() or a touch): fires onSelect with the text and starts editing.</summary>
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }
    }
}
