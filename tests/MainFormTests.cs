/*
 * Tests the form against real values written under the current user's UserAssist key: a 72-byte
 * entry with a time, a 16-byte one, and a sibling key without a Count subkey. Each test seeds the
 * registry and builds a fresh form, and Dispose deletes both keys again. Rows keeps only the rows
 * of the test key, so the user's own entries don't disturb the checks.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using UserAssist;
using Xunit;

public class MainFormTests : IDisposable
{
    const string Root = @"Software\Microsoft\Windows\CurrentVersion\Explorer\UserAssist\";
    const string Guid = "{7e570000-0000-0000-0000-000000000001}";
    static readonly DateTime Time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
    readonly MainForm form;

    public MainFormTests()
    {
        using (var values = Registry.CurrentUser.CreateSubKey(Root + Guid + @"\Count"))
        {
            values.SetValue(@"P:\Grfg\ncc.rkr", Data(72, 2, 5, Time.ToFileTimeUtc()));
            values.SetValue("Byq<&>", Data(16, 3, 9, 0));
        }
        // Has no Count subkey, exercising the skip in ReadEntries.
        Registry.CurrentUser.CreateSubKey(Root + Guid + "0").Close();
        form = new MainForm();
    }

    public void Dispose()
    {
        form.Dispose();
        Registry.CurrentUser.DeleteSubKeyTree(Root + Guid);
        Registry.CurrentUser.DeleteSubKeyTree(Root + Guid + "0");
    }

    /// <summary>
    /// Lays data out as the entry reads it: session at 0, count at 4, and a FILETIME at 60 only for
    /// 72-byte data.
    /// </summary>
    static byte[] Data(int length, int session, int count, long time)
    {
        var data = new byte[length];
        BitConverter.GetBytes(session).CopyTo(data, 0);
        BitConverter.GetBytes(count).CopyTo(data, 4);
        if (length == 72)
            BitConverter.GetBytes(time).CopyTo(data, 60);
        return data;
    }

    string[][] Rows() => form.list.Items.Cast<ListViewItem>().Where(i => i.Text == Guid)
        .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();

    [Fact]
    public void ListsDecodedEntries()
    {
        var rows = Rows().OrderBy(r => r[3]).ToArray();
        Assert.Equal(2, rows.Length);
        // The 16-byte value gets session 3 but no count or time, so those cells are empty.
        Assert.Equal(new[] { "Old<&>", "Byq<&>", "3", "", "", "" }, rows[0].Skip(2));
        Assert.Equal(new[] { @"C:\Test\app.exe", @"P:\Grfg\ncc.rkr", "2", "5", Time.ToLocalTime().ToString(), Time.ToString() }, rows[1].Skip(2));
        // Both values come from one key, so their indexes are consecutive in either order.
        Assert.Equal(1, Math.Abs(int.Parse(rows[0][1]) - int.Parse(rows[1][1])));
    }

    [Fact]
    public void EntryRules()
    {
        var key = new UserAssistKey { key = Guid, index = 1 };
        Assert.Equal("Abc-Za 9!", new UserAssistEntry(key, "Nop-Mn 9!", new byte[0]).name);
        var zeroTime = new UserAssistEntry(key, "", Data(72, 1, 4, 0));
        Assert.Equal(4, zeroTime.count);
        Assert.Null(zeroTime.last);
        Assert.Null(zeroTime.lastutc);
        var tooShort = new UserAssistEntry(key, "", new byte[3]);
        Assert.Equal(0, tooShort.session);
        Assert.Null(tooShort.count);
    }

    [Fact]
    public void HeaderClickSortsAndReverses()
    {
        // Reading Handle creates the native control before the clicks. OnColumnClick is protected,
        // so reflection is used to raise the ColumnClick event.
        var handle = form.list.Handle;
        var click = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
        // Column 5 is Count; ascending puts the empty count of the 16-byte entry before 5.
        click.Invoke(form.list, new object[] { new ColumnClickEventArgs(5) });
        Assert.Equal(new[] { "", "5" }, Rows().Select(r => r[5]));
        click.Invoke(form.list, new object[] { new ColumnClickEventArgs(5) });
        Assert.Equal(new[] { "5", "" }, Rows().Select(r => r[5]));
        // Switching to another column and back restarts at ascending.
        click.Invoke(form.list, new object[] { new ColumnClickEventArgs(1) });
        click.Invoke(form.list, new object[] { new ColumnClickEventArgs(5) });
        Assert.Equal(new[] { "", "5" }, Rows().Select(r => r[5]));
    }

    [Fact]
    public void SorterPutsMissingTimesFirstAndIndexByNumber()
    {
        // Compares items directly, without a list: columns 6 and 7 hold times and column 1 the
        // index, where 2 must sort before 10 as a number.
        var key = new UserAssistKey();
        var withTime = new ListViewItem(new[] { "", "10" }) { Tag = new UserAssistEntry(key, "", Data(72, 0, 0, 1)) };
        var without = new ListViewItem(new[] { "", "2" }) { Tag = new UserAssistEntry(key, "", new byte[0]) };
        var sorter = new ColumnSorter { CurrentColumn = 6 };
        Assert.True(sorter.Compare(without, withTime) < 0);
        sorter.CurrentColumn = 7;
        Assert.True(sorter.Compare(withTime, without) > 0);
        sorter.CurrentColumn = 1;
        Assert.True(sorter.Compare(without, withTime) < 0);
    }

    [Fact]
    public void SavesCsv()
    {
        var csv = form.Save(new SaveCSV());
        Assert.StartsWith("\"Key\",\"Index\",\"Name\",\"Encoded name\",\"Session\",\"Count\",\"Last\",\"Last UTC\"", csv);
        Assert.Contains("\"Old<&>\",\"Byq<&>\",\"3\",\"\",\"\",\"\"", csv);
        var quoted = new SaveCSV();
        // An embedded quote is doubled inside the quoted field.
        quoted.AddRow(new[] { "a\"b", "c" });
        Assert.Equal("\"a\"\"b\",\"c\"" + Environment.NewLine, quoted.Content());
    }

    [Fact]
    public void SavesHtml()
    {
        var html = form.Save(new SaveHTML());
        Assert.Contains("<tr><th>Key</th><th>Index</th><th>Name</th>", html);
        // HTML-special characters in the decoded name are escaped as entities.
        Assert.Contains("<td>Old&lt;&amp;&gt;</td>", html);
        Assert.StartsWith("<html><body><table", html);
        Assert.EndsWith("</table></body></html>" + Environment.NewLine, html);
    }
}
