/*
 * Exposes an inspector-assigned sprite array and has no logic of its own.
 */
using UnityEngine;


public class MenuControllerIcons : MonoBehaviour
{
    public Sprite[] spritesToUse;


}
