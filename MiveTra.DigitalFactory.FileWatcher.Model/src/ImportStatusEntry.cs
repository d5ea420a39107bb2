using System;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class ImportStatusEntry
    {
        private const string _DateTimeFormatString = "yyyy-MM-dd HH:mm:ss";

        public DateTime Timestamp { get; set; }

        public string FileName { get; set; }

        public string Target { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Builds one semicolon-separated line that ends in a newline. For example, a timestamp of
        /// 5 March at 14:07:09 becomes "...-03-05 14:07:09;name;target;state". A line break in the
        /// state is written as "\n" and read back as a line break. A semicolon inside a field would
        /// shift the columns when the line is read back.
        /// </summary>
        public string ToCsvString()
        {
            return Timestamp.ToString(_DateTimeFormatString) + ";" + FileName + ";" + Target + ";" + State?.Replace(Environment.NewLine, "\\n") +
                   Environment.NewLine;
        }

        /// <summary>
        /// The header line has the same column order as ToCsvString.
        /// </summary>
        public static string GetImportEntryHeader()
        {
            return "Timestamp;FileName;Target;State" + Environment.NewLine;
        }

        /// <summary>
        /// Expects at least four fields with the timestamp in the write format. Fewer fields throw
        /// IndexOutOfRangeException, and a mismatched timestamp throws FormatException.
        /// </summary>
        public static ImportStatusEntry FromCsv(string csvLine)
        {
            var values = csvLine.Split(';');

            return new ImportStatusEntry
            {
                Timestamp = DateTime.ParseExact(values[0], _DateTimeFormatString, null),
                FileName = Convert.ToString(values[1]),
                Target = Convert.ToString(values[2]),
                State = Convert.ToString(values[3]).Replace("\\n", Environment.NewLine)
            };
        }
    }
}
