// Stand-in for UnityEngine.UI.InputField: text shown in its text component, caret, focus, onEndEdit on losing focus (state only; the host types by setting text).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;

        /// <summary>Raised with the text when editing ends (the field loses focus); the host may also invoke it.</summary>
        public class SubmitEvent : Events.UnityEvent<string> { }

        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        private int m_CaretPosition;
        private bool m_HasFocus;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }

        /// <summary>
        /// Unlike Unity's setter, this one raises no onValueChanged and applies no character limit
        /// or validation.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
                UpdateLabel();
            }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public bool isFocused
        {
            get { return m_HasFocus; }
        }

        /// <summary>
        /// shift is ignored; Unity extends the selection when it is true.
        /// </summary>
        public void MoveTextEnd(bool shift)
        {
            m_CaretPosition = m_Text.Length;
        }

        /// <summary>Gives the field keyboard focus (and selection), as a click on it would.</summary>
        public void ActivateInputField()
        {
            // Focus is given at once here; Unity only marks the field to activate in its next
            // LateUpdate.
            if (m_TextComponent == null || !IsActive() || !IsInteractable())
            {
                return;
            }
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            m_HasFocus = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (m_HasFocus)
            {
                m_HasFocus = false;
                m_OnEndEdit.Invoke(m_Text);
            }
            base.OnDeselect(eventData);
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }
    }
}
