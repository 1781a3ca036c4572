using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MyMultiTool.Tests;

public class FileTransferTests
{
    private static object Pane(MainForm form, bool left) => Ui.Field(form, left ? "fileTransferLeftPane" : "fileTransferRightPane")!;

    private static ListView PaneList(MainForm form, bool left) => (ListView)Ui.Field(Pane(form, left), "list")!;

    private static ListView Queue(MainForm form) => (ListView)Ui.Field(form, "fileTransferQueueView")!;

    private static void Navigate(MainForm form, bool left, string path) =>
        Pane(form, left).GetType().GetMethod("NavigateTo", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Pane(form, left), new object[] { path });

    private static void Select(MainForm form, params string[] names)
    {
        foreach (ListViewItem it in PaneList(form, true).Items)
            it.Selected = names.Contains(it.Text);
    }

    /// <summary>Presses a button of the left pane, where the tests select their sources.</summary>
    private static void Press(MainForm form, string text) => Ui.Button((Control)Ui.Field(Pane(form, true), "panel")!, text).PerformClick();

    private static void Menu(MainForm form, string text) => Ui.FindMenuItem(form, text, "File Transfer")!.PerformClick();

    private static ToolStripMenuItem PauseItem(MainForm form) => (ToolStripMenuItem)Ui.Field(form, "fileTransferPauseMenuItem")!;

    /// <summary>The run has ended and its end has reached the menu (Старт is enabled again).</summary>
    private static bool Idle(MainForm form) =>
        !(bool)Ui.Field(form, "fileTransferRunning")! && ((ToolStripMenuItem)Ui.Field(form, "fileTransferStartMenuItem")!).Enabled;

    private static string[] Progress(MainForm form) => Queue(form).Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();

    private static bool AllDone(MainForm form) => Idle(form) && Queue(form).Items.Count > 0 && Progress(form).All(p => p == "100%");

    private static byte[] Bytes(int length, int seed)
    {
        var data = new byte[length];
        new Random(seed).NextBytes(data);
        return data;
    }

    /// <summary>
    /// A source folder (a.txt, b.bin, sub\deep\c.txt) shown in the left pane and an empty target
    /// folder in the right one; both are deleted afterwards.
    /// </summary>
    private static void WithPanes(Action<MainForm, string, string> body)
    {
        var root = Ui.NewTempDir();
        try
        {
            var src = Directory.CreateDirectory(Path.Combine(root, "src")).FullName;
            var dst = Directory.CreateDirectory(Path.Combine(root, "dst")).FullName;
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            File.WriteAllBytes(Path.Combine(src, "b.bin"), Bytes(300_000, 1));
            Directory.CreateDirectory(Path.Combine(src, "sub", "deep"));
            File.WriteAllText(Path.Combine(src, "sub", "deep", "c.txt"), "gamma");
            Ui.WithMainForm(form =>
            {
                Ui.Tab(form, "FileTransfer");
                Navigate(form, true, src);
                Navigate(form, false, dst);
                body(form, src, dst);
                Ui.PumpUntil(() => Idle(form), 5000);
            });
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    private static void AssertCopied(string src, string dst)
    {
        Assert.Equal("alpha", File.ReadAllText(Path.Combine(dst, "a.txt")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(src, "b.bin")), File.ReadAllBytes(Path.Combine(dst, "b.bin")));
        Assert.Equal("gamma", File.ReadAllText(Path.Combine(dst, "sub", "deep", "c.txt")));
    }

    [Fact]
    public void TransferCopiesFilesAndFolderTreeIntoOtherPane()
    {
        WithPanes((form, src, dst) =>
        {
            Select(form, "a.txt", "b.bin", "sub");
            Press(form, "Прехвърли");
            Assert.True(Ui.PumpUntil(() => AllDone(form)));
            AssertCopied(src, dst);
            Assert.Equal(3, Queue(form).Items.Count);
            Assert.Equal(100, ((ProgressBar)Ui.Field(form, "fileTransferOverallProgressBar")!).Value);
            // Папки counts the folders still to finish, so a finished run shows 0.
            Assert.Equal("Папки:     0 Файлове:      3 Остават:      0", TabText(form, "fileTransferFilesValueLabel"));
            Assert.True(Ui.PumpUntil(() => PaneList(form, false).Items.Cast<ListViewItem>().Any(i => i.Text == "sub"), 3000));
            Assert.Contains(PaneList(form, false).Items.Cast<ListViewItem>(), i => i.Text == "b.bin");
        });
    }

    private static string TabText(MainForm form, string field) => ((Control)Ui.Field(form, field)!).Text;

    [Fact]
    public void AddThenStartCopies()
    {
        WithPanes((form, src, dst) =>
        {
            Select(form, "a.txt", "b.bin", "sub");
            Press(form, "Добави");
            Assert.False(File.Exists(Path.Combine(dst, "a.txt")));
            Assert.Equal(new[] { "0%", "0%", "0%" }, Progress(form));
            Menu(form, "Старт");
            Assert.True(Ui.PumpUntil(() => AllDone(form)));
            AssertCopied(src, dst);
        });
    }

    [Fact]
    public void PauseHoldsTheCopyResumeFinishesItAndStopEndsTheRun()
    {
        WithPanes((form, src, dst) =>
        {
            var big = Path.Combine(src, "big.bin");
            File.WriteAllBytes(big, Bytes(8 * 1024 * 1024, 2));
            Navigate(form, true, src);
            Select(form, "big.bin");
            Press(form, "Добави");
            Menu(form, "Старт");
            PauseItem(form).PerformClick();
            Assert.Equal("Продължи", PauseItem(form).Text);
            var target = Path.Combine(dst, "big.bin");
            long Length() => File.Exists(target) ? new FileInfo(target).Length : 0;
            Ui.Pump(300);
            var held = Length();
            Ui.Pump(400);
            Assert.Equal(held, Length());
            Assert.True(held < 8 * 1024 * 1024);

            PauseItem(form).PerformClick();
            Assert.Equal("Пауза", PauseItem(form).Text);
            Assert.True(Ui.PumpUntil(() => AllDone(form)));
            Assert.Equal(File.ReadAllBytes(big), File.ReadAllBytes(target));

            // A second run of a fresh copy, paused and stopped, ends without finishing it.
            File.Delete(target);
            Menu(form, "Затвори");
            Menu(form, "Изчисти");
            Select(form, "big.bin");
            Press(form, "Добави");
            Menu(form, "Старт");
            PauseItem(form).PerformClick();
            Menu(form, "Стоп");
            Assert.True(Ui.PumpUntil(() => Idle(form)));
            Assert.False(Ui.FindMenuItem(form, "Стоп", "File Transfer")!.Enabled);
            Assert.NotEqual("100%", Progress(form)[0]);
            Assert.True(Length() < 8 * 1024 * 1024);
        });
    }

    [Fact]
    public void AFolderThatCanNoLongerBeListedStillShowsItsUpRow()
    {
        WithPanes((form, src, dst) =>
        {
            Directory.Delete(src, true);
            Ui.Raise(PaneList(form, true), "OnKeyDown", new KeyEventArgs(Keys.F5));
            var up = Assert.Single(PaneList(form, true).Items.Cast<ListViewItem>());
            Assert.Equal(".. 0", up.Text);
            Assert.Equal(Path.GetDirectoryName(src), up.Tag);
        });
    }

    [Fact]
    public void ShorterDestinationBringsTheResumeChoice()
    {
        WithPanes((form, src, dst) =>
        {
            var source = Bytes(300_000, 1);
            var target = Path.Combine(dst, "b.bin");
            // The first 200 000 bytes pass the safety check (first and last 64 KB) but one byte
            // between differs, so a continued copy keeps it and a fresh one does not.
            var partial = source.Take(200_000).ToArray();
            partial[100_000] ^= 0xFF;

            void Run(string? defaultChoice, string? dialogButton)
            {
                File.WriteAllBytes(target, partial);
                // A run leaves the panes hidden behind the queue until Затвори.
                Menu(form, "Затвори");
                Menu(form, "Изчисти");
                if (defaultChoice != null)
                    Ui.FindMenuItem(form, defaultChoice, "Качване")!.PerformClick();
                Select(form, "b.bin");
                using var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is not MainForm && f.Visible && f.Text == "File Transfer");
                    if (dialog == null) return;
                    timer.Stop();
                    Ui.Button(dialog, dialogButton!).PerformClick();
                };
                timer.Start();
                Press(form, "Прехвърли");
                Assert.True(Ui.PumpUntil(() => Idle(form) && Queue(form).Items.Count == 1));
                if (defaultChoice != null)
                    Ui.FindMenuItem(form, defaultChoice, "Качване")!.PerformClick();
            }

            Run(null, "Продължи");
            var continued = File.ReadAllBytes(target);
            Assert.Equal(source.Length, continued.Length);
            Assert.Equal(partial[100_000], continued[100_000]);
            Assert.Equal(source.Skip(200_000), continued.Skip(200_000));

            Run("Отначало", null);
            Assert.Equal(source, File.ReadAllBytes(target));

            Run("Пропусни", null);
            Assert.Equal(partial, File.ReadAllBytes(target));
            Assert.Equal("Папки:     0 Файлове:      1 Остават:      0", TabText(form, "fileTransferFilesValueLabel"));

            // Continue with a prefix that fails the safety check starts the file anew.
            partial[10] ^= 0xFF;
            Run("Продължи", null);
            Assert.Equal(source, File.ReadAllBytes(target));
        });
    }

    [Fact]
    public void SameDateTimeGivesFilesAndFoldersTheirSourceTimes()
    {
        WithPanes((form, src, dst) =>
        {
            var when = new DateTime(2001, 2, 3, 4, 5, 6);
            var deep = Path.Combine(src, "sub", "deep");
            File.SetLastWriteTime(Path.Combine(deep, "c.txt"), when);
            Directory.SetLastWriteTime(deep, when.AddDays(1));
            Directory.SetLastWriteTime(Path.Combine(src, "sub"), when.AddDays(2));
            Ui.FindMenuItem(form, "Същите дата/час", "Качване")!.PerformClick();
            Select(form, "sub");
            Press(form, "Прехвърли");
            Assert.True(Ui.PumpUntil(() => AllDone(form)));
            Assert.Equal(when, File.GetLastWriteTime(Path.Combine(dst, "sub", "deep", "c.txt")));
            Assert.Equal(when.AddDays(1), Directory.GetLastWriteTime(Path.Combine(dst, "sub", "deep")));
            Assert.Equal(when.AddDays(2), Directory.GetLastWriteTime(Path.Combine(dst, "sub")));
        });
    }

    [Fact]
    public void QueueSurvivesRestartAndClearEmptiesIt()
    {
        var statePath = Path.Combine(Ui.AppDir, "file_transfer_queue.json");
        WithPanes((form, src, dst) =>
        {
            Select(form, "a.txt", "sub");
            Press(form, "Добави");
            // Adding saved the queue; a second window reads it as the next start would. An item
            // cut off mid-copy is saved InProgress (1) and must come back Pending.
            File.WriteAllText(statePath, File.ReadAllText(statePath).Replace("\"Status\":0", "\"Status\":1"));

            var again = new MainForm();
            try
            {
                again.Show();
                Ui.Pump(100);
                Assert.Equal(2, Queue(again).Items.Count);
                Menu(again, "Старт");
                Assert.True(Ui.PumpUntil(() => AllDone(again)));
                Assert.Equal("gamma", File.ReadAllText(Path.Combine(dst, "sub", "deep", "c.txt")));
                Menu(again, "Изчисти");
                Assert.Empty(Queue(again).Items);
                Assert.False(File.Exists(statePath));
            }
            finally
            {
                Ui.ForceClose(again);
            }
        });
    }

    [Fact]
    public void VanishedSourceEndsAsErrorWhileTheRestComplete()
    {
        WithPanes((form, src, dst) =>
        {
            Select(form, "a.txt", "b.bin", "sub");
            Press(form, "Добави");
            File.Delete(Path.Combine(src, "a.txt"));
            Menu(form, "Старт");
            Assert.True(Ui.PumpUntil(() => Idle(form) && Progress(form).Count(p => p == "100%") == 2));
            var row = Queue(form).Items.Cast<ListViewItem>().Single(i => i.Text == "a.txt");
            Assert.True(Ui.PumpUntil(() => row.SubItems[2].Text == "Липсващ източник", 2000));
            Assert.True(File.Exists(Path.Combine(dst, "b.bin")));
            Assert.False(File.Exists(Path.Combine(dst, "a.txt")));
        });
    }

    [Fact]
    public void CloseLeavesFocusMode()
    {
        WithPanes((form, src, dst) =>
        {
            var split = (Control)Ui.Field(form, "fileTransferSplit")!;
            Select(form, "a.txt");
            Press(form, "Прехвърли");
            Assert.False(split.Visible);
            Assert.True(((Control)Ui.Field(form, "fileTransferStatusBar")!).Visible);
            Assert.True(Ui.PumpUntil(() => AllDone(form)));
            Menu(form, "Затвори");
            Assert.True(split.Visible);
            Assert.Equal(112, ((Control)Ui.Field(form, "fileTransferQueuePanel")!).Height);
        });
    }
}
