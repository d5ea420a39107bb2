/*
 * Exception that can carry an InvalidConfigInfo with the details of a bad configuration; the
 * parameterless constructor leaves it null, and neither constructor sets a message.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using System;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigInfo InvalidConfigInfo { get; set; }

        public InvalidConfigurationException()
        {
        }

        public InvalidConfigurationException(InvalidConfigInfo invalidConfigInfo)
        {
            this.InvalidConfigInfo = invalidConfigInfo;
        }
    }
}
