/*
 * Keeps MenuController's PointerOnScrollView flag in step with the pointer, driven by the required
 * EventTrigger.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class ScrollViewEventTrigger : MonoBehaviour {

    public MenuController MenuController;
    public RectTransform scrollViewRectTransform;


    public void PointerEnter()
    {
        MenuController.PointerOnScrollView = true;
    }

    /// <summary>
    /// The exit event leaves the flag set while the mouse is still inside the scroll view
    /// rectangle, for example when it moves onto a child element.
    /// </summary>
    public void PointerExit()
    {
        // CHECK THAT THE MOUSE IS ACTUALEEN NOT STILL INSIDE THE BOUNDS OF THE TEXT RECT TRANSFORM
        if (RectTransformUtility.RectangleContainsScreenPoint(scrollViewRectTransform, Input.mousePosition))
        {
            // IF W ARE INSIDE THE SCROLL VIEW, REMAIN ON, OTHERWISE TURN OFF
        }
        else
        {
            MenuController.PointerOnScrollView = false;
        }

        
    }
    /// <summary>
    /// Clears the flag when the object is disabled, so it cannot stay set after the view
    /// disappears.
    /// </summary>
    void OnDisable()
    {
        MenuController.PointerOnScrollView = false;
    }
}
