/*
 * Action kinds a DirectoryTargetConfig can hold, numbered explicitly with None at -1; Targets
 * decides which of them each target offers.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public enum TargetActionType
    {
        None = -1,
        Import = 0,
        Feedback = 1,
        ImportViaTemplate = 2,
        OptimizationImportViaTemplate = 3,
        OptimizationImportAndStart = 4,
        SendToProductionAssist = 5,
        OptimizationNestingImportViaTemplate = 6,
        OptimizationNestingImportAndStart = 7,
        ImportViaWoodStore = 8
    }
}
