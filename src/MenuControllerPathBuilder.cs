/*
 * Starting a power line only deselects the current building through the input controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerPathBuilder : MonoBehaviour
{
    public void StartPowerLine()
    {
        SceneReferenceController.SR.inputController.BuildingDeselected();
    }

}
