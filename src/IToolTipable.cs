/// <summary>
/// One method that refreshes tooltip information.
/// </summary>
public interface IToolTipable
{
    void UpdateInfo();
}
