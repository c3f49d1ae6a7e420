/// <summary>
/// Passes mod values as object, so each implementer casts them back to its own types.
/// </summary>
public interface IModdable
{
    object GetModProperties();
    void SyncModdableValues(object values);
    void SetModdableValuesVariable();
}
