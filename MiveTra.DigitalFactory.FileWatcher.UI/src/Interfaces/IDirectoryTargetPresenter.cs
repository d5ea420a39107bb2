/*
 * Lets a caller give a directory presenter the target entries for its view.
 */
using System.Collections.Generic;
using MiveTra.DigitalFactory.FileWatcher.Model;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public interface IDirectoryTargetPresenter
    {
        void InitializeViewValues(ICollection<TargetEntry> targetEntries);
    }
}
