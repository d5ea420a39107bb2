namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    /// <summary>
    /// A presenter whose view is shown on demand.
    /// </summary>
    public interface IPresenter
    {
        void Show();
    }
}
