namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    /// <summary>
    /// What the folder rows ask of the main presenter.
    /// </summary>
    public interface IMainPresenter
    {
        void RemoveDirectoryTargetConfig(string configId);

        void UpdateStatus();

        void SetStartStopButtonState(bool enabled);
    }
}
