/*
 * Loads the localization data and sets English as the language in Awake. SetLocalization switches
 * the language and, when it really changes while a game menu exists, flags the advisor, genetics,
 * pause and objective menus to refresh their text and refreshes crew relations at once. The chosen
 * language is always written back to persistantController.selectedLanguage, and the next call
 * compares against that value.
 */
using UnityEngine;

namespace Assets.SimpleLocalization
{
    public class SetLocalizationLanguage : MonoBehaviour
    {
        public PersistantController persistantController;

        public void Awake()
        {
            LocalizationManager.Read("Localization");
            LocalizationManager.Language = "English";

            LocalizationManager.LocalizationChanged += () =>
            {
                LocalizationManager.Localize("_BuildingCategoryFillText");
            };
        }

        public void SetLocalization(string localization)
        {
            LocalizationManager.Language = localization;
            // Refresh flags are set only when the new language differs from the stored one and the
            // game-start menu controller has a menuController; otherwise only the stored language
            // is updated.
            if ((LocalizationManager.Language != persistantController.selectedLanguage) && persistantController.menuControllerGameStart.menuController != null)
            {
                persistantController.advisorLanguageUpdated = true;
                persistantController.geneticsLanguageUpdated = true;

                persistantController.menuControllerGameStart.menuController.menuControllerPause.localizationUpdated = true;
                persistantController.menuControllerGameStart.menuController.menuControllerObjective.isUpdatedLanguage = true;
                
                // Unlike the menus above, crew relations is refreshed immediately through
                // SceneReferenceController.SR rather than flagged.
                SceneReferenceController.SR.menuController.menuControllerCrewRelations.UpdateLocalisedText();
            }
            persistantController.selectedLanguage = LocalizationManager.Language.ToString();
        }

        public void Review()
        {
            Application.OpenURL("https://www.assetstore.unity3d.com/#!/content/120113");
        }
    }
}
