using System.Collections;
using System.Windows.Forms;

namespace UserAssist
{
    /// <summary>
    ///     This class is used for sorting the records in the listview
    /// </summary>
    public class ColumnSorter : IComparer
    {
        /// <summary>
        ///     Specifies the column from which the records will be sorted
        /// </summary>
        public int CurrentColumn;

        /// <summary>
        ///     Specifies how the records should be sorted
        /// </summary>
        public SortOrder order = SortOrder.Ascending;

        /// <summary>
        ///     This function does the actual comparison
        /// </summary>
        public int Compare(object x, object y)
        {
            var listx = (ListViewItem) x;
            var listy = (ListViewItem) y;
            // Every item's Tag must hold a UserAssistEntry, or the cast throws even when a text
            // column is being sorted.
            var ra = (UserAssistEntry) listx.Tag;
            var rb = (UserAssistEntry) listy.Tag;
            var i = 0;
            switch (CurrentColumn)
            {
                // Text columns are compared by their displayed text using the current culture
                // rather than by the values in the Tag.
                case 0:
                case 2:
                case 3:
                    // String comparison
                    i = string.Compare(listx.SubItems[CurrentColumn].Text, listy.SubItems[CurrentColumn].Text);
                    break;
                case 5:
                    // A record with no count sorts before any record with a count, and two records
                    // without one compare equal.
                    if (!ra.count.HasValue && !rb.count.HasValue)
                        i = 0;
                    else if (!ra.count.HasValue && rb.count.HasValue)
                        i = -1;
                    else if (ra.count.HasValue && !rb.count.HasValue)
                        i = 1;
                    else
                        i = ra.count.Value.CompareTo(rb.count.Value);
                    break;
                case 6:
                    // Missing last-used times sort first, matching the count column.
                    if (!ra.last.HasValue && !rb.last.HasValue)
                        i = 0;
                    else if (!ra.last.HasValue)
                        i = -1;
                    else if (!rb.last.HasValue)
                        i = 1;
                    else
                        i = ra.last.Value.CompareTo(rb.last.Value);
                    break;
                case 7:
                    // The UTC column treats a missing value the same way as the local time column.
                    if (!ra.lastutc.HasValue && !rb.lastutc.HasValue)
                        i = 0;
                    else if (!ra.lastutc.HasValue)
                        i = -1;
                    else if (!rb.lastutc.HasValue)
                        i = 1;
                    else
                        i = ra.lastutc.Value.CompareTo(rb.lastutc.Value);
                    break;
                // Any other column is parsed as an integer from its displayed text, so a blank or
                // non-numeric cell makes the sort throw.
                default:
                    // Integer comparison
                    var a = int.Parse(listx.SubItems[CurrentColumn].Text);
                    var b = int.Parse(listy.SubItems[CurrentColumn].Text);
                    i = a.CompareTo(b);
                    break;
            }
            // Multiplying by -1 reverses every result, so in descending order records with no
            // value move to the end instead of the start.
            return i*(order == SortOrder.Ascending ? 1 : -1); // Get descending sort order by reversing the sign
        }
    }
}
