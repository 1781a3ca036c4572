/*
 * Exercises the main window as a user would: each test opens a MainForm through Ui.WithMainForm
 * and clicks its menu, tray and dialog items by their visible captions. Tests that check
 * persistence open the form twice. The first call passes restartFollows, the second passes
 * keepSettings, and the second body asserts what the first one changed. Dialogs are answered by
 * handlers registered with Ui.WhenFormOpens before the action that opens them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MyMultiTool.Tests;

public class MainWindowTests
{
    /// <summary>
    /// The null-forgiving operator hides a missing item, so a wrong caption surfaces as a
    /// NullReferenceException at the first use of the result.
    /// </summary>
    private static ToolStripMenuItem Menu(MainForm form, string text) => Ui.FindMenuItem(form, text)!;

    private static ToolStripItem TrayItem(MainForm form, string text)
    {
        // The tray menu is read from the form's private trayMenu field, and First throws if no
        // item has exactly the given text.
        var trayMenu = (ContextMenuStrip)Ui.Field(form, "trayMenu")!;
        return trayMenu.Items.Cast<ToolStripItem>().First(i => i.Text == text);
    }

    [Fact]
    public void Opens_with_its_menu_and_the_twelve_tabs_in_order()
    {
        // Five top-level menus and twelve tabs are compared in order, and the first tab must be
        // the selected one on a fresh start.
        Ui.WithMainForm(form =>
        {
            Assert.Equal(new[] { "Настройки", "File Transfer", "Custom File Date", "Език", "Инфо" },
                form.MainMenuStrip!.Items.Cast<ToolStripItem>().Select(i => i.Text));
            var tabs = Ui.AllControls(form).OfType<TabControl>().First();
            Assert.Equal(new[] { "Mini Explorer", "Clipboard", "File Transfer", "Custom File Date", "Текст", "Време", "Мерки", "Проценти", "Internet", "Данни", "GPU", "FPS" },
                tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
            Assert.Equal(0, tabs.SelectedIndex);
        });
    }

    [Fact]
    public void Language_menu_switches_every_text_and_the_choice_survives_a_restart()
    {
        // The Не променяй hint, and Mini Explorer's status on This PC, where it starts when Mono
        // finds no desktop folder.
        TextBox DontChangeBox(MainForm form) => Ui.MenuItems(form.MainMenuStrip!.Items).SelectMany(i => i.DropDownItems.OfType<ToolStripTextBox>()).Single().TextBox;
        string ExplorerStatus(MainForm form) => Ui.Find<Label>(Ui.Tab(form, "MiniExplorer"), l => l.TextAlign == System.Drawing.ContentAlignment.MiddleLeft).Text;
        // The variable is set before the form opens and cleared in finally, so later tests get the
        // normal desktop lookup even when an assertion fails.
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Path.GetTempPath(), "mmt-no-desktop"));
        try
        {
            Ui.WithMainForm(form =>
            {
                Menu(form, "English").PerformClick();
                // English applies at once in the same form, with no restart: menus, tab captions,
                // the tray item and the explorer's item count all switch.
                Assert.Equal("Settings", form.MainMenuStrip!.Items[0].Text);
                Assert.Equal("Text", Ui.Tab(form, "Text").Text);
                Assert.NotNull(Ui.FindMenuItem(form, "Minimize To Tray"));
                Assert.True(Menu(form, "English").Checked);
                Assert.False(Menu(form, "Български").Checked);
                Assert.Equal("0 items", ExplorerStatus(form));
                var box = DontChangeBox(form);
                Assert.Equal("Example: mp3", box.Text);
                // Enter while the hint is still in the box must not turn the hint into a file in
                // the application folder.
                Ui.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.False(File.Exists(Path.Combine(Ui.AppDir, "Don't change.txt")));
                // Focusing the box removes the hint, leaving it empty for typing.
                Ui.Raise(box, "OnEnter", EventArgs.Empty);
                Assert.Equal("", box.Text);
            }, restartFollows: true);
            // The fresh form must come back in English, and switching to Bulgarian must restore
            // each text checked above.
            Ui.WithMainForm(form =>
            {
                Assert.Equal("Settings", form.MainMenuStrip!.Items[0].Text);
                Assert.True(Menu(form, "English").Checked);
                Menu(form, "Български").PerformClick();
                Assert.Equal("Настройки", form.MainMenuStrip!.Items[0].Text);
                Assert.Equal("Текст", Ui.Tab(form, "Text").Text);
                Assert.False(Menu(form, "English").Checked);
                Assert.Equal("0 елемента", ExplorerStatus(form));
                Assert.Equal("Пример: mp3", DontChangeBox(form).Text);
            }, keepSettings: true);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
        }
    }

    [Fact]
    public void Settings_the_last_tab_and_the_window_place_survive_a_restart()
    {
        // One click on each of these items must leave it checked after the restart.
        string[] items = { "Двоен-клик за отваряне", "Стартирай Clipboard", "Предупреждение при Изход", "Минимизирай в Системен трей" };
        Ui.WithMainForm(form =>
        {
            foreach (var text in items)
                Menu(form, text).PerformClick();
            // The returned page is discarded; the call only makes Units the selected tab that the
            // restart must restore.
            Ui.Tab(form, "Units");
            form.Location = new System.Drawing.Point(123, 77);

            // The tray's Изход is the exit that neither hides to the tray nor skips the warning.
            Ui.WhenFormOpens("Потвърждение", dialog => Ui.Button(dialog, "Да").PerformClick());
            TrayItem(form, "Изход").PerformClick();
            Assert.True(form.IsDisposed || !form.Visible);
        }, restartFollows: true);
        Ui.WithMainForm(form =>
        {
            foreach (var text in items)
                Assert.True(Menu(form, text).Checked, text);
            // Стартиране с Windows was never clicked and must stay off.
            Assert.False(Menu(form, "Стартиране с Windows").Checked);
            Assert.Equal("Units", Ui.AllControls(form).OfType<TabControl>().First().SelectedTab.Name);
            Assert.Equal(new System.Drawing.Point(123, 77), form.Location);
        }, keepSettings: true);
    }

    [Fact]
    public void Exit_warning_asks_and_No_keeps_the_window_while_Yes_closes_it()
    {
        Ui.WithMainForm(form =>
        {
            Menu(form, "Предупреждение при Изход").PerformClick();
            bool asked = false;
            // The handler is registered before Close because the confirmation opens during the
            // Close call, and asked is read as soon as Close returns.
            Ui.WhenFormOpens("Потвърждение", dialog =>
            {
                asked = dialog.Controls.OfType<Label>().Any(l => l.Text == "Сигурни ли сте, че искате да излезете?");
                Ui.Button(dialog, "Не").PerformClick();
            });
            form.Close();
            Assert.True(asked);
            // Answering Не cancels the close, so the form is neither disposed nor hidden.
            Assert.False(form.IsDisposed);
            Assert.True(form.Visible);

            Ui.WhenFormOpens("Потвърждение", dialog => Ui.Button(dialog, "Да").PerformClick());
            bool closed = false;
            // FormClosed is subscribed only now, so the cancelled first close cannot set the flag.
            form.FormClosed += (s, e) => closed = true;
            form.Close();
            Assert.True(closed);
        });
    }

    [Fact]
    public void Close_goes_to_the_tray_and_Show_and_Exit_come_back_from_it()
    {
        Ui.WithMainForm(form =>
        {
            Menu(form, "Минимизирай в Системен трей").PerformClick();
            var show = TrayItem(form, "Покажи");
            var exit = TrayItem(form, "Изход");

            // Without a window manager Xvfb can't minimise, so the tray is reached by closing.
            form.Close();
            Assert.False(form.Visible);
            Assert.False(form.IsDisposed);
            show.PerformClick();
            Assert.True(form.Visible);
            // Покажи must bring the window back in Normal state, not only make it visible.
            Assert.Equal(FormWindowState.Normal, form.WindowState);

            bool closed = false;
            form.FormClosed += (s, e) => closed = true;
            exit.PerformClick();
            Assert.True(closed);
        });
    }

    [Fact]
    public void Start_with_Windows_writes_and_removes_the_Run_value()
    {
        const string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        Ui.WithMainForm(form =>
        {
            var item = Menu(form, "Стартиране с Windows");
            item.PerformClick();
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
                Assert.Contains(key!.GetValueNames(), name => (key.GetValue(name) as string ?? "").Contains(Application.ExecutablePath));
            // The second click must remove every such value, not only uncheck the item.
            item.PerformClick();
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
                Assert.DoesNotContain(key!.GetValueNames(), name => (key.GetValue(name) as string ?? "").Contains(Application.ExecutablePath));
        });
    }

    [Fact]
    public void About_dialog_opens_from_Info_and_copies_the_e_mail()
    {
        Ui.WithMainForm(form =>
        {
            string copied = "";
            Ui.WhenFormOpens("Относно", about =>
            {
                var mail = about.Controls.OfType<TextBox>().Single();
                // The first entry of the text box's context menu copies its text, and the handler
                // closes the dialog itself so no window is left open.
                mail.ContextMenuStrip!.Items[0].PerformClick();
                copied = Clipboard.GetText();
                about.Close();
            });
            Menu(form, "Относно").PerformClick();
            Assert.Equal("contact@mail.example", copied);
        });
    }
}
