/*
 * Drives one on-screen tag for a resource, point of interest or habitat. OnCreation reads the
 * TagInformation, looks up a matching expedition object, and from it sets the icon, text, colours
 * and a size class (Large, Medium or Small). The size class bounds the distance-based scale from
 * SetScale and the enlarged scale used while info is open. SetOpacity fades the icon, line and
 * backgrounds with camera distance, minus a fade that FadeTag accumulates. Hover, left click and
 * the open/close info calls change the text, highlight and the animator's playback parameter, and
 * a left click on an expedition-backed tag opens the exploration map focused on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ResourceTag : UITag
{

    public Color rawMaterialColor;
    public Color fuelMaterialColor;

    public Image tagHighlightImage;
    public Image tagBackgroundImage;
    /// <summary>
    /// tagBlackBackgroundImage only takes part in opacity changes; none of the setup methods set
    /// its colour.
    /// </summary>
    public Image tagBlackBackgroundImage;
    public Image tagIconImage;
    public Image tagLineImage;

    public enum TagSize 
    {
        Large,
        Medium,
        Small,
    }
    /// <summary>
    /// The Set*Tag methods in OnCreation set this size class, and SetScale and ResourceTagOpenInfo
    /// read it; Biome tags set nothing, so they stay Small.
    /// </summary>
    TagSize tagSize = TagSize.Small;

    /// <summary>
    /// FadeTag accumulates this value, and it is subtracted from every alpha that GetOpacityColor
    /// returns, so opacity can drop below the distance-based floor of 0.1.
    /// </summary>
    public float oppacityFade = 0f;

    public Text distanceText;
    public Text resourceTypeText;

    public RectTransform rectTransform;

    public bool isHovered;
    public bool inRange;
    public Animator animator;

    GameObject taggedGameObject;
    Vector3 currentLocalScale;

    TagInformation cachcedTagInformation;
    /// <summary>
    /// Set once in OnCreation; a non-null expedition object is what enables the name refresh in
    /// IsHovered and the map jump in OnClick.
    /// </summary>
    ExpeditionObject cachedExpeditionObject;
    /// <summary>
    /// Removes this tag from all four tag lists of the status-tag menu controller, whichever one it
    /// was added to, so none of them keeps a destroyed tag.
    /// </summary>
    public void OnDestroy()
    {
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allTags.Remove(this);
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allResourceTags.Remove(this);
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allBiomeTags.Remove(this);
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allPointOfInterestTags.Remove(this);
    }
    public override void OnCreation(TagInformation tagInformation)
    {

        gameObject.SetActive(true);
        taggedGameObject = tagInformation.objectToTag;
        cachcedTagInformation = tagInformation;
        // This lookup decides the resource layout below: no expedition object gives the small tag
        // built from the Resource component, otherwise the expedition tag in the Large or Medium
        // class.
        cachedExpeditionObject = SceneReferenceController.SR.explorationManager.FindExpeditionObjectReferance(taggedGameObject, true);
        switch (tagInformation.tagType)
        {
            case TagType.Resource:
                if (cachedExpeditionObject == null)
                {
                    SetSmallResourceTag(tagInformation.objectToTag.GetComponent<Resource>());
                } else
                {
                    SetLargeResourceTag(cachedExpeditionObject);
                }
                break;
            case TagType.PointOfInterest:
                SetPOITag(cachedExpeditionObject);
                break;
            case TagType.Habitat:
                SetHabitatTag(cachedExpeditionObject);
            break;
            // Biome tags get no styling here, so they keep the default Small size and the prefab's
            // own colours.
            case TagType.Biome:
                break;

        }
    }

    /// <summary>
    /// Used for scanned resources that have no expedition. The icon is hidden, and the highlight
    /// takes the dark shade while the background takes the normal shade, the reverse of the
    /// expedition tags. Categories other than Fuel and Resource keep the prefab colours.
    /// </summary>
    void SetSmallResourceTag(Resource resource)
    {
        tagIconImage.gameObject.SetActive(false);
        resourceTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize(resource.objectName);
        tagSize = TagSize.Small;

        if(resource.resourceCategory == ResourceCategory.Fuel)
        {
            tagHighlightImage.color = SceneReferenceController.SR.resourceController.categoryColoursDark[2];
            tagBackgroundImage.color = SceneReferenceController.SR.resourceController.categoryColours[2];
        } else if (resource.resourceCategory == ResourceCategory.Resource)
        {
            tagHighlightImage.color = SceneReferenceController.SR.resourceController.categoryColoursDark[1];
            tagBackgroundImage.color = SceneReferenceController.SR.resourceController.categoryColours[1];
        }
    }

    void SetLargeResourceTag(ExpeditionObject expeditionObject)
    {
        // Fuel destinations get the Large class and every other category gets Medium, which
        // changes both the SetScale range and the open-info scale.
        if (expeditionObject.destinationResource.resourceCategory == ResourceCategory.Fuel)
        {
            tagSize = TagSize.Large;
        }
        else
        {
            tagSize = TagSize.Medium;
        }
        // Once the sonar tower's unlockLevel is above 0, the icon shows the specific resource
        // type's sprite from the prefab list. Before that, it shows only a generic sprite picked
        // by the category's enum value.
        if(SceneReferenceController.SR.sonarTowerManager.unlockLevel > 0)
        {
            tagIconImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(expeditionObject.destinationResource.resourceType, false)].resourceSprite;
        } else
        {
            tagIconImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.allResourceTypeSprites[(int)expeditionObject.destinationResource.resourceCategory];
        }

        resourceTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize(expeditionObject.ExpeditionNameKey);

        if (expeditionObject.destinationResource.resourceCategory == ResourceCategory.Fuel)
        {
            tagIconImage.color = SceneReferenceController.SR.resourceController.categoryColours[2];
            tagHighlightImage.color = SceneReferenceController.SR.resourceController.categoryColours[2];
            tagBackgroundImage.color = SceneReferenceController.SR.resourceController.categoryColoursDark[2];
        }
        else if (expeditionObject.destinationResource.resourceCategory == ResourceCategory.Resource)
        {
            tagIconImage.color = SceneReferenceController.SR.resourceController.categoryColours[1];
            tagHighlightImage.color = SceneReferenceController.SR.resourceController.categoryColours[1];
            tagBackgroundImage.color = SceneReferenceController.SR.resourceController.categoryColoursDark[1];
        }
    }

    /// <summary>
    /// Like the habitat tag, this uses the Medium size and a fixed sprite from
    /// objectStatusTagSprites. Icon and highlight take one category colour slot, and the background
    /// takes that slot's dark shade.
    /// </summary>
    void SetPOITag(ExpeditionObject expeditionObject)
    {
        tagSize = TagSize.Medium;
        resourceTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize(expeditionObject.ExpeditionNameKey);
        tagIconImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[22];

        tagIconImage.color = SceneReferenceController.SR.resourceController.categoryColours[0];
        tagHighlightImage.color = SceneReferenceController.SR.resourceController.categoryColours[0];
        tagBackgroundImage.color = SceneReferenceController.SR.resourceController.categoryColoursDark[0];
    }

    void SetHabitatTag(ExpeditionObject expeditionObject)
    {
        tagSize = TagSize.Medium;
        tagIconImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[18];
        resourceTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize(expeditionObject.ExpeditionNameKey);
        tagIconImage.color = SceneReferenceController.SR.resourceController.categoryColours[4];
        tagHighlightImage.color = SceneReferenceController.SR.resourceController.categoryColours[4];
        tagBackgroundImage.color = SceneReferenceController.SR.resourceController.categoryColoursDark[4];
    }

    /// <summary>
    /// Each call adds 0.005 times the unscaled frame time. When called every frame, the fade grows
    /// by 0.005 per real second regardless of Time.timeScale, so after 20 s every alpha is 0.1
    /// lower.
    /// </summary>
    public void FadeTag()
    {
        oppacityFade += 0.005f * Time.unscaledDeltaTime;
    }

    /// <summary>
    /// The distance is divided by 1000, subtracted from the class maximum, then clamped: Large
    /// 0.7–1.5, Medium 0.6–1, Small 0.4–0.8. For example, 400 gives Large 1.1, Medium 0.6 and Small
    /// 0.4, while 0 gives each class its maximum.
    /// </summary>
    public void SetScale(float distance)
    {
        distance /= 1000;
        switch (tagSize)
        {
            case TagSize.Large:
                distance = 1.5f - distance;
                if (distance >= 1.5f)
                {
                    distance = 1.5f;
                }
                if (distance <= 0.7f)
                {
                    distance = 0.7f;
                }
                break;
            case TagSize.Medium:
                distance = 1f - distance;
                if (distance >= 1f)
                {
                    distance = 1f;
                }
                if (distance <= 0.6f)
                {
                    distance = 0.6f;
                }
                break;
            case TagSize.Small:
                distance = 0.8f - distance;
                if (distance >= 0.8f)
                {
                    distance = 0.8f;
                }
                if (distance <= 0.4f)
                {
                    distance = 0.4f;
                }
                break;
        }
        // The scale is stored in currentLocalScale as well as applied; z stays 1.
        currentLocalScale = new Vector3(distance, distance, 1);
        rectTransform.localScale = currentLocalScale;
    }

    /// <summary>
    /// The line image takes the icon's full colour, RGB included, not only its alpha; the two
    /// backgrounds keep their own RGB.
    /// </summary>
    public void SetOpacity(float distanceFromCamera)
    {
        Color newColour = GetOpacityColor(distanceFromCamera, tagIconImage.color);
        tagIconImage.color = newColour;
        tagLineImage.color = newColour;
        newColour = GetOpacityColor(distanceFromCamera, tagBackgroundImage.color);
        tagBackgroundImage.color = newColour;
        newColour = GetOpacityColor(distanceFromCamera, tagBlackBackgroundImage.color);
        tagBlackBackgroundImage.color = newColour;
    }

    Color GetOpacityColor(float distance, Color currentColour)
    {

        // InverseLerp clamps to 0..1 over 0–500, so opacity falls linearly from 1 at distance 0 to
        // the 0.1 floor at 450 and beyond; for example, 250 gives 0.5.
        float newOppacity = Mathf.InverseLerp(0f, 500f, distance);
        newOppacity = 1 - newOppacity;

        if (newOppacity >= 1f)
        {
            newOppacity = 1f;
        }
        if (newOppacity <= 0.1f)
        {
            newOppacity = 0.1f;
        }

        // The fade is subtracted after the clamp, so distance 250 with oppacityFade 0.2 gives 0.3,
        // and the result can go below 0.1 or below 0.
        newOppacity -= oppacityFade;
        Color newColour = new Color();

        newColour = currentColour;
        newColour.a = newOppacity;
        return newColour;
    }

    /// <summary>
    /// Both entering and leaving hover re-localise the expedition name; tags without an expedition
    /// object only update the flag.
    /// </summary>
    public void IsHovered(bool b)
    {
        isHovered = b;
        if (cachedExpeditionObject != null)
        {
            resourceTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize(cachedExpeditionObject.ExpeditionNameKey);
        }
    }
    public override void OnClick(BaseEventData data)
    {
        var pointer = data as PointerEventData;
        // Only left clicks act, and the cast above expects PointerEventData. An expedition tag
        // opens the exploration full-screen panel, zooms the map to 6 at the expedition object's
        // map position, then opens expedition setup for it. The hover flag is cleared on any left
        // click.
        if (pointer.button == PointerEventData.InputButton.Left)
        {
            Debug.Log("clicked tag");
            if (cachedExpeditionObject != null)
            {
                SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.OpenFullScreenPanels((int)FullScreenMenuType.Exploration);
                SceneReferenceController.SR.menuController.menuControllerExploration.uIZoomImage.FocusOnImagePosition(6f, SceneReferenceController.SR.menuController.menuControllerExploration.GetMapPositionFromWorldPosition(cachedExpeditionObject.transform.position));
                SceneReferenceController.SR.menuController.menuControllerExploration.expeditionSetup.OpenPanel(cachedExpeditionObject);
            }
            isHovered = false;
        }
    }

    /// <summary>
    /// Forces full alpha on the icon, line and background, overriding SetOpacity until it next
    /// runs. Also sets a fixed enlarged scale for each size class; Medium sets z to 1.2 as well.
    /// </summary>
    public void ResourceTagOpenInfo()
    {
        tagHighlightImage.gameObject.SetActive(true);
        tagIconImage.color = new Color(tagIconImage.color.r, tagIconImage.color.g, tagIconImage.color.b, 1);
        tagLineImage.color = new Color(tagLineImage.color.r, tagLineImage.color.g, tagLineImage.color.b, 1);
        tagBackgroundImage.color = new Color(tagBackgroundImage.color.r, tagBackgroundImage.color.g, tagBackgroundImage.color.b, 1);
        switch (tagSize)
        {
            case TagSize.Large:
                rectTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
                break;
            case TagSize.Medium:
                rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;
            case TagSize.Small:
                rectTransform.localScale = new Vector3(1f, 1f, 1f);

                break;
        }
        // The playback float is written only when it differs from the target: 1 here and -1 in
        // ResourceTagCloseInfo.
        if (animator.GetFloat("playback") != 1)
        {
            animator.SetFloat("playback", 1);
        }
    }
    /// <summary>
    /// Hides the highlight but leaves alpha and scale as ResourceTagOpenInfo set them until
    /// SetOpacity and SetScale run again.
    /// </summary>
    public void ResourceTagCloseInfo()
    {
        tagHighlightImage.gameObject.SetActive(false);
        if (animator.GetFloat("playback") != -1)
        {
            animator.SetFloat("playback", -1);
        }
    }
}
