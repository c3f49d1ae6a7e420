/// <summary>
/// Full screen menus by the index MenuControllerFullscreenMenus.OpenFullScreenPanels takes.
/// </summary>
public enum FullscreenMenuState
{
    ExpeditionMenu = (int)FullScreenMenuType.Exploration
}
