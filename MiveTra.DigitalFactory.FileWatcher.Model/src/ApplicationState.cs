/*
 * Enumerates the application states; their values are implicit, numbered from zero in declaration
 * order.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public enum ApplicationState
    {
        ConfiguredRunning,
        ConfiguredStopped,
        AuthenticationFailed,
        ImportError,
        ConfiguredRunningInfo,
        Configure
    }
}
