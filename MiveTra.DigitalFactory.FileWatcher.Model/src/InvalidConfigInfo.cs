/*
 * Names the target whose configuration failed and the message that explains why.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class InvalidConfigInfo
    {
        public TargetType Target { get; set; }

        public string ErrorMessage { get; set; }
    }
}
