/*
 * Shows one task's text and image; CompleteTask passes TaskComplete = true to the animator through
 * SetBoolParam.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TaskObject : MonoBehaviour
{
    public Text taskText;
    public Image taskImage;
    public Animator animator;
    public void CompleteTask()
    {
        animator.SetBoolParam("TaskComplete", true);
    }
}
