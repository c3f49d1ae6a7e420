/*
 * Turns every GraphicRaycaster in buildingPlacementGraphicRaycasters on or off together, so those
 * canvases start or stop receiving UI pointer raycasts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerGraphicsRaycaster : MonoBehaviour
{
    /// <summary>
    /// Filled in the inspector; when it is empty, both methods do nothing.
    /// </summary>
    public List<GraphicRaycaster> buildingPlacementGraphicRaycasters = new List<GraphicRaycaster>();

    public void ActivateGraphicRaycasters()
    {
        for (var i = 0; i < buildingPlacementGraphicRaycasters.Count; i++)
        {
            buildingPlacementGraphicRaycasters[i].enabled = true;
        }
    }

    public void DeactivateGraphicRaycasters()
    {
        for (var i = 0; i < buildingPlacementGraphicRaycasters.Count; i++)
        {
            buildingPlacementGraphicRaycasters[i].enabled = false;
        }
    }
}
