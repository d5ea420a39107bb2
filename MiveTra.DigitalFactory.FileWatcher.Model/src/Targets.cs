/*
 * Builds the list of targets a user can pick from, based on which gateway action groups are
 * available. Six static TargetEntry objects are shared by every caller. GetTargetsFromActionGroups
 * empties their action lists, refills them from the groups present, and returns only the targets
 * that end up with actions, while GetAll returns all six as they currently stand. Because the
 * objects are reused, each call changes the entries inside any list returned earlier, and GetAll
 * always reflects the most recent build.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public static class Targets
    {
        /// <summary>
        /// DisplayName uses constants declared further down; because they are const, their values
        /// are fixed at compile time, so this declaration order works.
        /// </summary>
        private static readonly TargetEntry _ProductionManager = new TargetEntry
        {
            Type = TargetType.ProductionManager,
            DisplayName = TargetNameProductionManager,
            Actions = new List<TargetActionEntry>()
        };

        private static readonly TargetEntry _IntelliDivide = new TargetEntry
        {
            Type = TargetType.IntelliDivide,
            DisplayName = TargetNameOptimizationCutting,
            Actions = new List<TargetActionEntry>()
        };

        private static readonly TargetEntry _ProductionAssistCutting = new TargetEntry
        {
            Type = TargetType.ProductionAssistCutting,
            DisplayName = TargetNameProductionAssistCutting,
            Actions = new List<TargetActionEntry>()
        };

        private static readonly TargetEntry _IntelliDivideNesting = new TargetEntry
        {
            Type = TargetType.IntelliDivideNesting,
            DisplayName = TargetNameOptimizationNesting,
            Actions = new List<TargetActionEntry>()
        };

        private static readonly TargetEntry _ProductionAssist = new TargetEntry
        {
            Type = TargetType.ProductionAssist,
            DisplayName = TargetNameProductionAssist,
            Actions = new List<TargetActionEntry>()
        };

        private static readonly TargetEntry _MaterialManager = new TargetEntry
        {
            Type = TargetType.MaterialManagerBoards,
            DisplayName = TargetNameMaterialManager,
            Actions = new List<TargetActionEntry>()
        };

        /// <summary>
        /// Target names are fixed strings, while the action display names set below come from
        /// resources each time the method runs.
        /// </summary>
        public const string TargetNameProductionManager = "productionManager";

        public const string TargetNameOptimizationCutting = "intelliDivide Cutting";

        public const string TargetNameProductionAssistCutting = "productionAssist Cutting";

        public const string TargetNameOptimizationNesting = "intelliDivide Nesting";

        public const string TargetNameProductionAssist = "productionAssist";

        public const string TargetNameMaterialManager = "materialManager Boards";

        /// <summary>
        /// Every callback defaults to null. Each callback is copied only onto the actions that use
        /// it, and isValidCallback only onto _ProductionAssistCutting.
        /// </summary>
        public static ICollection<TargetEntry> GetTargetsFromActionGroups(
            IList<GatewayActionGroupEntry> actionGroups,
            Func<IEnumerable<FeedbackWorkplace>> workplacesCallback = null,
            Func<IEnumerable<ImportTemplate>> templatesCallback = null,
            Func<TargetActionType, IEnumerable<ImportTemplate>> optimizationTemplatesCallback = null,
            Func<TargetActionType, IEnumerable<ImportParameter>> optimizationMachinesCallback = null,
            Func<TargetActionType, IEnumerable<ImportParameter>> optimizationParametersCallback = null,
            Func<bool> isValidCallback = null)
        {
            // A fresh list is made for each call, but it holds the shared static entries, not
            // copies.
            var targets = new List<TargetEntry>();

            // The lists are emptied first so each call starts from no actions; without this step,
            // repeated calls would pile up duplicate actions on the shared entries.
            _ProductionManager.Actions.Clear();
            _IntelliDivide.Actions.Clear();
            _ProductionAssistCutting.Actions.Clear();
            _IntelliDivideNesting.Actions.Clear();
            _ProductionAssist.Actions.Clear();
            _MaterialManager.Actions.Clear();

            // Each group check uses Any, so a group listed twice still adds its actions once. A
            // null actionGroups makes Any throw ArgumentNullException.
            if (actionGroups.Any(a => a.ActionGroup == GatewayActionGroup.IndustryDigitalization))
            {
                // The plain import carries no callbacks.
                _ProductionManager.Actions.Add(new TargetActionEntry
                {
                    Type = TargetActionType.Import,
                    DisplayName = Resources.Resources.ActionImport
                });

                // Only this entry receives templatesCallback.
                var templateAction = new TargetActionEntry
                {
                    Type = TargetActionType.ImportViaTemplate,
                    DisplayName = Resources.Resources.ActionImportViaTemplate,
                    TemplatesCallback = templatesCallback
                };

                _ProductionManager.Actions.Add(templateAction);
            }

            // Feedback goes under _ProductionAssist together with the workplaces callback.
            if (actionGroups.Any(a => a.ActionGroup == GatewayActionGroup.ProductionFeedback))
            {
                var feedbackEntry = new TargetActionEntry
                {
                    Type = TargetActionType.Feedback,
                    DisplayName = Resources.Resources.ActionFeedback,
                    WorkplacesCallback = workplacesCallback
                };

                _ProductionAssist.Actions.Add(feedbackEntry);
            }

            // One group fills two targets, three actions under _IntelliDivide and one send action
            // under _ProductionAssistCutting, and both are tagged with the Optimization group.
            if (actionGroups.Any(a => a.ActionGroup == GatewayActionGroup.Optimization))
            {
                // All three optimization actions share the same three callbacks; they differ only
                // in type and display name.
                var importOptimizationEntry = new TargetActionEntry
                {
                    Type = TargetActionType.Import,
                    DisplayName = Resources.Resources.ActionImport,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                    OptimizationMachinesCallback = optimizationMachinesCallback,
                    OptimizationParametersCallback = optimizationParametersCallback,
                };

                var templateCutting = new TargetActionEntry
                {
                    Type = TargetActionType.OptimizationImportViaTemplate,
                    DisplayName = Resources.Resources.ActionImportViaTemplate,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                    OptimizationMachinesCallback = optimizationMachinesCallback,
                    OptimizationParametersCallback = optimizationParametersCallback,
                };

                var templateCuttingExtended = new TargetActionEntry
                {
                    Type = TargetActionType.OptimizationImportAndStart,
                    DisplayName = Resources.Resources.ActionImportAndOptimize,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                    OptimizationMachinesCallback = optimizationMachinesCallback,
                    OptimizationParametersCallback = optimizationParametersCallback,
                };

                _IntelliDivide.Actions.Add(importOptimizationEntry);
                _IntelliDivide.Actions.Add(templateCutting);
                _IntelliDivide.Actions.Add(templateCuttingExtended);
                // ActionGroup is assigned only here, for _ProductionAssistCutting and for
                // _IntelliDivideNesting; the other three targets never get one, so theirs stays
                // null.
                _IntelliDivide.ActionGroup = GatewayActionGroup.Optimization;

                // It is shown with the import label but typed SendToProductionAssist, and it gets
                // only the templates callback.
                var sendToProductionAssistAction = new TargetActionEntry
                {
                    Type = TargetActionType.SendToProductionAssist,
                    DisplayName = Resources.Resources.ActionImport,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                };

                _ProductionAssistCutting.Actions.Add(sendToProductionAssistAction);
                _ProductionAssistCutting.ActionGroup = GatewayActionGroup.Optimization;
            }

            // Mirrors the optimization branch with nesting action types, but fills only
            // _IntelliDivideNesting.
            if (actionGroups.Any(a => a.ActionGroup == GatewayActionGroup.Nesting))
            {
                // A separate Import entry from the optimization one, so the two targets never
                // share an action object.
                var importOptimizationEntry = new TargetActionEntry
                {
                    Type = TargetActionType.Import,
                    DisplayName = Resources.Resources.ActionImport,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                    OptimizationMachinesCallback = optimizationMachinesCallback,
                    OptimizationParametersCallback = optimizationParametersCallback,
                };

                var templateNesting = new TargetActionEntry
                {
                    Type = TargetActionType.OptimizationNestingImportViaTemplate,
                    DisplayName = Resources.Resources.ActionImportViaTemplate,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                    OptimizationMachinesCallback = optimizationMachinesCallback,
                    OptimizationParametersCallback = optimizationParametersCallback,
                };

                var templateNestingExtended = new TargetActionEntry
                {
                    Type = TargetActionType.OptimizationNestingImportAndStart,
                    DisplayName = Resources.Resources.ActionImportAndOptimize,
                    OptimizationTemplatesCallback = optimizationTemplatesCallback,
                    OptimizationMachinesCallback = optimizationMachinesCallback,
                    OptimizationParametersCallback = optimizationParametersCallback,
                };

                _IntelliDivideNesting.Actions.Add(importOptimizationEntry);
                _IntelliDivideNesting.Actions.Add(templateNesting);
                _IntelliDivideNesting.Actions.Add(templateNestingExtended);
                _IntelliDivideNesting.ActionGroup = GatewayActionGroup.Nesting;
            }

            // Adds a single action with no callbacks.
            if (actionGroups.Any(a => a.ActionGroup == GatewayActionGroup.Materialmanagement))
            {
                var importEntry = new TargetActionEntry
                {
                    Type = TargetActionType.ImportViaWoodStore,
                    DisplayName = Resources.Resources.WoodStoreImport
                };

                _MaterialManager.Actions.Add(importEntry);
            }

            // Targets are added in this fixed order, whatever order the groups arrive in, and a
            // target with no actions is left out. Example: groups Optimization and
            // ProductionFeedback give three entries, _IntelliDivide with three actions,
            // _ProductionAssistCutting with one, then _ProductionAssist with one.
            if (_ProductionManager.Actions.Any())
            {
                targets.Add(_ProductionManager);
            }

            if (_IntelliDivide.Actions.Any())
            {
                targets.Add(_IntelliDivide);
            }

            if (_ProductionAssistCutting.Actions.Any())
            {
                // The validity callback goes to this target only, and only when the target is
                // returned.
                _ProductionAssistCutting.IsValidCallback = isValidCallback;
                targets.Add(_ProductionAssistCutting);
            }

            if (_IntelliDivideNesting.Actions.Any())
            {
                targets.Add(_IntelliDivideNesting);
            }

            if (_ProductionAssist.Actions.Any())
            {
                targets.Add(_ProductionAssist);
            }

            if (_MaterialManager.Actions.Any())
            {
                targets.Add(_MaterialManager);
            }

            // An empty actionGroups yields an empty list, with every shared action list left
            // cleared.
            return targets;
        }

        /// <summary>
        /// Returns a new list on each call but the same six shared objects, in the same order as
        /// the build above. Before any build, their action lists are empty. Afterwards they hold
        /// the last build's actions, including targets that build left out because they had none.
        /// </summary>
        public static List<TargetEntry> GetAll()
        {
            return new List<TargetEntry>
            {
                _ProductionManager,
                _IntelliDivide,
                _ProductionAssistCutting,
                _IntelliDivideNesting,
                _ProductionAssist,
                _MaterialManager
            };
        }
    }
}
