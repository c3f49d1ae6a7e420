/*
 * Runs a research attachment that turns stored resources into research data over time. While the
 * attachment is active, ProcessResource runs once a second and advances progress on each tick
 * where the resource controller reports the inputs as available. When progress reaches
 * maxProgressTime, CompleteProgress spends the first input and adds research data. The coroutine
 * restarts itself each tick and stores the new handle, so AttachmentDeactivate stops the current
 * one. The active flag and the progress are saved and restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceSinkModule : ResearchAttachmentModule, ISaveable
{
    #region VARIABLES

    [Header("Basic Variables")]
    public List<ResourceCapacity> inputResource = new List<ResourceCapacity>();
    public int researchDataPerTick;
    public int currentProgressTime;
    public int maxProgressTime;

    private Coroutine processRoutine;

    #endregion



    #region ATTACHMENTS

    public override void OnAttachmentComplete()
    {

    }

    public override void AttachmentActivate()
    {
        // only active if complete
        if (attachmentBuildingModule.BuildingStage !=
            BuildingModule.BuildingConstructionStage.ConstructionComplete) return;

        attachmentActive = true;

        //Attachment Module Logic
        processRoutine = StartCoroutine(ProcessResource());
    }

    public override void AttachmentDeactivate()
    {
        if (attachmentActive)
        {
            attachmentActive = false;

            if (processRoutine != null)
            {
                StopCoroutine(processRoutine);
                processRoutine = null;
            }
        }
    }

    #endregion



    #region BUILDING FUNCTIONS

    public void OnDestroy()
    {
        // Stops the loop, then removes this attachment from the parent's attachmentModules list if
        // it is still connected.
        AttachmentDeactivate();

        if (connectedToBuildingModule != null)
        {
            connectedToBuildingModule.attachmentModules.Remove(this);
        }
    }

    #endregion



    #region PROCESSOR

    public IEnumerator ProcessResource()
    {
        //Check that the Player has enough Resources to Run the System
        if (SceneReferenceController.SR.resourceController.HasRequiredResources(inputResource))
        {
            // Example: with maxProgressTime 5, the fifth tick that finds resources available
            // triggers CompleteProgress. Ticks without resources leave progress unchanged.
            currentProgressTime += 1;

            //Consume Input, Add Research Data
            if (currentProgressTime >= maxProgressTime)
            {
                CompleteProgress();
            }
        }

        //Repeat this logic after a second has passed
        yield return new WaitForSeconds(1);

        // The flag is checked after the wait, so deactivating during the wait ends the chain.
        if (attachmentActive)
        {
            processRoutine = StartCoroutine(ProcessResource());
        }
    }

    public void CompleteProgress()
    {
        //Consume the Input Resource
        currentProgressTime = 0;

        // Only the first entry of inputResource is spent, as a negative addition. The research
        // data added is the inherited flatRate truncated to an integer.
        SceneReferenceController.SR.resourceController.AddResource((int)inputResource[0].resourceType, -inputResource[0].amount);

        //Add Science Points
        SceneReferenceController.SR.techTreeController.AddResearchData((int)flatRate);
    }

    #endregion



    #region LOAD DATA
    private object SaveData()
    {
        var SaveData = new SaveEntityData
        {
            isActive = attachmentActive,
            currentProgressTime = currentProgressTime
        };

        return SaveData;
    }
    private void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;

        attachmentActive = data.isActive;
        currentProgressTime = data.currentProgressTime;

        // An attachment saved as active resumes its loop with the restored progress.
        if (attachmentActive == true)
        {
            processRoutine = StartCoroutine(ProcessResource());
        }
    }
    #endregion

    [System.Serializable]
    public struct SaveEntityData
    {
        public bool isActive;
        public int currentProgressTime;
    }
}
