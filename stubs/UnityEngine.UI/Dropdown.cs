// Stand-in for UnityEngine.UI.Dropdown: options, value with onValueChanged, caption, the list shown from the template (state and events, real).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        /// <summary>
        /// Unity's DropdownItem also selects its toggle when the pointer enters it and closes the
        /// list on cancel; this one only holds its references.
        /// </summary>
        protected internal class DropdownItem : MonoBehaviour
        {
            [SerializeField] private Text m_Text;
            [SerializeField] private Image m_Image;
            [SerializeField] private Toggle m_Toggle;

            public Text text { get { return m_Text; } set { m_Text = value; } }
            public Image image { get { return m_Image; } set { m_Image = value; } }
            public Toggle toggle { get { return m_Toggle; } set { m_Toggle = value; } }
        }

        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options = new List<OptionData>();

            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new OptionDataList();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        private GameObject m_Dropdown;
        private readonly List<DropdownItem> m_Items = new List<DropdownItem>();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); }
            set { m_OnValueChanged = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        private void Set(int input, bool sendCallback)
        {
            // Unity skips an equal value or empty options only while the application is playing;
            // this stub skips them always.
            if (input == m_Value || options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            if (m_CaptionText != null)
            {
                m_CaptionText.text = data != null && data.text != null ? data.text : string.Empty;
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        /// <summary>Opens the list: a copy of the template with one item per option, each item's
        /// toggle choosing its option.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null)
            {
                return;
            }

            // Unlike Unity's Show, no blocker is created to close the list on an outside click,
            // and the list is not sized, placed on its own sorting canvas or faded in.
            m_Dropdown = CreateDropdownList(m_Template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.SetActive(true);
            m_Dropdown.transform.SetParent(m_Template.parent, false);

            DropdownItem itemTemplate = m_Dropdown.GetComponentInChildren<DropdownItem>(true);
            if (itemTemplate == null)
            {
                return;
            }
            Transform itemParent = itemTemplate.transform.parent;
            m_Items.Clear();
            for (int i = 0; i < options.Count; i++)
            {
                OptionData data = options[i];
                DropdownItem item = CreateItem(itemTemplate);
                item.gameObject.SetActive(true);
                item.transform.SetParent(itemParent, false);
                item.gameObject.name = "Item " + i + (data.text != null ? ": " + data.text : "");
                if (item.text != null)
                {
                    item.text.text = data.text;
                }
                if (item.image != null)
                {
                    item.image.sprite = data.image;
                    item.image.enabled = item.image.sprite != null;
                }
                if (item.toggle != null)
                {
                    item.toggle.isOn = i == m_Value;
                    DropdownItem chosen = item;
                    item.toggle.onValueChanged.AddListener(x => OnSelectItem(chosen.toggle));
                }
                m_Items.Add(item);
            }
            itemTemplate.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity's Hide fades the list out before destroying it and then selects the dropdown
        /// again; this stub destroys the list straight away and leaves selection alone.
        /// </summary>
        public void Hide()
        {
            if (m_Dropdown != null)
            {
                m_Items.Clear();
                DestroyDropdownList(m_Dropdown);
                m_Dropdown = null;
            }
        }

        private void OnSelectItem(Toggle toggle)
        {
            if (!toggle.isOn)
            {
                toggle.isOn = true;
            }
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (m_Items[i] != null && m_Items[i].toggle == toggle)
                {
                    value = i;
                    break;
                }
            }
            Hide();
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            return Instantiate(template);
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList)
        {
            Destroy(dropdownList);
        }

        protected virtual DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            return Instantiate(itemTemplate);
        }
    }
}
