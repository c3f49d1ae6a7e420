/// <summary>
/// Starts at Critical = 1, so Excellent is 5 and the default value 0 matches no member.
/// </summary>
public enum CrewRelationStates { Critical = 1, Poor, Normal, Positive, Excellent }

