/*
 * Writes translated text into a UI Dropdown's options and its caption from LocalizationKeys. This
 * runs once in Start and again on each LocalizationChanged event until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.SimpleLocalization
{
    [RequireComponent(typeof(Dropdown))]
    public class LocalizedDropdown : MonoBehaviour
    {
        public string[] LocalizationKeys;

        public void Start()
        {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize()
        {
            var dropdown = GetComponent<Dropdown>();
            // Key i maps to option i, so the dropdown needs at least as many options as there are
            // keys; any extra options are left as they are.
            for (int i = 0; i < LocalizationKeys.Length; i++)
            {
                dropdown.options[i].text = LocalizationManager.Localize(LocalizationKeys[i]);
            }

            // The caption shows the selected option separately, so it is refreshed too. It is
            // skipped when the selected index has no key.
            if(dropdown.value < LocalizationKeys.Length)
            {
                dropdown.captionText.text = LocalizationManager.Localize(LocalizationKeys[dropdown.value]);
            }
        }
    }
}
