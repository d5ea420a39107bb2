/*
 * Carries the details of one detected file's import: correlation and job ids, target, detection
 * time, state, error text, workplace, resulting ids and a link. IWatcherNotificationProvider takes
 * it to report import and access errors.
 */
using System;
using System.Collections.Generic;
using MiveTra.DigitalFactory.ApiGateway.Client;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class FileImportInfo
    {
        public string CorrelationId { get; set; }

        public string FileName { get; set; }

        public TargetType Target { get; set; }

        public DateTime FileDetectedAt { get; set; }

        public ImportState ImportStatus { get; set; }

        public string ErrorDetails { get; set; }

        public string JobId { get; set; }

        public string Workplace { get; set; }

        public IList<string> Ids { get; set; }

        public string Link { get; set; }
    }
}
