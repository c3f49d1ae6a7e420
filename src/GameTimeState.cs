/// <summary>
/// Four game phases valued 0 to 3, in the order Intro, Early, Mid, Late.
/// </summary>
public enum GameTimeState
{
    Intro,
    Early,
    Mid,
    Late
}
