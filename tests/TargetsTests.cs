/*
 * Checks how Targets turns gateway action groups into targets with their actions. The Optimization
 * group is given twice and the method is called twice, yet each target and action must appear only
 * once. That shows neither repeated groups nor repeated calls add duplicates to the shared static
 * entries.
 */
using System.Linq;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Model;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>Targets keeps shared static entries, so the tests that rebuild them run one at a time.</summary>
    [CollectionDefinition("Targets")]
    public class TargetsCollection { }

    [Collection("Targets")]
    public class TargetsTests
    {
        [Fact]
        public void ActionGroupsGiveTheirTargetsAndActions()
        {
            var groups = new[] { GatewayActionGroup.IndustryDigitalization, GatewayActionGroup.Optimization, GatewayActionGroup.Optimization }
                .Select(g => new GatewayActionGroupEntry { ActionGroup = g }).ToList();

            Targets.GetTargetsFromActionGroups(groups); // a second check of the token must not add the actions twice
            var targets = Targets.GetTargetsFromActionGroups(groups).ToList();

            // Two distinct groups yield three targets, expected in exactly this order.
            Assert.Equal(new[] { TargetType.ProductionManager, TargetType.IntelliDivide, TargetType.ProductionAssistCutting }, targets.Select(t => t.Type).ToArray());
            Assert.Equal(new[] { TargetActionType.Import, TargetActionType.ImportViaTemplate }, targets[0].Actions.Select(a => a.Type).ToArray());
            Assert.Equal(new[] { TargetActionType.Import, TargetActionType.OptimizationImportViaTemplate, TargetActionType.OptimizationImportAndStart },
                targets[1].Actions.Select(a => a.Type).ToArray());
            Assert.Equal(new[] { TargetActionType.SendToProductionAssist }, targets[2].Actions.Select(a => a.Type).ToArray());
        }

        [Fact]
        public void NoActionGroupsGiveNoTargets()
        {
            // Must return an empty sequence rather than null, because Assert.Empty rejects null.
            Assert.Empty(Targets.GetTargetsFromActionGroups(new GatewayActionGroupEntry[0]));
        }
    }
}
