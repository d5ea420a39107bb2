using System;
using MiveTra.DigitalFactory.FileWatcher.Model;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public interface ISettingsView
    {
        /// <summary>
        /// Raised with the boxed new Checked value as sender.
        /// </summary>
        event EventHandler CheckAutostartChanged;

        event EventHandler CheckAutoupdateChanged;

        event EventHandler ClickLegalCompliance;

        void ShowSettings(ApplicationSettings settings);
    }
}
