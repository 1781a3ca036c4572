using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MyMultiTool.Tests;

public class CustomFileDateTests
{
    private static readonly DateTime Old = new DateTime(2010, 5, 17, 8, 9, 10);
    private static readonly DateTime Stamp = new DateTime(2021, 3, 4, 5, 6, 7);

    private static object Context(MainForm form) => Ui.Field(form, "customFileDateTabContext")!;

    private static T Ctl<T>(MainForm form, string name) => (T)Ui.Field(Context(form), name)!;


    private static ListView List(MainForm form) => Ctl<ListView>(form, "list");

    private static FileBrowserState State(MainForm form) => Ctl<FileBrowserState>(form, "browserState");

    /// <summary>The tab starts at C:\, which Mono lacks; the test puts its folder in the tab's state.</summary>
    private static void Browse(MainForm form, string dir)
    {
        State(form).CurrentPath = dir;
        Ui.Raise(List(form), "OnKeyDown", new KeyEventArgs(Keys.F5));
    }

    private static void SelectRow(MainForm form, string text)
    {
        foreach (ListViewItem item in List(form).Items)
            item.Selected = item.Text == text;
    }

    private static void Pick(MainForm form, DateTime dt)
    {
        Ctl<NumericUpDown>(form, "yearUpDown").Value = dt.Year;
        Ctl<NumericUpDown>(form, "monthUpDown").Value = dt.Month;
        Ctl<NumericUpDown>(form, "dayUpDown").Value = dt.Day;
        Ctl<NumericUpDown>(form, "hourUpDown").Value = dt.Hour;
        Ctl<NumericUpDown>(form, "minUpDown").Value = dt.Minute;
        Ctl<NumericUpDown>(form, "secUpDown").Value = dt.Second;
    }

    private static DateTime Picked(MainForm form) => new DateTime(
        (int)Ctl<NumericUpDown>(form, "yearUpDown").Value, (int)Ctl<NumericUpDown>(form, "monthUpDown").Value,
        (int)Ctl<NumericUpDown>(form, "dayUpDown").Value, (int)Ctl<NumericUpDown>(form, "hourUpDown").Value,
        (int)Ctl<NumericUpDown>(form, "minUpDown").Value, (int)Ctl<NumericUpDown>(form, "secUpDown").Value);

    private static void Apply(MainForm form) => Ctl<Button>(form, "applyBtn").PerformClick();

    private static string Text(MainForm form, string label) => Ctl<Label>(form, label).Text;

    private static void Menu(MainForm form, string text, string parent) => Ui.FindMenuItem(form, text, parent)!.PerformClick();

    private static void Touch(string path, DateTime dt)
    {
        if (Directory.Exists(path))
        {
            Directory.SetCreationTime(path, dt);
            Directory.SetLastWriteTime(path, dt);
            Directory.SetLastAccessTime(path, dt);
        }
        else
        {
            File.SetCreationTime(path, dt);
            File.SetLastWriteTime(path, dt);
            File.SetLastAccessTime(path, dt);
        }
    }

    private static string[] RunLogs() => Directory.GetFiles(Application.StartupPath, "Custom File Date *.txt");

    /// <summary>
    /// root\work holds a.txt, b.mp3 and sub\c.txt, all dated Old; the tab lists root with the
    /// "work" row selected. Folders and the run logs written meanwhile are deleted afterwards.
    /// </summary>
    private static void WithWork(Action<MainForm, string> body, Action<string>? prepare = null)
    {
        var root = Ui.NewTempDir();
        var logsBefore = RunLogs();
        try
        {
            var work = Path.Combine(root, "work");
            Directory.CreateDirectory(Path.Combine(work, "sub"));
            foreach (var name in new[] { "a.txt", "b.mp3", Path.Combine("sub", "c.txt") })
                File.WriteAllText(Path.Combine(work, name), name);
            prepare?.Invoke(work);
            foreach (var path in Directory.GetFiles(work, "*", SearchOption.AllDirectories).Concat(new[] { Path.Combine(work, "sub"), work }))
                Touch(path, Old);
            Ui.WithMainForm(form =>
            {
                Ui.Tab(form, "CustomFileDate");
                Browse(form, root);
                SelectRow(form, "work");
                Pick(form, Stamp);
                body(form, work);
            });
        }
        finally
        {
            Directory.Delete(root, true);
            Ui.DeleteAppFiles();
            foreach (var log in RunLogs().Except(logsBefore))
                File.Delete(log);
        }
    }

    [Fact]
    public void ChangeSetsTheTimesOfFilesAndFoldersAndShowsTheCounters()
    {
        WithWork((form, work) =>
        {
            Apply(form);
            foreach (var name in new[] { "a.txt", "b.mp3", Path.Combine("sub", "c.txt") })
                Assert.Equal(Stamp, File.GetLastWriteTime(Path.Combine(work, name)));
            Assert.Equal(Stamp, Directory.GetLastWriteTime(Path.Combine(work, "sub")));
            Assert.Equal(Stamp, Directory.GetLastWriteTime(work));
            Assert.Equal("Статус: Готово!", Text(form, "statusLbl"));
            Assert.Equal("Променени: 5", Text(form, "changedLbl"));
            Assert.Equal("Пропуснати: 0", Text(form, "skippedLbl"));
            Assert.Equal("Грешки: 0", Text(form, "errorsLbl"));
            Assert.True(Ctl<Label>(form, "changedLbl").Visible);
            Assert.True(List(form).Items.Cast<ListViewItem>().Single(i => i.Selected).Text == "work");

            // The counters follow the language, and the list is listed again in it: ".." stays
            // first under a descending sort, Ctrl+A leaves it out, and a run takes the chosen folder.
            Ui.FindMenuItem(form, "English")!.PerformClick();
            try
            {
                Assert.Equal("Changed: 5", Text(form, "changedLbl"));
                var list = List(form);
                Ui.Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
                Ui.Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
                Assert.Equal("work", list.Items[1].Text);
                Ui.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
                Assert.Equal(new[] { "work" }, list.SelectedItems.Cast<ListViewItem>().Select(i => i.Text));
                Touch(work, Old);
                Apply(form);
                Assert.Equal(Stamp, Directory.GetLastWriteTime(work));
                Assert.Equal("Status: Done!", Text(form, "statusLbl"));
            }
            finally
            {
                Ui.FindMenuItem(form, "Български")!.PerformClick();
            }
        });
    }

    [Fact]
    public void AnImpossibleDateTouchesNothing()
    {
        WithWork((form, work) =>
        {
            Ctl<NumericUpDown>(form, "monthUpDown").Value = 2;
            Ctl<NumericUpDown>(form, "dayUpDown").Value = 31;
            Apply(form);
            Assert.Equal("Статус: Невалидна дата/час", Text(form, "statusLbl"));
            Assert.Equal(Old, File.GetLastWriteTime(Path.Combine(work, "a.txt")));
            Assert.Equal(Old, Directory.GetLastWriteTime(work));
        });
    }

    [Fact]
    public void DontChangeLeavesTheRulesExtensionsAndCountsThemSkipped()
    {
        WithWork((form, work) =>
        {
            var box = Ui.FindMenuItem(form, "Не променяй")!.DropDownItems.OfType<ToolStripTextBox>().Single().TextBox;
            Ui.Raise(box, "OnLeave", EventArgs.Empty);
            Assert.Equal("Пример: mp3", box.Text);
            Ui.Raise(box, "OnEnter", EventArgs.Empty);
            Assert.Equal("", box.Text);
            box.Text = "mp3";
            Ui.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("Добавено", box.Text);
            Assert.Contains("*.mp3", File.ReadAllLines(Path.Combine(Ui.AppDir, "Don't change.txt")));

            Menu(form, "Включено", "Не променяй");
            Assert.False(Ui.FindMenuItem(form, "Изключено", "Не променяй")!.Checked);
            Apply(form);
            Assert.Equal(Old, File.GetLastWriteTime(Path.Combine(work, "b.mp3")));
            Assert.Equal(Stamp, File.GetLastWriteTime(Path.Combine(work, "a.txt")));
            Assert.Equal("Пропуснати: 1", Text(form, "skippedLbl"));
        });
    }

    [Fact]
    public void OnlyTheChosenTimesAreWritten()
    {
        // Mono takes a file's creation time from its last-write time, so Modified goes off too.
        WithWork((form, work) =>
        {
            Menu(form, "Създаден", "Промени");
            Menu(form, "Променен", "Промени");
            Apply(form);
            var a = Path.Combine(work, "a.txt");
            Assert.Equal(Old, File.GetCreationTime(a));
            Assert.Equal(Old, File.GetLastWriteTime(a));
            Assert.Equal(Stamp, File.GetLastAccessTime(a));
        });
    }

    [Fact]
    public void AnUncheckedDayKeepsEachFilesOwnDay()
    {
        WithWork((form, work) =>
        {
            File.SetLastWriteTime(Path.Combine(work, "b.mp3"), new DateTime(2011, 6, 3, 1, 2, 3));
            Menu(form, "Ден", "Избери");
            Apply(form);
            Assert.Equal(new DateTime(2021, 3, 17, 5, 6, 7), File.GetLastWriteTime(Path.Combine(work, "a.txt")));
            Assert.Equal(new DateTime(2021, 3, 3, 5, 6, 7), File.GetLastWriteTime(Path.Combine(work, "b.mp3")));
        });
    }

    [Fact]
    public void FolderSubfoldersAndExifFollowTheMenu()
    {
        WithWork((form, work) =>
        {
            Menu(form, "Папка", "Промени");
            Menu(form, "Подпапки", "Промени");
            Apply(form);
            // libgdiplus neither reads EXIF from a stream nor writes it, so under Mono the photo has
            // no tag to set: it is left as it was, and only its times are set.
            var photo = Path.Combine(work, "photo.jpg");
            Assert.Equal(Jpeg(), File.ReadAllBytes(photo));
            Assert.Equal(Stamp, File.GetLastWriteTime(photo));
            Assert.Equal(Stamp, File.GetLastWriteTime(Path.Combine(work, "a.txt")));
            Assert.Equal(Old, File.GetLastWriteTime(Path.Combine(work, "sub", "c.txt")));
            Assert.Equal(Old, Directory.GetLastWriteTime(Path.Combine(work, "sub")));
            // No temporary file passed through work, so its time is as it was.
            Assert.Equal(Old, Directory.GetLastWriteTime(work));
        }, work => File.WriteAllBytes(Path.Combine(work, "photo.jpg"), Jpeg()));
    }

    [Fact]
    public void SaveLogWritesEachRunToANewFile()
    {
        WithWork((form, work) =>
        {
            var before = RunLogs();
            Apply(form);
            var log = Assert.Single(RunLogs().Except(before));
            var text = File.ReadAllText(log);
            Assert.Contains("Base path: " + work + ", Time set to 05:06:07", text);
            Assert.Contains("Processed: 5/5, Skipped: 0, Errors: 0", text);

            Ctl<CheckBox>(form, "chkLog").Checked = false;
            before = RunLogs();
            Apply(form);
            Assert.Empty(RunLogs().Except(before));
        });
    }

    [Fact]
    public void RememberedDateTimeComesBackAfterARestartOnlyWhileRememberIsOn()
    {
        var picked = new DateTime(2019, 8, 7, 6, 5, 4);
        Ui.WithMainForm(form =>
        {
            Menu(form, "Запази дата/час", "Запази");
            Assert.False(Ui.FindMenuItem(form, "Не помни дата/час")!.Checked);
            Pick(form, picked);
        }, restartFollows: true);
        Ui.WithMainForm(form =>
        {
            Assert.Equal(picked, Picked(form));
            Menu(form, "Не помни дата/час", "Запази");
        }, keepSettings: true, restartFollows: true);
        Ui.WithMainForm(form => Assert.Equal(DateTime.Today, Picked(form)), keepSettings: true);
    }

    [Fact]
    public void ResetReturnsTheTabToItsStart()
    {
        WithWork((form, work) =>
        {
            Apply(form);
            Menu(form, "Нулиране", "Custom File Date");
            Assert.Equal(DateTime.Today, Picked(form));
            Assert.False(Ctl<Label>(form, "changedLbl").Visible);
            Assert.Equal("Статус: Готов", Text(form, "statusLbl"));
        });
    }

    [Fact]
    public void BrowsingOpensFoldersGoesUpAndListsTheDrives()
    {
        WithWork((form, work) =>
        {
            var list = List(form);
            Ui.Raise(list, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(work, State(form).CurrentPath);
            Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == "a.txt");

            var combo = Ctl<ComboBox>(form, "pathCombo");
            Assert.Equal(work, combo.Items[0]);
            Assert.Contains("/", combo.Items.Cast<string>());
            Assert.Equal(combo.Items.Cast<string>(), State(form).PathEntries.Select(p => p.Path));

            // The ".." row goes up, and the folder just left is selected again.
            SelectRow(form, list.Items[0].Text);
            Ui.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(Path.GetDirectoryName(work), State(form).CurrentPath);
            Assert.Equal("work", list.SelectedItems[0].Text);

            combo.SelectedIndex = combo.Items.IndexOf("/");
            Assert.Equal("/", State(form).CurrentPath);
        });
    }

    private static byte[] Jpeg()
    {
        var jpeg = new MemoryStream();
        using (var bitmap = new Bitmap(8, 8))
            bitmap.Save(jpeg, ImageFormat.Jpeg);
        return jpeg.ToArray();
    }
}
