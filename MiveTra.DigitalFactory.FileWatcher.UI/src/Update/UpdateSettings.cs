/*
 * Holds the two update options that UpdateManager copies in its constructor.
 */
namespace MiveTra.DigitalFactory.FileWatcher.UI.Update
{
    public class UpdateSettings
    {
        public bool AutoUpdateEnabled { get; set; }

        public string InstallUrl { get; set; }
    }
}
