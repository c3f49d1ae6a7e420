/// <summary>
/// Six message kinds; Information is 0 and Positive is 5.
/// </summary>
public enum Messagetype
{
    Information,
    Objective,
    DecisionMaking,
    ImportantInformation,
    Request,
    Positive
}
