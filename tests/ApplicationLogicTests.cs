/*
 * Tests token validation in ApplicationLogic against the gateway services from Gateway.Factory. A
 * known token yields its targets in a fixed order. Callbacks attached to the targets' actions
 * return the gateway's template, optimization-template and workplace lists. An unknown token
 * yields false and no targets.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.FileWatcher.Logic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    [Collection("Targets")]
    public class ApplicationLogicTests
    {
        /// <summary>
        /// Only the client services factory and a null logger are passed, and the three leading
        /// dependencies stay null, so these tests reach the gateway only through ValidateTokenAsync
        /// and the callbacks it builds.
        /// </summary>
        private readonly ApplicationLogic _Logic = new ApplicationLogic(null, null, null, Gateway.Factory(), NullLogger<ApplicationLogic>.Instance);

        [Fact]
        public async Task KnownTokenGivesItsTargetsWithWorkingCallbacks()
        {
            var (isValid, targets) = await _Logic.ValidateTokenAsync("demo-token");

            Assert.True(isValid);
            Assert.Equal(new[] { TargetType.ProductionManager, TargetType.IntelliDivide, TargetType.ProductionAssistCutting,
                TargetType.IntelliDivideNesting, TargetType.ProductionAssist, TargetType.MaterialManagerBoards }, targets.Select(t => t.Type).ToArray());
            // Local lookup that throws unless exactly one target of that type and exactly one
            // action of that type exist, so a duplicated target or action also fails the test.
            TargetActionEntry Action(TargetType target, TargetActionType action) =>
                targets.Single(t => t.Type == target).Actions.Single(a => a.Type == action);

            var pmTemplates = Action(TargetType.ProductionManager, TargetActionType.ImportViaTemplate).TemplatesCallback();
            Assert.Equal(new[] { "pm-csv", "pm-xml" }, pmTemplates.Select(t => t.Id));
            var cuttingTemplates = Action(TargetType.IntelliDivide, TargetActionType.OptimizationImportViaTemplate)
                .OptimizationTemplatesCallback(TargetActionType.OptimizationImportViaTemplate);
            Assert.Equal(new[] { "id-csv", "id-saw" }, cuttingTemplates.Select(t => t.Id)); // "txt" is no cutting extension
            var workplaces = Action(TargetType.ProductionAssist, TargetActionType.Feedback).WorkplacesCallback();
            Assert.Equal(new[] { "wp-1", "wp-2" }, workplaces.Select(w => w.Id));
        }

        [Fact]
        public async Task UnknownTokenIsNotValid()
        {
            var (isValid, targets) = await _Logic.ValidateTokenAsync("no-such-token");

            Assert.False(isValid);
            // A refused token gives null rather than an empty list, so a caller has to check
            // isValid before touching targets.
            Assert.Null(targets);
        }
    }
}
