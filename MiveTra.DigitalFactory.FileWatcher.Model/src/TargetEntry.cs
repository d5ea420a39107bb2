/*
 * One selectable target: its fixed name and type, a gateway action group that only some targets
 * get, the actions offered under it, and an optional validity check.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using System;
using System.Collections.Generic;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class TargetEntry
    {
        public string DisplayName { get; set; }

        public TargetType Type { get; set; }

        public GatewayActionGroup? ActionGroup { get; set; }

        public IList<TargetActionEntry> Actions { get; set; }

        public Func<bool> IsValidCallback { get; set; }
    }
}
