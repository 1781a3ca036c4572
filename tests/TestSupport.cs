using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyMultiTool.Tests;

/// <summary>
/// Every form lives on one STA thread, as in the program; tests hand their work to it and pump
/// its messages while they wait.
/// </summary>
internal static class Ui
{
    private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    static Ui()
    {
        var thread = new Thread(() =>
        {
            foreach (var action in work.GetConsumingEnumerable())
                action();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    public static void Run(Action action)
    {
        Exception? error = null;
        using var done = new ManualResetEventSlim();
        work.Add(() =>
        {
            try { action(); }
            catch (Exception ex) { error = ex; }
            finally { done.Set(); }
        });
        done.Wait();
        if (error != null)
            throw new Exception("UI thread: " + error.Message, error);
    }

    /// <summary>Pumps messages until the condition holds; false on time-out.</summary>
    public static bool PumpUntil(Func<bool> condition, int timeoutMs = 15000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
                return false;
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    public static void Pump(int ms)
    {
        PumpUntil(() => false, ms);
    }

    /// <summary>
    /// Opens the main window on a clean settings state (or, with keepSettings, on what the last
    /// window saved), runs the test body, and closes it for good; the files the program writes
    /// next to the exe are removed afterwards unless a restart follows.
    /// </summary>
    public static void WithMainForm(Action<MainForm> body, bool keepSettings = false, bool restartFollows = false)
    {
        Run(() =>
        {
            if (!keepSettings)
            {
                DeleteAppFiles();
                Localization.SetLanguage(UiLanguage.Bulgarian);
            }
            var form = new MainForm();
            try
            {
                form.Show();
                Pump(50);
                body(form);
            }
            finally
            {
                ForceClose(form);
                if (!restartFollows)
                    DeleteAppFiles();
            }
        });
    }

    public static void ForceClose(MainForm form)
    {
        // The exit warning and minimise-to-tray must not hold a test's window open.
        var warn = FindMenuItem(form, "Предупреждение при Изход");
        if (warn != null) warn.Checked = false;
        var tray = FindMenuItem(form, "Минимизирай в Системен трей");
        if (tray != null) tray.Checked = false;
        form.Close();
        form.Dispose();
        Pump(20);
    }

    public static string AppDir => AppContext.BaseDirectory;

    public static void DeleteAppFiles()
    {
        foreach (var name in new[] { "settings.txt", "file_transfer_queue.json", "Don't change.txt" })
        {
            try { File.Delete(Path.Combine(AppDir, name)); } catch { }
        }
    }

    public static IEnumerable<Control> AllControls(Control root)
    {
        foreach (Control child in root.Controls)
        {
            yield return child;
            foreach (var inner in AllControls(child))
                yield return inner;
        }
    }

    public static TabPage Tab(MainForm form, string name)
    {
        var tabs = AllControls(form).OfType<TabControl>().First();
        var page = tabs.TabPages.Cast<TabPage>().First(p => p.Name == name);
        tabs.SelectedTab = page;
        Pump(30);
        return page;
    }

    public static T Find<T>(Control root, Func<T, bool> match) where T : Control
    {
        return AllControls(root).OfType<T>().First(match);
    }

    public static Button Button(Control root, string text)
    {
        return Find<Button>(root, b => b.Text == text);
    }

    public static IEnumerable<ToolStripMenuItem> MenuItems(ToolStripItemCollection items)
    {
        foreach (ToolStripItem item in items)
        {
            if (item is ToolStripMenuItem menuItem)
            {
                yield return menuItem;
                foreach (var inner in MenuItems(menuItem.DropDownItems))
                    yield return inner;
            }
        }
    }

    /// <summary>Finds a menu item of the main menu by its text, searching the whole tree.</summary>
    public static ToolStripMenuItem? FindMenuItem(MainForm form, string text, string? parentText = null)
    {
        var menu = form.MainMenuStrip;
        if (menu == null) return null;
        var items = parentText == null
            ? MenuItems(menu.Items)
            : MenuItems(MenuItems(menu.Items).First(i => i.Text == parentText).DropDownItems);
        return items.FirstOrDefault(i => i.Text == text);
    }

    /// <summary>
    /// Handles the next form whose Text matches once it is open, e.g. a modal dialog that the
    /// caller is about to show.
    /// </summary>
    public static void WhenFormOpens(string text, Action<Form> handle)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == text && f.Visible);
            if (form == null) return;
            timer.Stop();
            timer.Dispose();
            handle(form);
        };
        timer.Start();
    }

    /// <summary>A field of the program's, private ones included.</summary>
    public static object? Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)!.GetValue(target);

    /// <summary>Raises a control's protected On… method, as the keyboard or mouse would.</summary>
    public static void Raise(object target, string method, EventArgs args) =>
        target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(target, new object[] { args });

    public static string NewTempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "mmt-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
