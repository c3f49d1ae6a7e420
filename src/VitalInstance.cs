/// <summary>
/// One crew member's value of a vital. A class, so a value fetched from Crew.vitalValues is changed
/// in place.
/// </summary>
[System.Serializable]
public class VitalInstance
{
    public int id;
    public float currentValue;
    public float maxValue;
    public float decreaseMultiplier;

    public VitalInstance(int id, float currentValue, float maxValue, float decreaseMultiplier)
    {
        this.id = id;
        this.currentValue = currentValue;
        this.maxValue = maxValue;
        this.decreaseMultiplier = decreaseMultiplier;
    }
}
