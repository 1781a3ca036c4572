/*
 * Builds five tab pages for the main form: a free-text editor with case and clipboard buttons, an
 * FPS comparer for two cards, a network-speed converter, a data-size converter and a converter for
 * length, weight and temperature. The four calculator tabs parse their input after turning a comma
 * into a dot under the invariant culture, and swallow any parse failure so the result label keeps
 * its previous text. Visible strings go through T and TF and are registered for later translation.
 * Where a label holds computed text, the click handler stores the raw values in closure variables,
 * and a refresher added to localizationRefreshers rebuilds the label from them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MyMultiTool;

public partial class MainForm : Form
{
    /// <summary>
    /// Lays the text box over a fixed-height bottom row that holds a 5×3 button grid. The grid
    /// alternates 110-pixel button cells with 5-pixel gap cells, and the buttons sit only in
    /// columns 0, 2 and 4 of rows 0 and 2.
    /// </summary>
    private TabPage CreateTextTab()
    {
        // Height of rootLayout's bottom row. buttonTable asks for two StandardButtonHeight rows
        // plus a 5-pixel gap, so a change to StandardButtonHeight means checking this value.
        const int buttonRowHeight = 85;

        var page = new TabPage(T("Текст")) { BackColor = Color.FromArgb(45, 45, 45), Name = "Text" };

        // With WordWrap off and both scroll bars on, long lines scroll sideways instead of
        // wrapping. AcceptsTab makes Tab insert a tab character rather than move focus.
        var txt = new TextBox
        {
            Multiline = true,
            Dock = DockStyle.Fill,
            BackColor = Color.FromArgb(60, 60, 60),
            ForeColor = Color.White,
            Font = new Font("Segoe UI", 10),
            BorderStyle = BorderStyle.FixedSingle,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            AcceptsTab = true
        };

        var btnBig = new Button { Text = T("ГОЛЕМИ"), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Size = new Size(110, StandardButtonHeight), Margin = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Left };
        var btnSmall = new Button { Text = T("малки"), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Size = new Size(110, StandardButtonHeight), Margin = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Left };
        var btnCapAll = new Button { Text = T("Всяка Главна"), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Size = new Size(110, StandardButtonHeight), Margin = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Left };
        var btnClear = new Button { Text = T("Изтрий"), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Size = new Size(110, StandardButtonHeight), Margin = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Left };
        var btnPaste = new Button { Text = T("Постави"), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Size = new Size(110, StandardButtonHeight), Margin = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Left };
        var btnCopy = new Button { Text = T("Копирай"), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Size = new Size(110, StandardButtonHeight), Margin = new Padding(0), Anchor = AnchorStyles.Top | AnchorStyles.Left };

        // Invariant casing keeps the result the same whatever the current culture, and the whole
        // text is replaced.
        btnBig.Click += (_, _) => txt.Text = txt.Text.ToUpperInvariant();
        btnSmall.Click += (_, _) => txt.Text = txt.Text.ToLowerInvariant();
        btnCapAll.Click += (_, _) =>
        {
            // Title casing uses the current culture's rules, while the lowercasing before it is
            // invariant.
            var textInfo = CultureInfo.CurrentCulture.TextInfo;
            // ToTitleCase leaves words that are entirely uppercase unchanged, so the text is
            // lowercased first: "HELLO wORLD" → "hello world" → "Hello World".
            txt.Text = textInfo.ToTitleCase(txt.Text.ToLowerInvariant());
        };
        btnClear.Click += (_, _) => txt.Clear();
        btnPaste.Click += (_, _) =>
        {
            // Pasting replaces the whole text rather than inserting at the caret, and nothing
            // happens when the clipboard holds no text.
            if (Clipboard.ContainsText())
                txt.Text = Clipboard.GetText();
        };
        btnCopy.Click += (_, _) =>
        {
            // Clipboard.SetText rejects an empty string, so the copy and the tip only happen when
            // there is text.
            if (!string.IsNullOrEmpty(txt.Text))
            {
                Clipboard.SetText(txt.Text);
                // The confirmation tip appears 40 pixels above the mouse pointer.
                TransientTip.Show(T("Копирано!"), new Point(Control.MousePosition.X, Control.MousePosition.Y - 40));
            }
        };

        // AutoSize lets the table take the width of its fixed columns, 110+5+110+5+110 = 340
        // pixels, docked to the left.
        var buttonTable = new TableLayoutPanel
        {
            Dock = DockStyle.Left,
            ColumnCount = 5,
            RowCount = 3,
            BackColor = page.BackColor,
            Margin = new Padding(0),
            AutoSize = true
        };
        buttonTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
        buttonTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5));
        buttonTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
        buttonTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5));
        buttonTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
        buttonTable.RowStyles.Add(new RowStyle(SizeType.Absolute, StandardButtonHeight));
        buttonTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 5));
        buttonTable.RowStyles.Add(new RowStyle(SizeType.Absolute, StandardButtonHeight));
        buttonTable.Controls.Add(btnBig, 0, 0);
        buttonTable.Controls.Add(btnSmall, 2, 0);
        buttonTable.Controls.Add(btnCapAll, 4, 0);
        buttonTable.Controls.Add(btnClear, 0, 2);
        buttonTable.Controls.Add(btnPaste, 2, 2);
        buttonTable.Controls.Add(btnCopy, 4, 2);

        var rootLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 1,
            RowCount = 2,
            BackColor = page.BackColor,
            Padding = new Padding(10)
        };
        rootLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        rootLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        rootLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, buttonRowHeight));
        // The 10-pixel bottom margin is the gap between the text box and the button grid.
        txt.Margin = new Padding(0, 0, 0, 10);
        rootLayout.Controls.Add(txt, 0, 0);
        rootLayout.Controls.Add(buttonTable, 0, 1);
        // Each registration reuses the same Bulgarian key that was passed to T above, so a later
        // language switch can translate the control again.
        RegisterLocalizedText(page, "Текст");
        RegisterLocalizedText(btnBig, "ГОЛЕМИ");
        RegisterLocalizedText(btnSmall, "малки");
        RegisterLocalizedText(btnCapAll, "Всяка Главна");
        RegisterLocalizedText(btnClear, "Изтрий");
        RegisterLocalizedText(btnPaste, "Постави");
        RegisterLocalizedText(btnCopy, "Копирай");

        page.Controls.Add(rootLayout);
        return page;
    }

    /// <summary>
    /// Compares two FPS values and reports the absolute gap and how much faster the quicker card
    /// is, as a percentage of the slower one.
    /// </summary>
    private TabPage CreateGpuTab()
    {
        var page = new TabPage(T("GPU")) { BackColor = Color.FromArgb(45, 45, 45), Name = "GPU" };

        var t1 = new TextBox { Location = new Point(20, 55), Width = 110, Font = inputFont, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        var t2 = new TextBox { Location = new Point(150, 55), Width = 110, Font = inputFont, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        var btn = new Button { Text = T("СРАВНИ"), Location = new Point(20, 120), Size = new Size(240, StandardButtonHeight), BackColor = Color.Maroon, FlatStyle = FlatStyle.Flat };
        var res = new Label { Text = T("Разлика: --"), Location = new Point(20, 190), AutoSize = true, Font = resultFont, ForeColor = Color.LawnGreen };
        var l1 = new Label { Text = T("FPS Карта 1:"), Location = new Point(20, 30) };
        var l2 = new Label { Text = T("FPS Карта 2:"), Location = new Point(150, 30) };

        // A lastDiff of -1 means no comparison has been made yet. A real diff comes from Math.Abs,
        // so it is never negative, and the refresher relies on this.
        double lastDiff = -1, lastPercent = 0;
        // The winner is kept as an untranslated key, so the refresher can translate it into
        // whatever language is current.
        string lastWinnerKey = "";

        btn.Click += (_, _) =>
        {
            try
            {
                // "59,5" and "59.5" both parse. Text that is not a number throws, and the empty
                // catch below leaves the label unchanged.
                double v1 = double.Parse(t1.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                double v2 = double.Parse(t2.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                // A card at 0 FPS gives no percentage, so it leaves the label as a parse error does.
                if (Math.Min(v1, v2) <= 0)
                    return;
                double diff = Math.Abs(v1 - v2);
                // For 60 and 45 FPS: diff = 15, and percent = 15 / 45 × 100 ≈ 33.3, relative to
                // the slower card.
                double percent = (diff / Math.Min(v1, v2)) * 100;
                lastDiff = diff;
                lastPercent = percent;
                // On equal values v1 > v2 is false, so Карта 2 is named, with 0.0%.
                lastWinnerKey = (v1 > v2 ? "Карта 1" : "Карта 2");
                // The inner TF builds the winner sentence, and the outer one puts it on a second
                // line under the FPS gap.
                res.Text = TF("Разлика: {0:F1} FPS\n{1}", diff, TF("{0} е по-бърза с {1:F1}%", T(lastWinnerKey), percent));
            }
            catch { }
        };
        // BindEnterToButton hooks each input so that Enter there acts on btn.
        BindEnterToButton(t1, btn);
        BindEnterToButton(t2, btn);
        RegisterLocalizedText(page, "GPU");
        RegisterLocalizedText(l1, "FPS Карта 1:");
        RegisterLocalizedText(l2, "FPS Карта 2:");
        RegisterLocalizedText(btn, "СРАВНИ");
        // Rebuilds the result from the stored numbers rather than translating the label's current
        // text, which already mixes formatted values into a sentence.
        localizationRefreshers.Add(() =>
        {
            res.Text = lastDiff < 0
                ? T("Разлика: --")
                : TF("Разлика: {0:F1} FPS\n{1}", lastDiff, TF("{0} е по-бърза с {1:F1}%", T(lastWinnerKey), lastPercent));
        });
        page.Controls.AddRange(new Control[] { l1, l2, t1, t2, btn, res });
        return page;
    }

    private TabPage CreateNetworkTab()
    {
        var page = new TabPage(T("Internet")) { BackColor = Color.FromArgb(45, 45, 45), Name = "Internet" };

        var val = new TextBox { Location = new Point(20, 55), Width = 120, Font = inputFont, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        var mode = new ComboBox { Location = new Point(155, 55), Width = 160, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 10) };
        // Item order must match the SelectedIndex checks in the handler: 0 Mbps→MB/s, 1 MB/s→Mbps,
        // 2 Gbps→MB/s.
        RegisterLocalizedComboItems(mode, "Mbps към MB/s", "MB/s към Mbps", "Gbps към MB/s");
        var btn = new Button { Text = T("ИЗЧИСЛИ"), Location = new Point(20, 120), Size = new Size(295, StandardButtonHeight), BackColor = Color.DarkOliveGreen, FlatStyle = FlatStyle.Flat };
        var res = new Label { Text = T("Резултат: --"), Location = new Point(20, 190), AutoSize = true, Font = resultFont, ForeColor = Color.LawnGreen };
        var lbl = new Label { Text = T("Стойност:"), Location = new Point(20, 30) };

        // Null means nothing has been computed yet, and the refresher then shows the placeholder.
        double? lastNetResult = null;
        string lastNetUnit = "";

        btn.Click += (_, _) =>
        {
            try
            {
                double v = double.Parse(val.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                // 100 Mbps → 12.5 MB/s; 12.5 MB/s → 100 Mbps; 1 Gbps → 1 × 1000 / 8 = 125 MB/s.
                // Any index other than 0 or 1 takes the Gbps branch.
                double result = mode.SelectedIndex == 0 ? v / 8 : (mode.SelectedIndex == 1 ? v * 8 : v * 1000 / 8);
                lastNetResult = result;
                // The unit is Mbps only for the MB/s → Mbps mode. Both other modes produce MB/s.
                // It is kept with the result, since the mode may change before a language switch.
                lastNetUnit = mode.SelectedIndex == 1 ? "Mbps" : "MB/s";
                // ToString("F2") formats with two decimals in the current culture.
                res.Text = TF("Резултат: {0} {1}", result.ToString("F2"), lastNetUnit);
            }
            catch { }
        };
        BindEnterToButton(val, btn);
        BindEnterToButton(mode, btn);
        RegisterLocalizedText(page, "Internet");
        RegisterLocalizedText(lbl, "Стойност:");
        RegisterLocalizedText(btn, "ИЗЧИСЛИ");
        localizationRefreshers.Add(() =>
        {
            res.Text = lastNetResult.HasValue
                ? TF("Резултат: {0} {1}", lastNetResult.Value.ToString("F2"), lastNetUnit)
                : T("Резултат: --");
        });
        page.Controls.AddRange(new Control[] { lbl, val, mode, btn, res });
        return page;
    }

    /// <summary>
    /// Converts a size between bit, Byte and binary multiples up to PB, going through a byte count.
    /// </summary>
    private TabPage CreateDataTab()
    {
        var page = new TabPage(T("Данни")) { BackColor = Color.FromArgb(45, 45, 45), Name = "Data" };

        var val = new TextBox { Location = new Point(20, 50), Width = 100, Font = inputFont, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        var lblFrom = new Label { Text = T("от"), Location = new Point(125, 56), AutoSize = true };
        var cbFrom = new ComboBox { Location = new Point(150, 52), Width = 80, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 10) };
        var lblTo = new Label { Text = T("в"), Location = new Point(238, 56), AutoSize = true };
        var cbTo = new ComboBox { Location = new Point(260, 52), Width = 80, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 10) };
        // The order of this array must match the factors array in the handler, index for index.
        string[] units = { "bit", "Byte", "KB", "MB", "GB", "TB", "PB" };
        // Defaults to converting MB into GB. DropDownList means only these entries can be chosen.
        cbFrom.Items.AddRange(units); cbFrom.SelectedIndex = 3;
        cbTo.Items.AddRange(units); cbTo.SelectedIndex = 4;

        var btn = new Button { Text = T("ПРЕОБРАЗУВАЙ"), Location = new Point(20, 115), Size = new Size(320, StandardButtonHeight), BackColor = Color.SteelBlue, FlatStyle = FlatStyle.Flat };
        var res = new Label { Text = T("Резултат: --"), Location = new Point(20, 190), AutoSize = true, Font = resultFont, ForeColor = Color.LawnGreen };
        var lbl = new Label { Text = T("Стойност:"), Location = new Point(20, 25) };

        double? lastDataResult = null;
        string lastDataUnit = "";
        btn.Click += (_, _) =>
        {
            try
            {
                double v = double.Parse(val.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                // Size of one unit in bytes: a bit is 1/8 byte, and each step from KB upward
                // multiplies by 1024.
                double[] factors = { 0.125, 1, 1024, Math.Pow(1024, 2), Math.Pow(1024, 3), Math.Pow(1024, 4), Math.Pow(1024, 5) };
                // The value is first turned into bytes, then divided by the target unit's size:
                // 2048 MB → 2048 × 1024² / 1024³ = 2 GB.
                double result = v * factors[cbFrom.SelectedIndex] / factors[cbTo.SelectedIndex];
                lastDataResult = result;
                // cbTo.Text is the unit name from the units array and is shown as is. It is kept
                // with the result, since the target may change before a language switch.
                lastDataUnit = cbTo.Text;
                // Four decimals keep small results visible, such as 1 KB in MB ≈ 0.0010.
                res.Text = TF("Резултат: {0} {1}", result.ToString("F4"), lastDataUnit);
            }
            catch { }
        };
        BindEnterToButton(val, btn);
        BindEnterToButton(cbFrom, btn);
        BindEnterToButton(cbTo, btn);
        RegisterLocalizedText(page, "Данни");
        RegisterLocalizedText(lbl, "Стойност:");
        RegisterLocalizedText(lblFrom, "от");
        RegisterLocalizedText(lblTo, "в");
        RegisterLocalizedText(btn, "ПРЕОБРАЗУВАЙ");
        localizationRefreshers.Add(() =>
        {
            res.Text = lastDataResult.HasValue
                ? TF("Резултат: {0} {1}", lastDataResult.Value.ToString("F4"), lastDataUnit)
                : T("Резултат: --");
        });
        page.Controls.AddRange(new Control[] { lbl, val, lblFrom, cbFrom, lblTo, cbTo, btn, res });
        return page;
    }

    /// <summary>
    /// Converts length, weight and temperature by a mode picked from a list. For the two
    /// centimetre–foot modes it also offers a button that shows the same length in metres.
    /// </summary>
    private TabPage CreateUnitsTab()
    {
        var page = new TabPage(T("Мерки")) { BackColor = Color.FromArgb(45, 45, 45), Name = "Units" };

        var lbl = new Label { Text = T("Стойност:"), Location = new Point(20, 25), AutoSize = true };
        var val = new TextBox { Location = new Point(20, 50), Width = 120, Font = inputFont, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        var mode = new ComboBox { Location = new Point(155, 50), Width = 220, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 10) };
        // The list order is the switch order in the handler, cases 0 to 9, and it must stay in
        // step with it.
        RegisterLocalizedComboItems(mode,
            "Км към мили", "Мили към км",
            "Инчове към сантиметри", "Сантиметри към инчове",
            "Сантиметри към футове", "Футове към сантиметри",
            "Килограми към паундове", "Паундове към килограми",
            "Целзий към Фаренхайт", "Фаренхайт към Целзий");

        var btn = new Button { Text = T("ПРЕОБРАЗУВАЙ"), Location = new Point(20, 115), Size = new Size(355, StandardButtonHeight), BackColor = Color.MediumPurple, FlatStyle = FlatStyle.Flat };
        var res = new Label { Text = T("Резултат: --"), Location = new Point(20, 190), AutoSize = true, Font = resultFont, ForeColor = Color.LawnGreen };

        // Hidden until a centimetre–foot conversion succeeds, since that is the only time
        // lastMeters is set.
        var btnMeters = new Button { Text = T("В МЕТРИ"), Location = new Point(20, 235), Size = new Size(355, StandardButtonHeight), BackColor = Color.DarkSlateBlue, FlatStyle = FlatStyle.Flat, Visible = false };
        // State shared by both click handlers and the refresher: the rounded result text, its
        // untranslated unit, the metres value, and whether the label currently shows metres.
        double lastMeters = 0;
        string lastUnit = "", lastValueText = "";
        bool showingMeters = false;

        btn.Click += (_, _) =>
        {
            // Reset before parsing, so a failed parse still hides the metres button. The label
            // keeps its prior result, which the refresher can then rebuild.
            btnMeters.Visible = false;
            showingMeters = false;
            try
            {
                double v = double.Parse(val.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                double result = 0; string unit = "";
                // An index outside 0–9 leaves result at 0 and the unit empty.
                switch (mode.SelectedIndex)
                {
                    case 0: result = v * 0.621371; unit = "мили"; break;
                    case 1: result = v * 1.60934; unit = "километра"; break;
                    case 2: result = v * 2.54; unit = "сантиметра"; break;
                    case 3: result = v / 2.54; unit = "инча"; break;
                    case 4: result = v / 30.48; unit = "фута"; break;
                    case 5: result = v * 30.48; unit = "сантиметра"; break;
                    case 6: result = v * 2.2046226218; unit = "паунда"; break;
                    case 7: result = v * 0.45359237; unit = "килограма"; break;
                    // 100 °C → 100 × 9 / 5 + 32 = 212 °F, and case 9 turns 212 back into 100.
                    case 8: result = v * 9 / 5 + 32; unit = "°F"; break;
                    case 9: result = (v - 32) * 5 / 9; unit = "°C"; break;
                }
                // Rounds half away from zero to two places, so 2.345 becomes 2.35. The stored text
                // then matches what the refresher shows.
                result = Math.Round(result, 2, MidpointRounding.AwayFromZero);
                lastValueText = result.ToString("F2");
                // The unit is stored as a Bulgarian key and translated with T each time it is
                // shown.
                lastUnit = unit;
                res.Text = TF("Резултат: {0} {1}", lastValueText, T(unit));
                // In mode 4 the input is in centimetres, so metres come from v: 250 cm → 2.50 m.
                if (mode.SelectedIndex == 4)
                {
                    lastMeters = Math.Round(v / 100.0, 2, MidpointRounding.AwayFromZero);
                    btnMeters.Visible = true;
                }
                else if (mode.SelectedIndex == 5)
                {
                    // In mode 5 the input is in feet, so metres come from the rounded centimetre
                    // result: 3 ft → 91.44 cm → 0.91 m.
                    lastMeters = Math.Round(result / 100.0, 2, MidpointRounding.AwayFromZero);
                    btnMeters.Visible = true;
                }
                else
                    btnMeters.Visible = false;
            }
            catch { }
        };
        // Switches the label to metres, and the flag makes the refresher keep showing metres after
        // a language change.
        btnMeters.Click += (_, _) =>
        {
            showingMeters = true;
            res.Text = TF("Резултат: {0} {1}", lastMeters.ToString("F2"), T("м"));
        };
        BindEnterToButton(val, btn);
        BindEnterToButton(mode, btn);
        RegisterLocalizedText(page, "Мерки");
        RegisterLocalizedText(lbl, "Стойност:");
        RegisterLocalizedText(btn, "ПРЕОБРАЗУВАЙ");
        RegisterLocalizedText(btnMeters, "В МЕТРИ");
        // The metres view wins over the last converted value, and the placeholder shows only
        // before any successful conversion.
        localizationRefreshers.Add(() =>
        {
            if (showingMeters)
                res.Text = TF("Резултат: {0} {1}", lastMeters.ToString("F2"), T("м"));
            else if (lastValueText.Length > 0)
                res.Text = TF("Резултат: {0} {1}", lastValueText, T(lastUnit));
            else
                res.Text = T("Резултат: --");
        });
        // btnMeters is added along with the rest but stays invisible until a conversion turns it
        // on.
        page.Controls.AddRange(new Control[] { lbl, val, mode, btn, res, btnMeters });
        return page;
    }
}
