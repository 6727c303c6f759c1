// Stand-in for the Unity UI Extensions plug-in: ComboBox (only what the game's scripts call). Holds its text and fires
// OnSelectionChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ComboBox : MonoBehaviour
    {
        [Serializable] public class SelectionChangedEvent : UnityEvent<string> { }

        public SelectionChangedEvent OnSelectionChanged = new SelectionChangedEvent();

        [SerializeField] private string _text = "";
        [NonSerialized] private string _defaultText = "";

        void Awake()
        {
            _defaultText = _text;
        }

        /// <summary>The chosen item's text; setting a new one fires OnSelectionChanged.</summary>
        public string Text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (v == _text) return;
                _text = v;
                OnSelectionChanged.Invoke(v);
            }
        }

        /// <summary>Goes back to the text it woke with (firing OnSelectionChanged if that is a change).</summary>
        public void ResetToDefaultValue()
        {
            Text = _defaultText;
        }
    }
}
