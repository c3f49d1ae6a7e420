/*
 * Adds cloned-animal entries when triggered. It sets the genome sprite and a description
 * containing the upper-cased rarity name. It then picks one random definition of that rarity and
 * adds outcomeAmount animals built from it, so a zero or negative amount adds none.
 */
using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Add Genome")]
public class AddGenomeOutcome : EventOutcome
{
    public AnimalRarity animalRarity;

    public override void TriggerOutcome(string eventName)
    {
        defaultSpriteForMissionRewards = SceneReferenceController.SR.menuController.menuControllerToolTip.genomeSprite;
        outcomeDescription = string.Format(LocalizationManager.Localize("_AnimalGenomeDataMissionReward"), animalRarity.ToString().ToUpper());
        AnimalInstance newAnimal = new AnimalInstance();
        // The definition is chosen once, before the loop, so every animal added by one trigger
        // gets the same definition.
        AnimalDefinition animalDef = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetRandomAnimalDefinition(animalRarity);
        for (int i = 0; i < outcomeAmount; i++)
        {
            newAnimal = SceneReferenceController.SR.wildlifeManager.SetAnimalDefinition(newAnimal, animalDef);
            SceneReferenceController.SR.cloningManager.AddAnimalToList(newAnimal);
        }
    }

}
