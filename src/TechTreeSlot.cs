/*
 * UI cell of the tech tree grid, identified by tier, column and row, that draws connection lines.
 * Setting the state recolours every line image. Setting a direction reveals the centre image and
 * one line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeSlot : MonoBehaviour
{
    public TechTreeUIObject techTreeUIObject;
    public int tierNumber;
    public int columnNumber;
    public int rowNumber;

    public TechTreeSlotStates techTreeSlotState;
    public TechTreeSlotStates TechTreeSlotState
    {
        get => techTreeSlotState;
        // stateColor is indexed by the state's integer value, so it needs an entry for each state
        // in use.
        set
        {
            techTreeSlotState = value;
            for (int i = 0; i < allLineImages.Count; i++)
            {
                allLineImages[i].color = stateColor[(int)techTreeSlotState];
            }
        }
    }

    private TechTreeSlotDirection selectedDirection;
    public TechTreeSlotDirection SelectedDirection
    {
        get => selectedDirection;
        set
        {
            selectedDirection = value;
            // Choosing none changes nothing on screen. Other directions only switch objects on, so
            // earlier lines stay visible until ResetLines runs.
            if (selectedDirection == TechTreeSlotDirection.none)
            {
                return;
            }
            else
            {
                centerImage.SetActive(true);
                lines[(int)selectedDirection].gameObject.SetActive(true);
            }
        }
    }
    public GameObject centerImage;
    public List<GameObject> lines = new List<GameObject>();
    public List<Image> allLineImages = new List<Image>();
    public List<Color> stateColor;

    public void ResetLines()
    {
        // The loop starts at 1, so lines[0] and the centre image keep their current visibility.
        // The Hidden state then recolours every line image.
        for (int i = 1; i < lines.Count; i++)
        {
            lines[i].gameObject.SetActive(false);
        }

        TechTreeSlotState = TechTreeSlotStates.Hidden;
    }
}
