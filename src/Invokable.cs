/// <summary>
/// Parameterless void delegate; any void method that takes no parameters fits it.
/// </summary>
public delegate void Invokable();
