/*
 * Keeps a TextMeshPro label's text in step with the current language. It fills the label from
 * LocalizationKey in Awake, and again on each LocalizationChanged event until the object is
 * destroyed.
 */
using TMPro;
using UnityEngine;


namespace Assets.SimpleLocalization
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalisedTextTMP : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the Inspector, because Localize writes to it directly from Awake.
        /// </summary>
        [SerializeField] private TextMeshProUGUI componentText;
        [SerializeField] public string LocalizationKey;

        public void Awake()
        {
            
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            // Unsubscribing here stops the static event from calling Localize on a destroyed
            // component.
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize()
        {
            componentText.text = LocalizationManager.Localize(LocalizationKey);
        }
    }
}
