/*
 * WithTab opens the form in Bulgarian and runs each body under the invariant culture, so results
 * print with a dot as decimal point. Inputs are picked by position with Nth, and the result is the
 * last label, so a control added ahead of them changes which one a test reads. Most tests run the
 * default mode first with Enter, then set the mode combos and click the tab's button.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MyMultiTool.Tests;

/// <summary>
/// The small tabs driven through their own controls: each case sets the inputs, presses the
/// button (or Enter in an input) and reads the result label.
/// </summary>
public class SmallTabsTests
{
    private static void WithTab(string name, Action<TabPage> body)
    {
        // Bulgarian is set before the form opens so the button captions match the Bulgarian texts
        // the tests search for.
        Localization.SetLanguage(UiLanguage.Bulgarian);
        Ui.WithMainForm(form =>
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The previous culture is restored in finally so a failing body does not leave
            // invariant formatting on the test thread.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { body(Ui.Tab(form, name)); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        });
    }

    /// <summary>
    /// The result is taken as the last label in control order, so each tab must place its result
    /// label after its other labels.
    /// </summary>
    private static Label Result(Control page) => Ui.AllControls(page).OfType<Label>().Last();

    /// <summary>
    /// index counts only controls of type T, in the order Ui.AllControls yields them, starting at
    /// 0.
    /// </summary>
    private static T Nth<T>(Control page, int index) where T : Control => Ui.AllControls(page).OfType<T>().ElementAt(index);

    /// <summary>Raises Enter in the control as the keyboard would and checks the key is swallowed.</summary>
    private static void PressEnter(Control control)
    {
        var args = new KeyEventArgs(Keys.Enter);
        Ui.Raise(control, "OnKeyDown", args);
        Assert.True(args.SuppressKeyPress, "Enter must not ding");
    }

    [Fact]
    public void TextTab_CaseButtons_Clear_Copy_Paste()
    {
        WithTab("Text", page =>
        {
            var txt = Ui.Find<TextBox>(page, t => t.Multiline);
            txt.Text = "hello WORLD";
            // Each button works on the current text, so the order matters: title case starts from
            // the lower-cased hello world.
            foreach (var (button, expected) in new[] { ("ГОЛЕМИ", "HELLO WORLD"), ("малки", "hello world"), ("Всяка Главна", "Hello World") })
            {
                Ui.Button(page, button).PerformClick();
                Assert.Equal(expected, txt.Text);
            }

            Ui.Button(page, "Копирай").PerformClick();
            Assert.Equal("Hello World", Clipboard.GetText());
            // The "copied" tip shows, in the chosen language, and then closes by itself.
            Func<string, bool> tipShown = text => Application.OpenForms.Cast<Form>().Any(f => f.Controls.OfType<Label>().Any(l => l.Text == text));
            Assert.True(tipShown("Копирано!"));
            // PumpUntil gives the tip up to 5000 ms to close itself.
            Assert.True(Ui.PumpUntil(() => !tipShown("Копирано!"), 5000));
            var form = (MainForm)page.FindForm();
            // English renames the button to Copy; Bulgarian is restored afterwards so the
            // remaining captions still match.
            Ui.FindMenuItem(form, "English")!.PerformClick();
            Ui.Button(page, "Copy").PerformClick();
            Assert.True(tipShown("Copied!"));
            Assert.True(Ui.PumpUntil(() => !tipShown("Copied!"), 5000));
            Ui.FindMenuItem(form, "Български")!.PerformClick();

            Ui.Button(page, "Изтрий").PerformClick();
            Assert.Equal("", txt.Text);
            // Paste reads the clipboard, which still holds Hello World from the copies above.
            Ui.Button(page, "Постави").PerformClick();
            Assert.Equal("Hello World", txt.Text);
        });
    }

    [Fact]
    public void FpsTab_ConvertsDuration_ByButtonAndEnter()
    {
        WithTab("FPS", page =>
        {
            var time = Nth<MaskedTextBox>(page, 0);
            time.Text = "01:00:00";
            // Defaults 23.976 → 25: 3600 s × 0.95904 = 3452.5 s.
            PressEnter(time);
            // 3452.5 s is 57 min 32.5 s and the label shows 00:57:32, so the half second does not
            // reach the display.
            Assert.Equal("Ново време: 00:57:32", Result(page).Text);

            Nth<ComboBox>(page, 0).SelectedIndex = 2;
            Nth<ComboBox>(page, 1).SelectedIndex = 0;
            Ui.Button(page, "КОНВЕРТИРАЙ").PerformClick();
            // 01:02:33 is 3753 s, about 1.0425 times the hour, so this pair of rates lengthens the
            // duration.
            Assert.Equal("Ново време: 01:02:33", Result(page).Text);
        });
    }

    [Fact]
    public void GpuTab_ComparesAgainstTheSlowerCard()
    {
        WithTab("GPU", page =>
        {
            var (t1, t2) = (Nth<TextBox>(page, 0), Nth<TextBox>(page, 1));
            t1.Text = "60"; t2.Text = "45";
            PressEnter(t2);
            // The percentage is the difference over the slower card: 15 / 45 = 33.3%, and below 30
            // / 30 = 100.0%.
            Assert.Equal("Разлика: 15.0 FPS\nКарта 1 е по-бърза с 33.3%", Result(page).Text);

            t1.Text = "30"; t2.Text = "60";
            Ui.Button(page, "СРАВНИ").PerformClick();
            Assert.Equal("Разлика: 30.0 FPS\nКарта 2 е по-бърза с 100.0%", Result(page).Text);
        });
    }

    [Fact]
    public void InternetTab_ThreeModes()
    {
        WithTab("Internet", page =>
        {
            var val = Nth<TextBox>(page, 0);
            var mode = Nth<ComboBox>(page, 0);
            val.Text = "100";
            PressEnter(val);
            // The default mode divides by 8: 100 / 8 = 12.50.
            Assert.Equal("Резултат: 12.50 MB/s", Result(page).Text);

            // Mode 1 reads a comma as the decimal point even under the invariant culture (12.5 × 8
            // = 100); mode 2 gives 1 × 1000 / 8 = 125.
            foreach (var (index, input, expected) in new[] { (1, "12,5", "Резултат: 100.00 Mbps"), (2, "1", "Резултат: 125.00 MB/s") })
            {
                mode.SelectedIndex = index;
                val.Text = input;
                Ui.Button(page, "ИЗЧИСЛИ").PerformClick();
                Assert.Equal(expected, Result(page).Text);
            }
        });
    }

    [Fact]
    public void DataTab_ConvertsBetweenUnits()
    {
        WithTab("Data", page =>
        {
            var val = Nth<TextBox>(page, 0);
            val.Text = "2048";
            // Defaults: MB → GB.
            PressEnter(val);
            // Units step by 1024: 2048 MB / 1024 = 2 GB.
            Assert.Equal("Резултат: 2.0000 GB", Result(page).Text);

            Nth<ComboBox>(page, 0).SelectedIndex = 4;
            Nth<ComboBox>(page, 1).SelectedIndex = 0;
            val.Text = "1";
            Ui.Button(page, "ПРЕОБРАЗУВАЙ").PerformClick();
            // 8589934592 is 8 × 1024³, so one unit of item 4 becomes 2³³ units of item 0.
            Assert.Equal("Резултат: 8589934592.0000 bit", Result(page).Text);
        });
    }

    [Fact]
    public void UnitsTab_TenModes_AndMetres()
    {
        WithTab("Units", page =>
        {
            var val = Nth<TextBox>(page, 0);
            var mode = Nth<ComboBox>(page, 0);
            var meters = Ui.Button(page, "В МЕТРИ");
            val.Text = "100";
            PressEnter(val);
            // The default mode gives 100 × 0.6214 = 62.14.
            Assert.Equal("Резултат: 62.14 мили", Result(page).Text);

            var cases = new[]
            {
                (1, "10", "16.09 километра", (string?)null),
                (2, "10", "25.40 сантиметра", null),
                (3, "254", "100.00 инча", null),
                (4, "250", "8.20 фута", "2.50"),
                (5, "10", "304.80 сантиметра", "3.05"),
                (6, "10", "22.05 паунда", null),
                (7, "10", "4.54 килограма", null),
                (8, "100", "212.00 °F", null),
                (9, "212", "100.00 °C", null),
            };
            foreach (var (index, input, expected, metres) in cases)
            {
                mode.SelectedIndex = index;
                val.Text = input;
                Ui.Button(page, "ПРЕОБРАЗУВАЙ").PerformClick();
                Assert.Equal("Резултат: " + expected, Result(page).Text);
                // The metres button shows only in modes 4 and 5, and it gives the centimetre
                // figure over 100: 250 → 2.50, 304.80 → 3.05.
                Assert.Equal(metres != null, meters.Visible);
                if (metres != null)
                {
                    meters.PerformClick();
                    Assert.Equal("Резултат: " + metres + " м", Result(page).Text);
                }
            }
        });
    }

    [Fact]
    public void PercentTab_ThreeModes_AndInvalidInput()
    {
        WithTab("Percent", page =>
        {
            var (x, y) = (Nth<TextBox>(page, 0), Nth<TextBox>(page, 1));
            var mode = Nth<ComboBox>(page, 0);
            var res = Result(page);
            x.Text = "20"; y.Text = "150";
            PressEnter(y);
            Assert.Equal("Резултат: 30", res.Text);

            foreach (var (index, input, expected) in new[] { (1, "30", "Резултат: 20"), (2, "20", "Резултат: 3.333333333333") })
            {
                mode.SelectedIndex = index;
                x.Text = input;
                Ui.Button(page, "ИЗЧИСЛИ").PerformClick();
                Assert.Equal(expected, res.Text);
                // Valid results are drawn in LawnGreen; the invalid case below turns the label
                // Red.
                Assert.Equal(Color.LawnGreen, res.ForeColor);
            }
            // The VAT mode reads only X.
            Assert.False(y.Visible);

            x.Text = "";
            Ui.Button(page, "ИЗЧИСЛИ").PerformClick();
            Assert.Equal("Резултат: Невалиден вход!", res.Text);
            Assert.Equal(Color.Red, res.ForeColor);
            Ui.FindMenuItem((MainForm)page.FindForm(), "English")!.PerformClick();
            // The caption follows the language, so it is looked up through Localization.Translate;
            // res is the same label object, now showing English text.
            Ui.Button(page, Localization.Translate("ИЗЧИСЛИ")).PerformClick();
            Assert.Equal("Result: Invalid input!", res.Text);

            // Each mode keeps a label of its own in Turkish too.
            Ui.FindMenuItem((MainForm)page.FindForm(), "Türkçe")!.PerformClick();
            // Three distinct captions show that no two modes share a Turkish label.
            Assert.Equal(3, mode.Items.Cast<object>().Select(i => i.ToString()).Distinct().Count());
        });
    }
}
