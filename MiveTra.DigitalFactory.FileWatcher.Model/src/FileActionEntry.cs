/*
 * Pairs a FileActionType with its display text; FileActions builds the two shared instances.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class FileActionEntry
    {
        public string DisplayName { get; set; }

        public FileActionType Type { get; set; }
    }
}
