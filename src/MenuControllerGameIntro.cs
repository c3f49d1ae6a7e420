/*
 * Holds inspector references to the game and intro canvases, two animators and an intro title
 * area; it has no behaviour.
 */
using UnityEngine;
using TMPro;

public class MenuControllerGameIntro : MonoBehaviour {
    [Header("Canvas'")] 
    public GameObject gameCanvas;
    public GameObject introCanvas;

    [Header("Animators")] 
    public Animator gameTitleFadeAnimator;
    public Animator imageFadeAnimator;
    public GameObject introTitleArea;
}
