using UnityEngine;

/// <summary>
/// Base class for an event option's effect. Subclasses fill in the description and sprite inside
/// TriggerOutcome, so those fields only show the real text after the outcome has fired.
/// </summary>
public class EventOutcome : ScriptableObject
{
    public string outcomeDescription = "NO DESCRIPTION";        // description for what this outcome gives

    [HideInInspector] public string optionAvailabilityText = "OPTION AVAILABLE";   // when it says option available or failed requirements should say blank if its always available or options unknown outcome will say "Fail Requirements"
    [HideInInspector] public bool isResearchOutcome;

    public bool isInputResource;      // Does this give resources or cost resources?
    public int outcomeAmount;         // if research or resources have positive number adds resources or research, negative number subtracts resources
    public Sprite defaultSpriteForMissionRewards;

    public bool hasPlayerIgnored;    //check if the player selected to ignore the event, display report special
    public bool hasFailedRequirements;    //check if the option was greyed cause failed items

    /// <summary>
    /// Defaults to always selectable; subclasses that take something away override this to check
    /// stock.
    /// </summary>
    public virtual bool IsRequirementsMet()
    {
        // VIRTUAL //
        return true;
    }

    public virtual void TriggerOutcome(string eventName)
    {
        // VIRTUAL //
        return;
    }
}
