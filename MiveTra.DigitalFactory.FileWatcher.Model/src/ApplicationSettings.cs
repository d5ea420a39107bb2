/*
 * Two on/off switches, one for starting automatically and one for updating automatically.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class ApplicationSettings
    {
        public bool AutostartEnabled { get; set; }

        public bool AutoUpdateEnabled { get; set; }
    }
}
