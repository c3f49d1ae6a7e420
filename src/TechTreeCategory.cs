/// <summary>
/// Six tech-tree categories, from Population (0) through Resources (5).
/// </summary>
public enum TechTreeCategory
{
    Population,
    ResearchGenetics,
    LifeSupport,
    Power,
    Exploration,
    Resources
}
