/*
 * Supplies the fixed list of after-upload file actions to choose from, built once from two static
 * entries whose display names come from resources.
 */
using System.Collections.ObjectModel;
using MiveTra.DigitalFactory.FileWatcher.Resources;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public static class FileActions
    {
        /// <summary>
        /// Static initializers read the resource strings once, when the class is first used, in
        /// whatever culture is current at that moment.
        /// </summary>
        private static readonly FileActionEntry _Delete = new FileActionEntry
        {
            Type = FileActionType.Delete, DisplayName = Resources.Resources.FileActionDelete
        };

        /// <summary>
        /// FileActionType.None has no entry, so it is never offered in the list.
        /// </summary>
        private static readonly FileActionEntry _Move = new FileActionEntry
        {
            Type = FileActionType.Move, DisplayName = Resources.Resources.FileActionMove
        };

        private static Collection<FileActionEntry> _Entries;

        public static Collection<FileActionEntry> Entries
        {
            get
            {
                // Built on the first read and cached; later reads return the same instance, so a
                // change made through it is seen by every caller.
                if (_Entries != null)
                {
                    return _Entries;
                }

                _Entries = new Collection<FileActionEntry>
                {
                    _Delete,
                    _Move
                };

                return _Entries;
            }
        }
    }
}
