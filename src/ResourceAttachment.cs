using UnityEngine;

/// <summary>
/// Holds a per-day resource capacity increase and a resource type with a multiplier as data only.
/// All three hooks are empty, so nothing is applied, including the base oxygen and power increase.
/// </summary>
public class ResourceAttachment : AttachmentBase
{
   public ResourceCapacity resourceIncreasePerDay;

   public ResourceProductionAttachment resourceProductionAttachment;

   [System.Serializable]
   public struct ResourceProductionAttachment
   {
      public ResourceType resourceType;
      public float multiplier;
   }
   
   public override void OnAttachmentComplete()
   {
      
   }
   
   public override void AttachmentActivate()
   {
      
   }

   public override void AttachmentDeactivate()
   {
      
   }
}
