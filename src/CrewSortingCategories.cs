/// <summary>
/// Three crew sort keys: first name, last name and specialist.
/// </summary>
public enum CrewSortingCategories
{
    FirstName,
    LastName,
    Specialist
}
