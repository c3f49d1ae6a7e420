/*
 * Shows submarines and destroyed subs as coloured icons on the exploration map and keeps them
 * positioned. CreateInventory fills the slots, with the same hide-unused step as other lists, then
 * starts the UpdateSubPosition coroutine if it is not already running. The coroutine repositions
 * each slot on every fixed update. crRunning records that the loop is active so OnEnable can
 * restart it and CreateInventory does not start a second copy. ClearInventoryStopUpdate clears the
 * slots and stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubMapIconInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    [Header("Sub Icon Images")]
    [SerializeField] Sprite explorationSubIcon;
    [SerializeField] Sprite constructionSubIcon;
    [SerializeField] Sprite miningSubIcon;
    [SerializeField] Sprite transportSubIcon;
    [SerializeField] Sprite destroyedSubIcon;

    [Header("Sub Colors")]
    [SerializeField] Color explorationSubColor = Color.grey;
    [SerializeField] Color constructionSubColor = Color.grey;
    [SerializeField] Color miningSubColor = Color.grey;
    [SerializeField] Color transportSubColor = Color.grey;
    [SerializeField] Color destroyedSubColor = Color.red;

    /// <summary>
    /// Set inside the coroutine and cleared only by ClearInventoryStopUpdate. It stays true while
    /// the object is disabled.
    /// </summary>
    bool crRunning;

    /// <summary>
    /// Unity stops a behaviour's coroutines when its GameObject is deactivated. If the loop was
    /// running before, it is restarted here.
    /// </summary>
    void OnEnable()
    {
        if (crRunning)
        {
            StopAllCoroutines();
            StartCoroutine(UpdateSubPosition());
        }
    }

    public List<System.Object> CreateInventory<T> (List<T> objectList)
    {
        // Queued slots beyond the new list are cleared and hidden, so a shorter list leaves no
        // stale icons.
        for (int i = 0; i < inventoryBase.queuedSlots.Count; i++)
        {
            if (i >= objectList.Count) {
                inventoryBase.ClearQueuedSlotItemData(i);
                inventoryBase.queuedSlots[i].gameObject.SetActive(false);
            }
        }

        inventoryBase.inventorySlots.Clear();

        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i)
            {
                InventoryItem queuedTechItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(queuedTechItem, objectList[i], i);
            }
            else
            {
                InventoryItem newTechItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(newTechItem, objectList[i], i);
            }
        }

        // Only one update loop is kept. Repeated calls after the first leave the running coroutine
        // in place.
        if (!crRunning)
            StartCoroutine(UpdateSubPosition());

        return inventoryBase.listOfInventoryItems;
    }

    /// <summary>
    /// Resets crRunning so the next CreateInventory starts the loop again.
    /// </summary>
    public void ClearInventoryStopUpdate()
    {
        inventoryBase.ClearInventory();
        StopAllCoroutines();
        crRunning = false;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object controllableUnit, int inventoryIndex) 
    {
        ControllableUnit controllableUnitAsControllable = controllableUnit as ControllableUnit;
        DestroyedSubmarine controllableUnitAsDestroyedSub = controllableUnit as DestroyedSubmarine;

        // A live unit is checked first. A slot whose submarine type is NULL or unlisted keeps the
        // colours and sprite it had.
        if (controllableUnitAsControllable != null) {
            inventoryItem.controllableUnit = controllableUnitAsControllable;
            inventoryItem.destroyedSubmarine = null;

            switch (inventoryItem.controllableUnit.submarineType)
            {
                case SubmarineType.NULL:
                    break;
                case SubmarineType.Exploration:
                    inventoryItem.imagesItems[0].color = explorationSubColor;
                    inventoryItem.imagesItems[1].color = explorationSubColor;
                    inventoryItem.imagesItems[1].sprite = explorationSubIcon;
                    break;
                case SubmarineType.ConstructionDrone:
                    inventoryItem.imagesItems[0].color = constructionSubColor;
                    inventoryItem.imagesItems[1].color = constructionSubColor;
                    inventoryItem.imagesItems[1].sprite = constructionSubIcon;
                    break;
                case SubmarineType.MiningDrone:
                    inventoryItem.imagesItems[0].color = miningSubColor;
                    inventoryItem.imagesItems[1].color = miningSubColor;
                    inventoryItem.imagesItems[1].sprite = miningSubIcon;
                    break;
                case SubmarineType.Transportation:
                    inventoryItem.imagesItems[0].color = transportSubColor;
                    inventoryItem.imagesItems[1].color = transportSubColor;
                    inventoryItem.imagesItems[1].sprite = transportSubIcon;
                    break;
                default:
                    break;
            }

            return;
        }
        
        // Destroyed subs share one icon and colour, whatever their former type.
        if (controllableUnitAsDestroyedSub != null) {
            inventoryItem.destroyedSubmarine = controllableUnitAsDestroyedSub;
            inventoryItem.controllableUnit = null;

            inventoryItem.imagesItems[0].color = destroyedSubColor;
            inventoryItem.imagesItems[1].color = destroyedSubColor;
            inventoryItem.imagesItems[1].sprite = destroyedSubIcon;

            return;
        }
    }

    /// <summary>
    /// Turns the highlight on for slots holding the same unit or wreck reference and off for all
    /// others. The null checks stop two slots that both lack a unit from matching each other.
    /// </summary>
    public void HighlightSpecificSub(InventoryItem subInventoryItem) 
    {
        for (int i=0; i < inventoryBase.inventorySlots.Count; i++) {
            
            if (subInventoryItem.controllableUnit != null && inventoryBase.inventorySlots[i].controllableUnit == subInventoryItem.controllableUnit) {
                inventoryBase.inventorySlots[i].inventoryItemHighlight.SetActive(true);
            } else if (subInventoryItem.destroyedSubmarine != null && inventoryBase.inventorySlots[i].destroyedSubmarine == subInventoryItem.destroyedSubmarine) {
                inventoryBase.inventorySlots[i].inventoryItemHighlight.SetActive(true);
            } else {
                inventoryBase.inventorySlots[i].inventoryItemHighlight.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs until stopped, once per fixed update. It places each slot's icon at its unit's or
    /// wreck's world position through ShowObjectOnMap.
    /// </summary>
    IEnumerator UpdateSubPosition ()
    {
        while (true)
        {
            crRunning = true;

            for (int i = 0; i < inventoryBase.inventorySlots.Count;i++)
            {
                InventoryItem inventoryItem = inventoryBase.inventorySlots[i];

                if (inventoryItem.controllableUnit != null)
                {
                    SceneReferenceController.SR.menuController.menuControllerExploration.ShowObjectOnMap(inventoryItem.controllableUnit.transform.position, inventoryItem.gameObject);
                } 
                else if (inventoryItem.destroyedSubmarine != null)
                {
                    SceneReferenceController.SR.menuController.menuControllerExploration.ShowObjectOnMap(inventoryItem.destroyedSubmarine.transform.position, inventoryItem.gameObject);
                }
                else
                {
                    // A slot that has neither a unit nor a wreck is hidden.
                    inventoryItem.gameObject.SetActive(false);
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
