/*
 * Holds the controls and labels for one manufacturable resource row. It has buttons to lower or
 * raise the resource's maximum capacity and to manufacture it, plus its name, capacity and image.
 * Parallel lists hold the input and output resource objects, names and counts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceItem : MonoBehaviour
{
    [Header("General References")]
    public Button decreaseMaximumResourceCapacity;
    public Button increaseMaximumResourceCapacity;
    public Button manufactureResource;
    public Text resourceName;
    public Text resourceMaximumCapacity;
    public Image resourceImage;
    public List<GameObject> inputResourceGameObjects;
    public List <GameObject> inputResourceGameObjectsForOutputResource;
    public List<Text> inputResourceNameTextList;
    public List <Text> outputResourcesTextList;
    public List <Text> outputResourceCountList;

    public List <Text> inputResourceCountTextList;
    public ProductionResource outputResource;
}
