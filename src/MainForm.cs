/*
 * Reads the current user's UserAssist registry values into a sortable list and exports that list.
 * The constructor builds the columns and menu, then ReadEntries fills one row per value and keeps
 * the decoded entry in the row's Tag. The sorter is attached afterward, and each header click
 * updates its column and order before re-sorting. Save walks the rows in their displayed order
 * through a SaveFile writer, and the File menu picks CSV or HTML from the dialog's filter.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Microsoft.Win32;

namespace UserAssist
{
    /// <summary>
    ///     The main window, listing the current user's UserAssist entries
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Shared by the list headers and the saved header row, so their order must match the
        /// sub-items built in ReadEntries.
        /// </summary>
        static readonly string[] columns = { "Key", "Index", "Name", "Encoded name", "Session", "Count", "Last", "Last UTC" };
        public ListView list = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
        ColumnSorter sorter = new ColumnSorter();

        public MainForm()
        {
            Text = "Security";
            Width = 1000;
            Height = 600;
            foreach (var column in columns)
                list.Columns.Add(column, 120);
            var file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Save...", null, SaveClick);
            var menu = new MenuStrip();
            menu.Items.Add(file);
            // The list is added before the menu so the menu is docked at the top first and the
            // filling list takes only the space below it.
            Controls.Add(list);
            Controls.Add(menu);
            MainMenuStrip = menu;
            try
            {
                ReadEntries();
            }
            catch (SecurityException e)
            {
                // A denied registry read shows the message but still opens the form with whatever
                // rows were added before the exception.
                MessageBox.Show(e.Message);
            }
            list.ListViewItemSorter = sorter;
            list.ColumnClick += ColumnClick;
        }

        void ReadEntries()
        {
            using (var userAssist = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\UserAssist"))
            {
                if (userAssist == null)
                    return;
                // Counts values across all keys, starting at 1, so each index is unique in the
                // list and follows enumeration order.
                var index = 0;
                foreach (var guid in userAssist.GetSubKeyNames())
                    using (var values = userAssist.OpenSubKey(guid + @"\Count"))
                    {
                        // A key without a Count subkey is skipped, and the index does not advance
                        // for it.
                        if (values == null)
                            continue;
                        foreach (var value in values.GetValueNames())
                        {
                            var key = new UserAssistKey { key = guid, index = ++index };
                            var e = new UserAssistEntry(key, value, (byte[]) values.GetValue(value));
                            list.Items.Add(new ListViewItem(new[] { guid, index.ToString(), e.name, value, e.session.ToString(),
                                e.count.ToString(), e.last.ToString(), e.lastutc.ToString() }) { Tag = e });
                        }
                    }
            }
        }

        void ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == sorter.CurrentColumn)
                sorter.order = sorter.order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                sorter.CurrentColumn = e.Column;
                sorter.order = SortOrder.Ascending;
            }
            list.Sort();
        }

        /// <summary>
        ///     Writes the list, in its current order, with the given writer and returns the content
        /// </summary>
        public string Save(SaveFile file)
        {
            file.Begin();
            file.Header(columns);
            foreach (ListViewItem item in list.Items)
                file.AddRow(item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray());
            file.End();
            return file.Content();
        }

        void SaveClick(object sender, EventArgs e)
        {
            // FilterIndex is 1-based, so 1 picks CSV and any other choice picks HTML.
            using (var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv|HTML (*.html)|*.html" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    File.WriteAllText(dialog.FileName, Save(dialog.FilterIndex == 1 ? (SaveFile) new SaveCSV() : new SaveHTML()));
        }
    }
}
