/// <summary>
/// Two hooks that an attachment implements: activate and deactivate.
/// </summary>
public interface IAttachmentFunctionality
{
    void AttachmentActivate();
    void AttachmentDeactivate();
}
