/*
 * Builds a status tag for a tagged building. OnCreation hands the tag's icon, frame and background
 * objects to the status-tag menu controller, then picks the icon sprite from the tag status.
 * Integrity tags also show the building's integrity number, and damage-type tags hide it.
 * OnDestroy takes the tag back out of the controller's shared lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingStatusTag : UITag
{
    public Image objectTagImage;
    public Image objectTagImageBackground;
    public Image objectTagImageFrame;
    public Sprite repairSprite;
    public Material repairSpriteMaterial;
    public GameObject repairingPanel;

    public Text repairPercentageText;
    public RectTransform repairPercentageRectTransform;

    public Transform fakeParent;

    private Vector3 _positionOffset;
    private Quaternion _rotationOffset;

    public void OnDestroy()
    {
        // Removing the tag from both lists keeps the controller from touching it after
        // destruction; the icon object is destroyed explicitly, as it was handed to
        // SetStatusTagImageParent in OnCreation.
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allTags.Remove(this);
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allBuildingStatusTags.Remove(this);
        Destroy(objectTagImage.gameObject);
    }

    public override void OnCreation(TagInformation tagInformation)
    {
        SceneReferenceController.SR.menuController.menuControllerStatusTags.SetStatusTagImageParent(objectTagImage.gameObject, objectTagImageFrame.gameObject, objectTagImageBackground.gameObject);

        if (tagInformation.tagStatus == SubTagTypes.Integrity)
        {
            repairPercentageText.gameObject.SetActive(true);

            // The sprite lookup casts the status enum to int, so objectStatusTagSprites must be
            // ordered to match SubTagTypes.
            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];

            BuildingModule buildingModule = tagInformation.objectToTag.GetComponent<BuildingModule>();
            // With no BuildingModule the text becomes null and the comparison below is false, so
            // the empty label stays visible; an integrity of 99 or more hides it, e.g. 98 shows
            // "98" and 100 shows nothing.
            repairPercentageText.text = buildingModule?.BuildingIntegrity.ToString();

            if (buildingModule?.BuildingIntegrity >= 99)
            {
                repairPercentageText.gameObject.SetActive(false);
            }
        }
        else if (tagInformation.tagStatus == SubTagTypes.BuildingDamaged || tagInformation.tagStatus == SubTagTypes.UnderAttack || tagInformation.tagStatus == SubTagTypes.BuildingDestoryed)
        {
            SetRepairPanel(false);
            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];

            repairPercentageText.gameObject.SetActive(false);
        }
        else
        {
            if (tagInformation.tagStatus == SubTagTypes.NoMiningRelays)
            {
                // No branch sets the colour back, so only this status changes the icon tint.
                objectTagImage.color = UIStyle.Instance.GetColour(UIColours.Red);
            }
            SetRepairPanel(false);
            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];
        }
       
    }
    public void SetRepairPanel(bool set)
    {
        repairingPanel.SetActive(set);
    }
}
