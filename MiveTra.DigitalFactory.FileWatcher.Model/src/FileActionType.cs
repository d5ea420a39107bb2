/*
 * What to do with a file after upload; None is -1, outside the zero-based values of the real
 * actions.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public enum FileActionType
    {
        None = -1,
        Delete = 0,
        Move = 1,
    }
}
