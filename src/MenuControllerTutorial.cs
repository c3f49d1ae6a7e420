/*
 * Highlights UI for tutorial tasks by swapping materials. When the tutorial was selected,
 * SetActiveTaskTutorial finds the TutorialTask whose event task ID matches and records it as
 * current. It then gives that task's images and texts either the highlight material or the default
 * material. TutorialTask reads both materials from the scene's menu controller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerTutorial : MonoBehaviour
{

    public Material defaultMaterial;
    public Material highlightMaterial;
    
    public EventTaskBase currentTask;

    public List<TutorialTask> tutorialTasks = new List<TutorialTask>();

    public void SetActiveTaskTutorial(EventTaskBase eventTaskBase, bool activate)
    {
        if (!SceneReferenceController.SR.persistantController.isTutorialSelected)
        {
            return;
        }

        // Takes the first entry with a matching ID, so later duplicates are never used. An unknown
        // ID returns before currentTask is changed.
        var tf = tutorialTasks.FirstOrDefault(_ => _.eventTaskBase.eventTaskID == eventTaskBase.eventTaskID);
        if (tf == null)
        {
            return;
        }

        // Updated on deactivation as well as on activation.
        currentTask = tf.eventTaskBase;

        if (activate) tf.OnActivate();
        else tf.OnDeactivate();

    }
}

[System.Serializable]
public class TutorialTask
{
    public EventTaskBase eventTaskBase;
    public List<Image> highlightImages;
    public List<Text> highlightTexts;

    public void OnActivate()
    {
        for (int i = 0; i < highlightImages.Count; i++)
        {
            // The material comes through the scene-wide menu controller and not from a reference
            // the task holds itself.
            highlightImages[i].material = SceneReferenceController.SR.menuController.menuControllerTutorial.highlightMaterial;
        }
        for (int i = 0; i < highlightTexts.Count; i++)
        {
            highlightTexts[i].material = SceneReferenceController.SR.menuController.menuControllerTutorial.highlightMaterial;
        }
    }

    public void OnDeactivate()
    {
        for (int i = 0; i < highlightImages.Count; i++)
        {
            highlightImages[i].material = SceneReferenceController.SR.menuController.menuControllerTutorial.defaultMaterial;
        }
        for (int i = 0; i < highlightTexts.Count; i++)
        {
            highlightTexts[i].material = SceneReferenceController.SR.menuController.menuControllerTutorial.defaultMaterial;
        }
    }
}
