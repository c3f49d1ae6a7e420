/// <summary>
/// Three internal mesh kinds: exterior, interior and nav.
/// </summary>
internal enum ModMeshType
{
    Exterior,
    Interior,
    Nav
}
