/*
 * One changed setting: its text value, the ControlScope field it is for, and a flag that enables
 * start and stop.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class MaterialManagerEventsPayload
    {
        public string Value { get; set; }


        public ControlScope Scope { get; set; }


        public bool EnableStartStopButton { get; set; }
    }
}
