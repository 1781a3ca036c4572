using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyMultiTool;

/// <summary>
/// A short-lived tip shown at a screen point, e.g. "Копирано!" after Текст → Копирай.
/// </summary>
internal static class TransientTip
{
    private const int VisibleMilliseconds = 1200;

    public static void Show(string text, Point screenLocation)
    {
        var tip = new TipForm { Location = screenLocation };
        tip.Controls.Add(new Label
        {
            Text = text,
            AutoSize = true,
            ForeColor = Color.White,
            Font = new Font("Segoe UI", 10),
            Padding = new Padding(6, 3, 6, 3)
        });

        var timer = new Timer { Interval = VisibleMilliseconds };
        timer.Tick += (_, _) =>
        {
            timer.Dispose();
            tip.Close();
        };
        // The form owns nothing else, so closing it is the whole clean-up.
        tip.FormClosed += (_, _) => tip.Dispose();

        tip.Show();
        timer.Start();
    }

    private sealed class TipForm : Form
    {
        public TipForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.FromArgb(60, 60, 60);
            Opacity = 0.9;
        }

        // The tip must not take the focus away from the window the user is working in.
        protected override bool ShowWithoutActivation => true;
    }
}
