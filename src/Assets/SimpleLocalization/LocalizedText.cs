/*
 * Keeps a legacy UI Text label in step with the current language. It is filled from
 * LocalizationKey in Awake and again on each LocalizationChanged event until the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.SimpleLocalization
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField] private Text componentText;
        [SerializeField] public string LocalizationKey;

        public void Awake()
        {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            // Unsubscribing keeps the static event from calling into a destroyed component.
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize()
        {
            componentText.text = LocalizationManager.Localize(LocalizationKey);
        }
    }
}
