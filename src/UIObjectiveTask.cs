/*
 * Marks one objective task row as done by setting isCompleted, turning its text green and showing
 * the completion image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIObjectiveTask : MonoBehaviour
{
    public Image isCompletedImage;
    public bool isCompleted;
    public TextMeshProUGUI stepText;

    public void CompleteTask()
    {
        isCompleted = true;
        stepText.color = Color.green;
        isCompletedImage.gameObject.SetActive(true);
    }
}
