/*
 * Holds a specialist type and a potency buff, but all three hooks are empty, so it applies neither
 * these values nor the base oxygen and power increase.
 */
using UnityEngine;

public class GeneticsAttachment : AttachmentBase
{
    public CrewSpecialistType specialistType;
    public float potencyBuff;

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
