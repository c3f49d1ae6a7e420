/// <summary>
/// SaveData returns object and LoadData takes object, so each implementer casts its own data.
/// </summary>
public interface ISaveable
{
    object SaveData();
    void LoadData(object loadData);
}
