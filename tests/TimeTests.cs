/*
 * Drives the Time tab's time calculator through its on-screen buttons, and its minutes converter
 * through a text box and button. Calc bundles the page and the display box, so each test types
 * digits and operators as button clicks and reads the Операция and Памет labels.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MyMultiTool.Tests;

public class TimeTests
{
    private sealed class Calc
    {
        public TabPage Page = null!;
        public TextBox Box = null!;

        public void Press(string keys)
        {
            // Each character is clicked as a button with that single-character caption, so every
            // digit and +, - and = need one.
            foreach (char key in keys)
                Ui.Button(Page, key.ToString()).PerformClick();
        }

        public string LabelStarting(string prefix)
        {
            // A label with empty text matches no prefix and also yields "", so an asserted empty
            // string passes whether the label was cleared or absent.
            var label = Ui.AllControls(Page).OfType<Label>().FirstOrDefault(l => l.Text.StartsWith(prefix));
            return label?.Text ?? "";
        }
    }

    private static void WithCalculator(Action<Calc> body)
    {
        Ui.WithMainForm(form =>
        {
            var page = Ui.Tab(form, "Time");
            // The display is found by its starting 00:00:00 text, so it has to be looked up before
            // anything is typed.
            var box = Ui.Find<TextBox>(page, t => t.Text == "00:00:00");
            body(new Calc { Page = page, Box = box });
        });
    }

    [Fact]
    public void AddsTwoTimesAndShowsWhatIsKept()
    {
        WithCalculator(c =>
        {
            c.Press("013000+");
            Assert.Equal("Операция: +", c.LabelStarting("Операция"));
            Assert.Equal("Памет: 01:30:00", c.LabelStarting("Памет"));
            c.Press("004530=");
            Assert.Equal("02:15:30", c.Box.Text);
            // Pressing + right after = takes 02:15:30 as the first operand; adding 30 s gives
            // 02:16:00, and both labels are cleared.
            c.Press("+000030=");
            Assert.Equal("02:16:00", c.Box.Text);
            Assert.Equal("", c.LabelStarting("Операция"));
            Assert.Equal("", c.LabelStarting("Памет"));
        });
    }

    [Fact]
    public void SubtractsWithEnterInTheBoxAndGoesOnFromTheResult()
    {
        WithCalculator(c =>
        {
            c.Press("010000-000001");
            Ui.Raise(c.Box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("00:59:59", c.Box.Text);
            // Clicking + after Enter takes the focus out of the box; the result stays the operand.
            Ui.Raise(c.Box, "OnLeave", EventArgs.Empty);
            c.Press("+000001=");
            Assert.Equal("01:00:00", c.Box.Text);
        });
    }

    [Fact]
    public void BelowZeroIsAnErrorAndResetClearsAll()
    {
        WithCalculator(c =>
        {
            // 10 s minus 20 s goes below zero, so the display shows Грешка!.
            c.Press("000010-000020=");
            Assert.Equal("Грешка!", c.Box.Text);

            c.Press("0100+");
            Ui.Button(c.Page, "Нулиране").PerformClick();
            Assert.Equal("00:00:00", c.Box.Text);
            Assert.Equal("", c.LabelStarting("Операция"));
            Assert.Equal("", c.LabelStarting("Памет"));
            // With nothing stored after Нулиране, = leaves the display at 00:00:00.
            c.Press("=");
            Assert.Equal("00:00:00", c.Box.Text);
        });
    }

    [Fact]
    public void MinutesConverterReadsBothFormsAndKeepsResultOnOtherText()
    {
        Ui.WithMainForm(form =>
        {
            var page = Ui.Tab(form, "Time");
            // The minutes box is the only text box still empty on the fresh tab.
            var minutes = Ui.Find<TextBox>(page, t => t.Text == "");
            var button = Ui.Button(page, "ИЗЧИСЛИ ЧАСОВЕ");
            string Convert(string text)
            {
                minutes.Text = text;
                button.PerformClick();
                return Ui.Find<Label>(page, l => l.Text.StartsWith("Резултат")).Text;
            }

            // 60.5 minutes is 60 min 30 s and 120:15 is 120 min 15 s; non-numbers, extra dots and
            // too large a value leave the last result in place.
            Assert.Equal("Резултат: 01:00:30", Convert("60.5"));
            Assert.Equal("Резултат: 02:00:15", Convert("120:15"));
            Assert.Equal("Резултат: 02:00:15", Convert("abc"));
            Assert.Equal("Резултат: 02:00:15", Convert("1.2.3"));
            Assert.Equal("Резултат: 02:00:15", Convert("20000000000"));
            Assert.Equal("Резултат: 01:00:30", Convert("60:30"));
        });
    }
}
