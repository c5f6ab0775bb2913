/*
 * Builds CSV text in memory. The header and each row become one line each, with every field
 * wrapped in quotes and inner quotes doubled. Content returns everything added so far.
 */
using System.Text;

namespace UserAssist
{
    public class SaveCSV : SaveFile
    {
        StringBuilder sb = new StringBuilder();

        public override void Begin()
        {

        }

        public override void Header(string[] headers)
        {
            Add(headers);
        }

        public override void AddRow(string[] data)
        {
            Add(data);
        }

        public override void End()
        {
        }

        public override string Content()
        {
            return sb.ToString();
        }

        private void Add(string[] data)
        {
            string separator = "";
            foreach (string s in data)
            {
                // A field a"b is written as "a""b". The separator is empty only before the first
                // field, so no leading comma appears.
                sb.AppendFormat("{0}\"{1}\"", separator, s.Replace("\"", "\"\""));
                separator = ",";
            }
            sb.AppendLine();
        }
    }
}
