using System.Collections.Generic;
using System.Linq;

namespace CFW
{
    /// <summary>
    /// Reads comma separated text whose first line names the columns.
    /// </summary>
    public class CSVReader
    {
        /// <summary>
        /// One dictionary a row, keyed by the header's names, values as strings; blank lines are
        /// skipped.
        /// </summary>
        public List<Dictionary<string, object>> Read(string text)
        {
            var lines = text.Split('\n').Where(i => i.Trim().Length > 0).Select(i => i.TrimEnd('\r').Split(',')).ToList();
            var header = lines.FirstOrDefault() ?? new string[0];
            return lines.Skip(1).Select(values => header.Zip(values).ToDictionary(i => i.First.Trim(), i => (object)i.Second.Trim())).ToList();
        }
    }
}
