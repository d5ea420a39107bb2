/*
 * One action offered under a target, with optional callbacks that supply workplace, template,
 * machine and parameter choices on demand. Targets sets only the callbacks that fit each action,
 * so the rest stay null. The optimization callbacks take the action type, so one delegate can
 * serve several actions.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using System;
using System.Collections.Generic;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class TargetActionEntry
    {
        public string DisplayName { get; set; }

        public TargetActionType Type { get; set; }

        public Func<IEnumerable<FeedbackWorkplace>> WorkplacesCallback { get; set; }

        public Func<IEnumerable<ImportTemplate>> TemplatesCallback { get; set; }

        public Func<TargetActionType, IEnumerable<ImportTemplate>> OptimizationTemplatesCallback { get; set; }

        public Func<TargetActionType, IEnumerable<ImportParameter>> OptimizationMachinesCallback { get; set; }

        public Func<TargetActionType, IEnumerable<ImportParameter>> OptimizationParametersCallback { get; set; }
    }
}
