/// <summary>
/// Building Console Categories
/// </summary>
public class WheelCategory : Wheel
{

}
