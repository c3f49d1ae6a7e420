using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Genome slot UI whose size is restored from defaultSize; crosshatch and dnaCrosshatch cover the
/// slot and its DNA images.
/// </summary>
public class ExpandingGenomeSlot : MonoBehaviour
{
    public List<GameObject> slotObjects; // List of all slot objects
    public List<Image> slotImages; // Refernace Images to change frame of genome slot
    public RectTransform rectTransform; 
    public GameObject crosshatch;
    public GameObject dnaCrosshatch;
    public Image frameImage; // Refernace Images to change frame of genome slot
    public List<Image> DNAImages;
    /// <summary>
    /// The size the slot returns to when it is not expanded.
    /// </summary>
    public Vector2 defaultSize; // Default size of the genome slot UI
    public GameObject addGenomeButtonGameobject;
    public Button addGenomeButton; // Button that players can click to add Genome on mouse click
}
