/*
 * Target kinds with explicit values; ProductionManager and ProductionManagerZip both equal 0, so
 * they are one value and compare equal.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public enum TargetType
    {
        None = -1,
        ProductionManager = 0,
        ProductionManagerZip = 0,
        IntelliDivide = 1,
        ProductionAssistCutting = 2,
        IntelliDivideNesting = 3,
        ProductionAssist = 4,
        MaterialManagerBoards = 5
    }
}
