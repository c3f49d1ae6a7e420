/*
 * Displays one sonar-detected resource's image, name, rarity and amount; SetResourceImage assigns
 * the sprite it is given, and resourceSprites is not read here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SonarScrollViewPrefab : MonoBehaviour
{
    public List<Sprite> resourceSprites;
    public Image resourceImage;
    public Text resourceNameText;
    public Text resourceRarityText;
    public Text resourceAmountText;

    public void SetResourceImage(Sprite currentResourceSprite)
    {
        resourceImage.sprite = currentResourceSprite;
    }
}
