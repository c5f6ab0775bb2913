/*
 * Builds an HTML table page in memory. Begin opens the page and table, Header and AddRow append
 * encoded rows, and End closes the tags, so calls must follow that order for well-formed markup.
 */
using System.Net;
using System.Text;

namespace UserAssist
{
    public class SaveHTML : SaveFile
    {
        StringBuilder sb = new StringBuilder();

        public override void Begin()
        {
            sb.AppendLine("<html><body><table border=\"1\">");
        }

        public override void Header(string[] headers)
        {
            sb.Append("<tr>");
            foreach (string s in headers)
                sb.AppendFormat("<th>{0}</th>", WebUtility.HtmlEncode(s));
            sb.AppendLine("</tr>");
        }

        public override void AddRow(string[] data)
        {
            sb.Append("<tr>");
            foreach (string s in data)
                sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(s));
            sb.AppendLine("</tr>");
        }

        public override void End()
        {
            sb.AppendLine("</table></body></html>");
        }

        public override string Content()
        {
            return sb.ToString();
        }
    }
}
