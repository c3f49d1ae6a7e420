/*
 * Builds three LOD arrays from inspector lists and chooses which one the target LODGroup uses,
 * based on two light counters. Callers adjust the counters with AddLASV and AddLAFV, then call
 * SetLODs to apply the result. The fully visible set takes priority over the semi-visible set,
 * which takes priority over the darkness set. The arrays are built lazily, on Start or on the
 * first SetLODs call, whichever comes first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LODGroupSwapper : MonoBehaviour
{   
    public LODGroup targetGroup;
    [Serializable] public struct LODInfo
    {
        public MeshRenderer renderer;
        /// <summary>
        /// This is a percentage; Initialise divides it by 100, so 25 becomes a screen-relative
        /// transition height of 0.25.
        /// </summary>
        [Range(0, 100)] public float screenSizePercent;
    }

    //Stored under the assumption that we want to view from longest range to shortest range
    //This means we need lowest LODs first, then higher LODs
    [Header("LOD groups")] [Tooltip("This should be the most performant group")]
    public List<LODInfo> darknessLODGroup;
    [Tooltip("This group should be visible in the range between the camera and the light source")]
    public List<LODInfo> semiVisibleLODGroup;
    [Tooltip("This group should be visible as long as the light is")]
    public List<LODInfo> visibleLODGroup;

    LOD[] darknessLODs;
    LOD[] semiVisibleLODs;
    LOD[] visibleLODs;

    bool inSemiVisibleRange;
    /// <summary>
    /// A positive count sets the matching flag. The count is clamped at zero, so extra removals
    /// cannot leave it negative.
    /// </summary>
    int lightsAffectingSemiVisibility;
    
    bool inFullVisibleRange;
    int lightsAffectingFullVisibility;
    
    void Start()
    {
        if (darknessLODs == null || visibleLODs == null || semiVisibleLODs == null)
        {
            Initialise();
        }
    }

    void Initialise()
    {
        darknessLODs = new LOD[darknessLODGroup.Count];
        for (int i = 0; i < darknessLODGroup.Count; i++)
        {
            // Each LOD gets exactly one renderer. The darkness set is applied straight away, so
            // the group starts in its darkest state.
            darknessLODs[i] = new LOD(darknessLODGroup[i].screenSizePercent / 100f, new Renderer[] { darknessLODGroup[i].renderer });
        }
        targetGroup.SetLODs(darknessLODs);
        targetGroup.RecalculateBounds();

        visibleLODs = new LOD[visibleLODGroup.Count];
        for (int i = 0; i < visibleLODGroup.Count; i++)
        {
            visibleLODs[i] = new LOD(visibleLODGroup[i].screenSizePercent / 100f, new Renderer[] { visibleLODGroup[i].renderer });
        }

        semiVisibleLODs = new LOD[semiVisibleLODGroup.Count];
        for (int i = 0; i < semiVisibleLODGroup.Count; i++)
        {
        semiVisibleLODs[i] = new LOD(semiVisibleLODGroup[i].screenSizePercent / 100f, new Renderer[] { semiVisibleLODGroup[i].renderer });               
        }
    }


    /// <summary>
    /// Applies the array that matches the current flags, then recalculates bounds because the
    /// renderers change. Counter changes have no visible effect until this is called.
    /// </summary>
    public void SetLODs(bool swap)
    {
        if (darknessLODs == null || visibleLODs == null || semiVisibleLODs == null)
        {
            Initialise();
        }

        if (inFullVisibleRange)
            targetGroup.SetLODs(visibleLODs);
        else if (inSemiVisibleRange)
            targetGroup.SetLODs(semiVisibleLODs);
        else
            targetGroup.SetLODs(darknessLODs);

        targetGroup.RecalculateBounds();
    }

    //Counts the lights whose semi and fully visible ranges include this manager
    public void AddLASV(int amount)
    {
        lightsAffectingSemiVisibility += amount;

        if (lightsAffectingSemiVisibility > 0)
        { 
            this.inSemiVisibleRange = true;
        }
        else if (lightsAffectingSemiVisibility <= 0)
        {
            // Example: with a count of 1, AddLASV(-2) gives -1, which is reset to 0 and clears the
            // flag; a later AddLASV(1) sets it again.
            lightsAffectingSemiVisibility = 0;
            this.inSemiVisibleRange = false;
        }
           
    }

    public void AddLAFV(int amount)
    {
        lightsAffectingFullVisibility += amount;

        if (lightsAffectingFullVisibility > 0)
        {
            this.inFullVisibleRange = true;
        }
        else if (lightsAffectingFullVisibility <= 0)
        {
            lightsAffectingFullVisibility = 0;
            this.inFullVisibleRange = false;
        }
    }
}
