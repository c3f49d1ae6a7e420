/*
 * A Dropdown that tracks the CustomDropdownOption component of each item it builds, and colours an
 * option from a Bait's state. CreateDropdownList starts a new empty list, CreateItem appends to it
 * and DestroyDropdownList empties it, so the list only holds entries while a dropdown list exists.
 * SetOptionsStyle is called separately with a bait and one of those options, and writes the count
 * text and background colours.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class CustomDropdown : Dropdown
{
    public List<CustomDropdownOption> customDropdownOptions;
    public CustomDropdownOption selectedOption;

    protected override GameObject CreateDropdownList(GameObject template)
    {
        // Starts a fresh, empty list each time a dropdown list is built, so entries from a
        // previous opening are not carried over.
        customDropdownOptions = new List<CustomDropdownOption>(0);
        return base.CreateDropdownList(template);
    }

    protected override void DestroyDropdownList(GameObject dropdownList)
    {
        // Empties the tracked options along with the list's destruction; the list object itself
        // stays and is replaced on the next creation.
        customDropdownOptions.Clear();
        base.DestroyDropdownList(dropdownList);
    }
    protected override DropdownItem CreateItem(DropdownItem itemTemplate)
    {
        DropdownItem dropdownItem = base.CreateItem(itemTemplate);
        // Options are collected in creation order; GetComponent returns null if the item template
        // lacks the component, and that null is still added.
        customDropdownOptions.Add(dropdownItem.GetComponent<CustomDropdownOption>());
        return dropdownItem;

    }

    /// <summary>
    /// Writes the bait's animal count into the option's amount text and sets its rarity and genome
    /// background colours.
    /// </summary>
    public void SetOptionsStyle(Bait bait, CustomDropdownOption option)
    {
        if (bait.currentlyInUse)
        {
            // A bait in use counts as one more than its available animals, so 2 available shows 3.
            option.amountText.text = (bait.availableAnimals.Count + 1).ToString();
        }
        else
        {
            option.amountText.text = bait.availableAnimals.Count.ToString();
        }
        // all rarities should have a colour.
        if (UIStyle.Instance.GetColourCount() >= System.Enum.GetNames(typeof(AnimalRarity)).Length)
        {
            // Rarity colours are applied only when UIStyle has at least as many colours as
            // AnimalRarity has names; otherwise the option keeps its previous rarity colours.
            option.rarity_BG.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            // Low rarity gets DAFFEA on both rarity backgrounds and every other rarity gets Green;
            // the assignment on the line above is replaced in both branches.
            if (bait.rarity == AnimalRarity.Low)
            {
                option.targetRarity_BG.color = option.rarity_BG.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);

            }
            else
            {
                option.targetRarity_BG.color = option.rarity_BG.color = UIStyle.Instance.GetColour(UIColours.Green);
            }
        }
        // The name and amount backgrounds share one colour per genome type; a type not listed here
        // leaves both unchanged.
        switch (bait.genomeType)
        {
            case CrewSpecialistType.Generalist:
                option.name_BG.color = UIStyle.Instance.GetColour(UIColours.Grey);
                option.amount_BG.color = UIStyle.Instance.GetColour(UIColours.Grey);
                break;
            case CrewSpecialistType.Scientist:
                option.name_BG.color = UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                option.amount_BG.color = UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                break;
            case CrewSpecialistType.Engineer:
                option.name_BG.color = UIStyle.Instance.GetColour(UIColours.DarkBlue);
                option.amount_BG.color = UIStyle.Instance.GetColour(UIColours.DarkBlue);
                break;
            case CrewSpecialistType.Explorer:
                option.name_BG.color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                option.amount_BG.color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                break;

        }
    }
}
