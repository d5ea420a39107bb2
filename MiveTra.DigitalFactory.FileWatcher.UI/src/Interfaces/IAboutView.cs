/*
 * Declares the about dialog a view shows from an AboutModel and the three link clicks it reports.
 */
using System;
using MiveTra.DigitalFactory.FileWatcher.Model;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public interface IAboutView
    {
        event EventHandler ClickShowLegal;

        event EventHandler ClickShowDataProtectionStatement;

        event EventHandler ClickShowImprint;

        void ShowAboutDialog(AboutModel aboutInformation);
    }
}
