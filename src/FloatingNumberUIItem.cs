/*
 * References the text and animator of one floating number element.
 */
using UnityEngine.UI;
using UnityEngine;

public class FloatingNumberUIItem : MonoBehaviour
{
    public Text numberText;
    public Animator animator;
}
