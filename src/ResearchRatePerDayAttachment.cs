using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While active, adds flatRatePerDay to the host research module's attachmentFlatRate plus one unit
/// of power demand, like the RatePerDay type of the research attachment but without the snap list
/// or effector. Activation waits for its own construction; deactivation and destroy reverse the
/// amounts only if it was active.
/// </summary>
public class ResearchRatePerDayAttachment : AttachmentBase
{
   public float flatRatePerDay;

   /// <summary>
   /// Left empty, so no base oxygen or power increase is applied.
   /// </summary>
   public override void OnAttachmentComplete()
   {
      
   }
   
   public override void AttachmentActivate()
   {
      if (attachmentBuildingModule.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete) return;
      
      attachmentActive = true;
      connectedToBuildingModule.researchModule.attachmentFlatRate+=flatRatePerDay;
      connectedToBuildingModule.RequiredPower += 1;
   }

   public override void AttachmentDeactivate()
   {
      if (attachmentActive)
      {
         attachmentActive = false;
         connectedToBuildingModule.researchModule.attachmentFlatRate-=flatRatePerDay;
         connectedToBuildingModule.RequiredPower -= 1;
      }
   }

   public void OnDestroy()
   {
      AttachmentDeactivate();

      if (connectedToBuildingModule != null)
      {
         connectedToBuildingModule.attachmentModules.Remove(this);
      }
   }
}
