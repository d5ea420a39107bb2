/*
 * Root configuration: an access token, a feedback cache interval that defaults to 30 seconds,
 * automatic update switched on by default, and one DirectoryTargetConfig per watched directory.
 */
using System.Collections.Generic;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class Config
    {
        public string AccessToken { get; set; }
        public int FeedbackCacheIntervalInSeconds { get; set; } = 30;
        public List<DirectoryTargetConfig> DirectoryTargetConfigs { get; } = new List<DirectoryTargetConfig>();
        public bool AutoUpdate { get; set; } = true;
    }
}
