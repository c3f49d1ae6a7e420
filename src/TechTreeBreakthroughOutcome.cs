using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Techtree Breakthrough")]
public class TechTreeBreakthroughOutcome : EventOutcome
{
    /// <summary>
    /// Leaves every base field unchanged; the outcome shows its default description.
    /// </summary>
    public override void TriggerOutcome(string eventName)
    {
        // Do nothing.
    }

}
