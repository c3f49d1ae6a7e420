/// <summary>
/// Sprites of the UI style. The value indexes UIStyle's sprite list, so the order must match the
/// list in the UIStyle asset.
/// </summary>
public enum UISprites
{
    Abundant,
    Aluminum,
    Bait,
    Cancel,
    Checkmark,
    Coal,
    Common,
    Concrete,
    Copper,
    Death,
    EmergentEvent,
    Engineer,
    Explorer,
    Fauna,
    Fuel,
    Gene,
    Generalist,
    Glass,
    Habitat,
    Iron,
    Lead,
    LightBulb,
    Lock,
    MainObjective,
    Oil,
    PoI,
    Rare,
    Resource,
    Scientist,
    Steel,
    SubPropeller,
    Uncommon,
    Unemployed,
    Warning
}
