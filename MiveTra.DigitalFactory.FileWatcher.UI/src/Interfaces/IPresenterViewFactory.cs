/*
 * Declares how presenters are built together with their views, so callers never construct either
 * one directly.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;
using MiveTra.DigitalFactory.FileWatcher.UI.Presenter;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public interface IPresenterViewFactory
    {
        (IDirectoryTargetPresenter presenter, DirectoryTargetConfigurationControl view) CreateDirectoryTargetPresenter(
            IMainPresenter mainPresenter, DirectoryTargetConfig config, IWoodStoreDatabaseConfiguration woodStoreDatabaseConfiguration);

        /// <summary>
        /// Only the main presenter is given an existing view; each other method creates its own
        /// control and returns it paired with its presenter.
        /// </summary>
        MainPresenter CreateMainPresenter(IMainView mainView);

        (IPresenter presenter, AboutControl about) CreateAboutPresenter();

        (IPresenter presenter, SettingsControl settings) CreateSettingsPresenter();
    }
}
