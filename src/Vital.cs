using UnityEngine;

/// <summary>
/// Definition of one crew vital. CrewManager keeps one of each kind and gives every crew member a
/// VitalInstance under the vital's id. The update hooks let a vital act on a crew member's value;
/// the base ones leave it as it is, apart from keeping it between 0 and the max after an update.
/// </summary>
[System.Serializable]
public class Vital
{
    // Keys of Crew.vitalValues; they match CrewManager.HEALTH, HUNGER, OXYGEN and SANITY.
    public const int HP = CrewManager.HEALTH;
    public const int Hunger = CrewManager.HUNGER;
    public const int Sanity = CrewManager.SANITY;

    public static class VitalType
    {
        public const int Oxygen = CrewManager.OXYGEN;
    }

    public int id;
    public string name;
    public int defaultAmount;
    public float decreaseMultiplyer;

    public virtual void VitalBeforeUpdate(VitalInstance vitalInstance)
    {
    }

    public virtual void VitalUpdate(Crew crew, VitalInstance vitalInstance)
    {
    }

    public virtual void VitalAfterUpdate(VitalInstance vitalInstance)
    {
        vitalInstance.currentValue = Mathf.Clamp(vitalInstance.currentValue, 0, vitalInstance.maxValue);
    }
}
