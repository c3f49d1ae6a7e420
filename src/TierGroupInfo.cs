/*
 * Controls one tier of the tech tree screen. It shows the tier's cost, hides the lock overlay once
 * the tier is unlocked and writes the tier name into the active text fields. UnlockTier charges
 * research data unless god mode is on. It sets isTierUnlocked, which is separate from the
 * TierUnlocked property, and hides UnlockTierParent directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TierGroupInfo : MonoBehaviour
{

    [SerializeField, Tooltip("List of objects to display when the tier is in a locked state.")] private List<GameObject> lockedGameobjects = new List<GameObject>();
    [SerializeField, Tooltip("List of objects to display when the tier is in a unlocked state.")] private List<GameObject> unlockedGameobjects = new List<GameObject>();
    [SerializeField, Tooltip("List of objects to display when the tier is in a next to unlock state.")] private List<GameObject> nextUnlockGameobjects = new List<GameObject>();

    [SerializeField, Tooltip("List of UI text elements to display the tier name.")] private List<Text> tierNameTexts = new List<Text>();

    public int tierNumber;

    private bool tierUnlocked;

    public bool TierUnlocked
    {
        get => tierUnlocked;
        // Setting the property also shows UnlockTierParent when the value is false and hides it
        // when true.
        set
        {
            tierUnlocked = value;
            SetUILockState(value);
        }
    }

    private string tierNameString;

    public string TierNameString
    {
        get => tierNameString;
        set
        {
            tierNameString = value;
            SetText(value);
        }
    }

    [Tooltip("List of tech tree slot positions")] [SerializeField] public List<TechTreeSlot> slotPositions = new List<TechTreeSlot>();
    public int tierUnlockCost;
    public bool isTierUnlocked;
    public Text tierUnlockButtonText;
    public Text tierCostText;

    public string tierGroupLocalisationKey;
    public GameObject unlockTierButtonGameObject;
   
    public GameObject tierContentParent;
    public GameObject UnlockTierParent;
    public GameObject linesParentGameObject;
    public GameObject insufficientResearchObject;

    private void Start()
    {
        // The displayed cost comes from the tech tree controller's tierCosts entry at tierNumber,
        // while UnlockTier charges tierUnlockCost. tierNumber must be a valid index into
        // tierCosts.
        tierCostText.text = SceneReferenceController.SR.techTreeController.tierCosts[tierNumber].ToString();
    }

    public void SetNextUnlockUIGameobjects(bool active)
    {
        // Switches all next-unlock objects on or off together.
        for (int i = 0; i < nextUnlockGameobjects.Count; i++)
        {
            nextUnlockGameobjects[i].SetActive(active);
        }
    }

    private void SetUILockState(bool state)
    {
        UnlockTierParent.SetActive(!state);
    }

    /// <summary>
    /// Writes every text that is active.
    /// </summary>
    private void SetText(string stringValue)
    {
        // Inactive texts keep their old value, so a text activated later shows the previous name
        // until the property is set again.
        for (int i = 0; i < tierNameTexts.Count; i++)
        {
            if (tierNameTexts[i].gameObject.activeSelf)
            {
                tierNameTexts[i].text = stringValue;
            }
        }
    }

    public void GenerateSlotPositions()
    {
        slotPositions.Clear();
        for (int i = 0; i < 20; i++)
        {
            GameObject slotPosition = new GameObject();
        }
    }

    public void UnlockTier()
    {
        // Without god mode, the method returns with nothing changed if research data is short.
        // Otherwise it deducts the cost and refreshes the counter text. For example, with cost
        // 100, 120 data leaves 20, and 90 data changes nothing. In god mode the check and the
        // deduction are both skipped.
        if (!DeveloperMode.DM.godMode && SceneReferenceController.SR.techTreeController.TotalResearchData < tierUnlockCost)
        {
            return;
        }

        isTierUnlocked = true;

        if (!DeveloperMode.DM.godMode)
        {
            SceneReferenceController.SR.techTreeController.TotalResearchData -= tierUnlockCost;
            SceneReferenceController.SR.menuController.menuControllerTechTree.currentSciencePointCountText.text = SceneReferenceController.SR.techTreeController.TotalResearchData.ToString();
        }

        UnlockTierParent.gameObject.SetActive(false);
    }
}
