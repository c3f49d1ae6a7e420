/*
 * Handles pointer and button events for one genome inventory row. It shows localized tooltips with
 * the row animal's genome type, potency, uses and mutation, hides them, and adds or removes the
 * animal in the cloning menu. Whether buttons[1] is active decides both the add or remove choice
 * and which of two shared button behaviours is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenomeHoverInfo : MonoBehaviour
{
    [SerializeField]
    InventoryItem inventoryItem;

    public void HoverSpecialist()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipSimple(Assets.SimpleLocalization.LocalizationManager.Localize("_HoverGenomeSpecialistType", inventoryItem.animal.animalDefinition.genomeData.genomeSpecialistType.ToString(), inventoryItem.animal.animalDefinition.genomeData.GenomePotency.ToString()));
    }

    public void HoverUses()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipSimple(Assets.SimpleLocalization.LocalizationManager.Localize("_HoverGenomeUsesNum"
            , inventoryItem.animal.animalDefinition.genomeData.numberOfuses.ToString()));
    }
    public void HoverMutation()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipSimple(Assets.SimpleLocalization.LocalizationManager.Localize("_HoverGenomeMutation"
            , inventoryItem.animal.animalDefinition.genomeData.Mutation.ToString()));
    }

    public void HoverLocked()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipLargeDescription(32);
    }
    public void HideToolTip()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
    }
    public void AddAnimal()
    {
        SceneReferenceController.SR.menuController.menuControllerCloning.AddGenomeToList(inventoryItem.animal);
    }
    public void RemoveAnimal()
    {
        SceneReferenceController.SR.menuController.menuControllerCloning.RemoveAnimal(inventoryItem.animal);
    }
    public SharedButtonBehaviour[] sharedButtonBehaviours;
    /// <summary>
    /// When buttons[1] is active the animal is removed from the cloning list; otherwise it is
    /// added.
    /// </summary>
    public void AddRemoveAnimal()
    {
        if (inventoryItem.buttons[1].gameObject.activeSelf)
        {
            SceneReferenceController.SR.menuController.menuControllerCloning.RemoveAnimal(inventoryItem.animal);
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerCloning.AddGenomeToList(inventoryItem.animal);
        }
    }

    /// <summary>
    /// Highlights sharedButtonBehaviours[1] when buttons[1] is active and [0] otherwise, so both
    /// arrays need an entry at index 1 for that case.
    /// </summary>
    public void ActivateHighlight()
    {
        if (inventoryItem.buttons[1].gameObject.activeSelf)
        {
            sharedButtonBehaviours[1].ActivateHighlight();
        }
        else
        {
            sharedButtonBehaviours[0].ActivateHighlight();
        }
    }
    /// <summary>
    /// Uses the same test as ActivateHighlight. If buttons[1] toggles between the two calls, the
    /// other behaviour is disabled and the first one stays highlighted.
    /// </summary>
    public void DeactivateHighlight()
    {
        if (inventoryItem.buttons[1].gameObject.activeSelf)
        {
            sharedButtonBehaviours[1].DisableHighlight();
        }
        else
        {
            sharedButtonBehaviours[0].DisableHighlight();
        }
    }

}
