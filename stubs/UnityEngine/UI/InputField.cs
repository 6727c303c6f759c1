// Stand-in for the Unity engine: UnityEngine.UI.InputField and Dropdown (only what the game's scripts call).
// They hold their text/value and fire their events; no keyboard is read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler,
        IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private char m_AsteriskChar = '*';
        [SerializeField] private TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private bool m_HideMobileInput;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private OnValidateInput m_OnValidateInput;
        [SerializeField] private Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] private Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private float m_CaretBlinkRate = 0.85f;
        [SerializeField] private bool m_ReadOnly;

        [NonSerialized] private bool m_AllowInput;
        private int m_CaretPosition;
        private int m_SelectAnchor;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        /// <summary>
        /// This stub only stores the value. Unity's setter also sets lineType, inputType and
        /// characterValidation to match the content type; for example, Password turns on the
        /// password input type.
        /// </summary>
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public Color caretColor { get { return m_CaretColor; } set { m_CaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool isFocused { get { return m_AllowInput; } }
        /// <summary>
        /// This is always false in this stub. In Unity it is true after editing was cancelled with
        /// Escape.
        /// </summary>
        public bool wasCanceled { get { return false; } }

        public int caretPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); m_SelectAnchor = m_CaretPosition; } }
        public int selectionAnchorPosition { get { return m_SelectAnchor; } set { m_SelectAnchor = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }

        /// <summary>Setting the text (cut to characterLimit) fires onValueChanged when it changes.</summary>
        public string text { get { return m_Text; } set { SetText(value, true); } }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        private void SetText(string value, bool sendCallback)
        {
            string v = value ?? string.Empty;
            if (m_LineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\t", "");
            // Neither characterValidation nor onValidateInput is applied here, unlike Unity, whose
            // text setter passes each character through the validator. Only newline and tab
            // removal and the character limit shape the text.
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
            if (m_Text == v) return;
            m_Text = v;
            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_SelectAnchor = m_Text.Length;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        protected void UpdateLabel()
        {
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password || m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin
                    ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        /// <summary>
        /// Focus is taken at once here, so isFocused is true when this returns. Unity only marks
        /// the field to be activated on a later update, and also returns early when the text
        /// component or its font is missing.
        /// </summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_AllowInput = true;
            MoveTextEnd(false);
        }

        /// <summary>Leaves editing: fires onEndEdit with the text, as Unity does when the field loses focus.</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            m_OnEndEdit.Invoke(m_Text);
        }

        public void MoveTextEnd(bool shift) { m_CaretPosition = m_Text.Length; if (!shift) m_SelectAnchor = m_CaretPosition; }
        public void MoveTextStart(bool shift) { m_CaretPosition = 0; if (!shift) m_SelectAnchor = 0; }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { m_AllowInput = false; base.OnDisable(); }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        /// <summary>
        /// When the field is already focused, this stub fires onSubmit and then leaves editing,
        /// which fires onEndEdit too. Unity's OnSubmit only activates a field that is not focused.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
            else { m_OnSubmit.Invoke(m_Text); DeactivateInputField(); }
        }

        /// <summary>
        /// These handlers do nothing here. Unity reads the keyboard in OnUpdateSelected, selects
        /// text on drag and rebuilds the caret and selection in Rebuild. Here the text changes only
        /// through text or SetTextWithoutNotify.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;
            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private Text m_ItemText;
        [SerializeField] private Image m_ItemImage;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new OptionDataList();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] private float m_AlphaFadeSpeed = 0.15f;

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
        public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float alphaFadeSpeed { get { return m_AlphaFadeSpeed; } set { m_AlphaFadeSpeed = value; } }

        /// <summary>The chosen option's index (kept inside the options); a change fires onValueChanged.</summary>
        public int value { get { return m_Value; } set { Set(value, true); } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        private void Set(int input, bool sendCallback)
        {
            if (input == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// Show and Hide do nothing here. In Unity, Show builds the list from the template. Clicks
        /// and submits never open a list, so an option can be picked only by setting value.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }
    }
}
