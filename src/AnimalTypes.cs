/// <summary>
/// Kind of animal shown by an inventory entry. No kinds are named yet, so only the default value
/// exists.
/// </summary>
public enum AnimalTypes
{
}
