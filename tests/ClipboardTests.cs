using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace MyMultiTool.Tests;

public class ClipboardTests
{
    private const int TicksMs = 1500;

    /// <summary>
    /// Starts logging through the tab and hands the body the day's log path; the log is removed
    /// afterwards unless it was there before.
    /// </summary>
    private static void WithLogging(Action<TabPage, string> body)
    {
        Ui.WithMainForm(form =>
        {
            var page = Ui.Tab(form, "Clipboard");
            Ui.Button(page, "Старт").PerformClick();
            var fileLabel = Ui.Find<Label>(page, l => l.Text.StartsWith("Файл: "));
            var path = Path.Combine(Ui.AppDir, fileLabel.Text.Substring("Файл: ".Length));
            bool existed = File.Exists(path);
            try
            {
                body(page, path);
            }
            finally
            {
                if (!existed)
                    File.Delete(path);
            }
        });
    }

    private static string Log(string path) => File.Exists(path) ? File.ReadAllText(path) : "";

    [Fact]
    public void StartLogsNewTextWithTimeAndStopEndsIt()
    {
        WithLogging((page, path) =>
        {
            Assert.Matches(@"^Clipboard_\d{4}-\d{2}-\d{2}\.txt$", Path.GetFileName(path));
            Assert.Equal("Статус: Включено", Ui.Find<Label>(page, l => l.Text.StartsWith("Статус")).Text);
            Assert.False(Ui.Button(page, "Старт").Enabled);
            Assert.True(Ui.Button(page, "Стоп").Enabled);

            var text = "mmt clip " + Guid.NewGuid().ToString("N");
            Clipboard.SetText(text);
            Assert.True(Ui.PumpUntil(() => Log(path).Contains(text)));
            Assert.Matches(@"\[\d{2}:\d{2}:\d{2}\] " + Regex.Escape(text), Log(path));

            Ui.Button(page, "Стоп").PerformClick();
            Assert.Equal("Статус: Изключено", Ui.Find<Label>(page, l => l.Text.StartsWith("Статус")).Text);
            Assert.NotNull(Ui.Find<Label>(page, l => l.Text == "Файл: --"));
            Assert.True(Ui.Button(page, "Старт").Enabled);
            Assert.False(Ui.Button(page, "Стоп").Enabled);
        });
    }

    [Fact]
    public void TextCopiedTwiceIsLoggedOnce()
    {
        WithLogging((page, path) =>
        {
            var a = "mmt twice A " + Guid.NewGuid().ToString("N");
            var b = "mmt twice B " + Guid.NewGuid().ToString("N");
            Clipboard.SetText(a);
            Assert.True(Ui.PumpUntil(() => Log(path).Contains(a)));
            Clipboard.SetText(b);
            Assert.True(Ui.PumpUntil(() => Log(path).Contains(b)));
            // Case differs: a different text.
            Clipboard.SetText(a.ToUpperInvariant());
            Assert.True(Ui.PumpUntil(() => Log(path).Contains(a.ToUpperInvariant())));
            Clipboard.SetText(a);
            Ui.Pump(TicksMs);
            Assert.Single(Regex.Matches(Log(path), Regex.Escape(a)).Cast<Match>());
        });
    }

    [Fact]
    public void NothingLoggedWhileStoppedOrWithoutText()
    {
        WithLogging((page, path) =>
        {
            var before = Log(path);
            Clipboard.SetImage(new Bitmap(4, 4));
            Ui.Pump(TicksMs);
            Assert.Equal(before, Log(path));

            Ui.Button(page, "Стоп").PerformClick();
            var whileStopped = "mmt stopped " + Guid.NewGuid().ToString("N");
            Clipboard.SetText(whileStopped);
            Ui.Pump(TicksMs);
            // What was copied before Старт isn't new once logging starts either.
            Ui.Button(page, "Старт").PerformClick();
            Ui.Pump(TicksMs);
            Assert.DoesNotContain(whileStopped, Log(path));
        });
    }
}
