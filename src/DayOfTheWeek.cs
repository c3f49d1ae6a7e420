/// <summary>
/// Monday is 0 here, unlike System.DayOfWeek, where Sunday is 0, so casting between the two shifts
/// the day.
/// </summary>
public enum DayOfTheWeek
{
    Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday
}
