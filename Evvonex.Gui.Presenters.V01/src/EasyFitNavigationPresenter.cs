namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Navigation presenter for EasyFit fitting
    /// </summary>
    public class EasyFitNavigationPresenter : NavigationPresenter
    {
    }
}
