/*
 * Tags which setting a MaterialManagerEventsPayload value refers to; apart from None, the members
 * match the StorageImportParameters fields one by one.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public enum ControlScope
    {
        None,
        Authentication,
        Server,
        User,
        Password,
        Database,
        UnitSystem
    }
}
