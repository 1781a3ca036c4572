using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MyMultiTool;

public partial class MainForm : Form
{
    #region CustomFileDate functionality

    private TabPage CreateCustomFileDateTab()
    {
        void LimitNumericDigits(NumericUpDown nud, int maxDigits)
        {
            // Failures are swallowed so that a control without the expected children is still
            // built.
            try
            {
                // UpDown controls are composed of an internal TextBox and UpDown buttons.
                foreach (Control c in nud.Controls)
                {
                    if (c is TextBox tb)
                    {
                        // NumericUpDown exposes no MaxLength, so the inner TextBox is limited
                        // instead. This caps how many digits can be typed but leaves Minimum and
                        // Maximum as they are.
                        tb.MaxLength = maxDigits;
                        return;
                    }
                }
            }
            catch { }
        }

        void TightenNumericUpDown(NumericUpDown nud, int maxDigits)
        {
            LimitNumericDigits(nud, maxDigits);

            // Reduce internal padding/UpDownButtons width to bring caret closer to the digits.
            try
            {
                nud.Padding = new Padding(1, 0, 1, 0);
                foreach (Control c in nud.Controls)
                {
                    // The UpDownButtons internal control type is private; identify by name.
                    if (c.GetType().Name == "UpDownButtons")
                    {
                        c.Width = 16; // make caret column narrow but still clickable
                    }
                }
            }
            catch { }
        }

        // Allow clicking inside a NumericUpDown text box to clear initial value.
        // Show caret immediately, blank the text; on value commit restore value if empty.
        void EnableClickToClear(NumericUpDown nud)
        {
            TextBox? tb = null;
            int upDownButtonsWidth = 0;
            try
            {
                foreach (Control c in nud.Controls)
                {
                    if (c is TextBox t) { tb = t; break; }
                }
                foreach (Control c in nud.Controls)
                {
                    if (c.GetType().Name == "UpDownButtons")
                    {
                        upDownButtonsWidth = c.Width;
                        break;
                    }
                }
            }
            catch { tb = null; }

            if (tb == null)
                return;

            // store previous value and text so we can restore when empty
            decimal prevValue = nud.Value;
            string prevText = tb.Text;

            decimal originalMin = nud.Minimum;
            bool minTemporarilyLowered = false;

            bool inEdit = false;

            nud.MouseDown += (sender, e) =>
            {
                try
                {
                    tb.ReadOnly = false;
                    tb.BackColor = nud.BackColor;

                    // If the click is on the up/down arrows, let the control behave normally
                    if (e.Location.X >= nud.Width - upDownButtonsWidth)
                    {
                        return;
                    }

                        // Only the first click of an edit clears the text and records the values
                        // to restore. Later clicks while still editing leave the typed digits
                        // alone.
                        if (!inEdit)
                        {
                            inEdit = true;
                            prevValue = nud.Value;
                            prevText = tb.Text;

                            // If the minimum > 0, temporarily lower it so a blank text doesn't immediately fail.
                            if (nud.Minimum > 0)
                            {
                                // Lower minimum only when editing to allow empty text; we'll
                                // restore minimum in the Leave handler after commit.
                                nud.Minimum = 0;
                                minTemporarilyLowered = true;
                            }

                            // clear text
                            tb.Text = string.Empty;
                        }
                }
                catch { }
            };

            nud.Leave += (sender, e) =>
            {
                try
                {
                    // Leaving with blank text puts back the value and text recorded when the edit
                    // began, so an empty entry is never committed.
                    if (string.IsNullOrWhiteSpace(tb.Text))
                    {
                        nud.Value = prevValue;
                        try { tb.Text = prevText; } catch { }
                    }
                    // restore minimum if we changed it for editing
                    if (minTemporarilyLowered)
                    {
                        // Raising Minimum back above the current value moves the value up to it.
                        // Typing 0 into the day box therefore gives 1 once focus leaves.
                        try { nud.Minimum = originalMin; } catch { }
                        minTemporarilyLowered = false;
                    }
                    inEdit = false;
                }
                catch { }
            };
        }

        var page = new TabPage(T("Custom File Date"));
        page.BackColor = Color.FromArgb(45, 45, 45);
        // Use a stable internal name so other code that looks up this tab by name
        // (e.g. "Custom") can find it.
        page.Name = "CustomFileDate";

        var split = new SplitContainer
        {
            Dock = DockStyle.Fill,
            Orientation = Orientation.Vertical,
            SplitterWidth = 6,
            BackColor = Color.FromArgb(45, 45, 45)
        };

        // Shared Explorer-like directory state for this tab.
        var browserState = new FileBrowserState("C:\\");

        // Top panel: path dropdown only
        var browsePanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(45, 45, 45) };
        var pathPanel = new Panel { Dock = DockStyle.Top, Height = 34, BackColor = Color.FromArgb(45, 45, 45), Padding = new Padding(10, 5, 10, 5) };
        var pathCombo = new ComboBox
        {
            Dock = DockStyle.Fill,
            DropDownStyle = ComboBoxStyle.DropDownList,
            Font = new Font("Segoe UI", 9F),
            BackColor = Color.FromArgb(60, 60, 60),
            ForeColor = Color.White
        };
        pathPanel.Controls.Add(pathCombo);

        // File list with columns: Име, Размер, Тип, Date modified
        var list = new DoubleBufferedListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            FullRowSelect = true,
            GridLines = true,
            MultiSelect = true,
            BackColor = Color.FromArgb(60, 60, 60),
            ForeColor = Color.White,
            BorderStyle = BorderStyle.FixedSingle
        };

        int sizeColWidth = 80;       // Размер
        int typeColWidth = 75;       // Тип
        int dateColWidth = 120;      // Date modified
        int nameColWidth = 160;      // Име

        var colName = list.Columns.Add(T("Име"), nameColWidth);
        var colSize = list.Columns.Add(T("Размер"), sizeColWidth);
        var colType = list.Columns.Add(T("Тип"), typeColWidth);
        var colDate = list.Columns.Add(T("Date modified"), dateColWidth);

        // Give the ListView an explicit row height by setting a small image list
        // with the desired height.
        int itemHeight = 18;
        try
        {
            // Measure the ListView font height and add a small padding so rows are not too tight
            int fontHeight = TextRenderer.MeasureText("Wg", list.Font).Height;
            // For example, a measured text height of 15 px gives 23 px rows. Rows are never under
            // 18 px.
            itemHeight = Math.Max(18, fontHeight + 8);
        }
        catch { itemHeight = 18; }

        try
        {
            // Create a simple placeholder small image list matching the target row height
            var imgList = new ImageList();
            // A ListView takes its row height from the small image list, so a 1 px wide image of
            // itemHeight sets the row height without showing an icon.
            imgList.ImageSize = new Size(1, itemHeight);
            list.SmallImageList = imgList;
        }
        catch { }

        // Simple 'up' row label rendered inside the ListView as the first row. It uses the item height so
        // it visually combines with the columns layout.
        var upOverlay = new Label
        {
            Height = itemHeight,
            Text = "..",
            BackColor = list.BackColor,
            ForeColor = list.ForeColor,
            TextAlign = ContentAlignment.MiddleLeft,
            AutoEllipsis = true,
            Font = list.Font,
            Padding = new Padding(4, 0, 0, 0)
        };
        upOverlay.Visible = true;
        
        // Add the row label as a child of the ListView; handle resizing and reposition so it stays as First Row.
        list.Controls.Add(upOverlay);
        // BringToFront keeps the label drawn above the list's own rows, so it reads as the first
        // row under the header.
        upOverlay.BringToFront();
        
        // When the list's handle is created we must re-position the up row label and set its width to
        // match the current header so it remains the first row anchored to the header.
        list.HandleCreated += (s, e) =>
        {
            try
            {
                int top = NativeMethods.GetHeaderHeight(list.Handle);
                // When the header height cannot be read, 18 px is assumed so the label still sits
                // below the header.
                if (top <= 0) top = 18;
                upOverlay.Left = 4; upOverlay.Top = top; upOverlay.Height = itemHeight; upOverlay.Visible = true;
                // The width follows the client area minus 4 px on each side and is never under 10
                // px.
                upOverlay.Width = Math.Max(10, list.ClientSize.Width - 8);
                upOverlay.BringToFront();
            }
            catch { }
        };

        list.SizeChanged += (s, e) => 
        {
            // Update 'up' overlay width and reposition on resize
            try 
            { 
                int top2 = NativeMethods.GetHeaderHeight(list.Handle);
                if (top2 <= 0) top2 = 18;
                upOverlay.Left = 4; upOverlay.Top = top2; upOverlay.Height = itemHeight - 1; upOverlay.Visible = true;
                upOverlay.Width = Math.Max(10, list.ClientSize.Width - 8); 
                upOverlay.BringToFront();
            } 
            catch { }
        };
        
        // Initial name column width for the browser state
        browserState.NameColumnWidth = nameColWidth;

        // Set up resizing of panels between left (Custom File Date) and right (Actions).
        // desiredLeftWidth is the minimum width so the panel keeps showing its full content.
        int desiredLeftWidth = nameColWidth + sizeColWidth + typeColWidth + dateColWidth + SystemInformation.VerticalScrollBarWidth + 14;
        // Panel1 keeps its width when the window resizes, so the extra space goes to the action
        // pane.
        split.FixedPanel = FixedPanel.Panel1;
        split.IsSplitterFixed = true;      // prevent manual dragging; we control the split position
        int minLeft = 120;                 // reasonable minima when the window is narrow
        int minRight = 160;

        bool adjustingNameColumn = false;

        void EnsureListColumnsFill()
        {
            try
            {
                if (adjustingNameColumn)
                    return;

                if (list.Columns.Count == 0)
                    return;

                if (list.ClientSize.Width <= 0)
                    return;

                // Setting colName.Width below raises ColumnWidthChanged, which calls back into
                // this method. The flag stops that re-entry, and the finally clears it even when a
                // step throws.
                adjustingNameColumn = true;

                int totalFixed = sizeColWidth + typeColWidth + dateColWidth;
                int available = list.ClientSize.Width;

                // account for vertical scrollbar to avoid horizontal scrollbars
                int scroll = SystemInformation.VerticalScrollBarWidth;

                // account for list borders
                int borderAllowance = 4;

                // For example, a 600 px client area minus 275 px of fixed columns, a 17 px
                // scrollbar and 4 px of border leaves 304 px for the name column. Anything under
                // 50 is raised to 50.
                int newNameWidth = available - totalFixed - scroll - borderAllowance;

                // More aggressive minimum if space is really tight
                if (newNameWidth < 50)
                    newNameWidth = 50;

                if (colName.Width != newNameWidth)
                {
                    colName.Width = newNameWidth;
                    nameColWidth = newNameWidth;
                    browserState.NameColumnWidth = nameColWidth;
                }
            }
            catch { }
            finally
            {
                adjustingNameColumn = false;
            }
        }

        // Keep the name column filling the list width when the list or a column is resized
        list.SizeChanged += (s, e) => EnsureListColumnsFill();
        list.ColumnWidthChanged += (s, e) => 
        { 
            EnsureListColumnsFill();
        };

        // The tab's controls and browsing state live in one context, whose methods do the
        // splitting, listing and navigating; the controls made further down join it there.
        var context = new FileDatesTabContext
        {
            owner = this,
            page = page,
            split = split,
            list = list,
            upOverlay = upOverlay,
            pathCombo = pathCombo,
            browserState = browserState,
            desiredLeftWidth = desiredLeftWidth,
            minLeft = minLeft,
            minRight = minRight
        };
        customFileDateTabContext = context;

        // Folders open on a click or a double-click as Двоен-клик за отваряне says; Enter,
        // Backspace, F5 and Ctrl+A work as in the other browsers.
        list.MouseClick += context.ListMouseClick;
        list.DoubleClick += context.ListDoubleClick;
        list.KeyDown += context.ListKeyDown;

        // Position and size panes relative to the split container
        split.HandleCreated += (s, e) => context.ApplySplitterDistance();
        split.SizeChanged += (s, e) => context.ApplySplitterDistance();

        // Attach lazy loading: when the Custom File Date tab is selected, refresh the list once and mark it loaded.
        page.Enter += (s, e) =>
        {
            try
            {
                if (isShuttingDown)
                    return;

                if (browserState.Loaded)
                    return;

                // Loaded is set before the refresh, so the list loads at most once on entering the
                // tab, even when the refresh throws.
                browserState.Loaded = true;
                context.RefreshList();
            }
            catch { }
        };

        // Connect the displayed combo box to the dedicated tab state, and keep it synchronised when
        // refreshes happen elsewhere.
        pathCombo.SelectedIndexChanged += (s, e) =>
        {
            // suppressPathSelectionEvent lets code that refills or reselects the combo do so
            // without starting another navigation and refresh.
            if (isShuttingDown || suppressPathSelectionEvent)
                return;

            // The combo index is mapped to PathEntries by position, so the combo items must stay
            // in the same order as PathEntries.
            if (pathCombo.SelectedIndex >= 0 && pathCombo.SelectedIndex < browserState.PathEntries.Count)
            {
                var selectedPath = browserState.PathEntries[pathCombo.SelectedIndex].Path;
                if (Directory.Exists(selectedPath))
                {
                    browserState.CurrentPath = selectedPath;
                    context.RefreshList();
                }
            }
        };

        // Support clicking anywhere inside the row; Up overlay handles clicks within its bounds.
        upOverlay.Click += (s, e) => context.NavigateUp();

        // The predicate tells the sorter which item is the up row, so that row stays first.
        context.sortController = AttachFileBrowserTriStateSorting(list, context.IsUpRow);

        // Select-all context menu — provide the same "Избери всички" option as
        // the other left-pane list controls. Keep layout minimal: add the
        // item to a small ContextMenuStrip and attach to the list.
        var ctxMenu = new ContextMenuStrip();
        var ctxSelectAll = new ToolStripMenuItem(T("Избери всички"));
        ctxSelectAll.Click += (s, e) =>
        {
            try
            {
                if (isShuttingDown) return;
                // BeginUpdate holds repainting until every item is selected, which avoids one
                // redraw per row.
                list.BeginUpdate();
                foreach (ListViewItem itm in list.Items)
                    itm.Selected = true;
                list.EndUpdate();
                list.Focus();
            }
            catch { }
        };
        ctxMenu.Items.Add(ctxSelectAll);
        list.ContextMenuStrip = ctxMenu;

        // Handle keyboard navigation in the pathCombo (up/down arrows)
        pathCombo.KeyDown += (s, e) =>
        {
            if (isShuttingDown)
                return;

            if (e.KeyCode == Keys.Up)
            {
                // Navigate to parent folder (Backspace also exists).
                try
                {
                    // Suppressing the key stops the drop-down from moving to another entry. Up
                    // goes to the parent folder instead.
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    context.NavigateUp();
                }
                catch { }
            }
            else if (e.KeyCode == Keys.Down)
            {
                try
                {
                    // With an empty list the key is not handled, and the combo keeps its normal
                    // Down behaviour.
                    if (list.Items.Count > 0)
                    {
                        e.SuppressKeyPress = true;
                        e.Handled = true;
                        bool found = false;
                        // This scrolls to the first unselected non-".." item after a selected one,
                        // or else to the first such item from the top. The selection itself is not
                        // changed.
                        for (int i = 0; i < list.Items.Count && !found; i++)
                        {
                            if (!list.Items[i].Selected) continue;
                            for (int j = i + 1; j < list.Items.Count; j++)
                            {
                                if (!list.Items[j].Selected && list.Items[j].Text != "..")
                                {
                                    try { list.Items[j].EnsureVisible(); } catch { }
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found)
                        {
                            for (int iTop = 0; iTop < list.Items.Count; iTop++)
                            {
                                if (!list.Items[iTop].Selected && list.Items[iTop].Text != "..")
                                {
                                    try
                                    {
                                        list.Items[iTop].EnsureVisible();
                                    }
                                    catch { }
                                    break;
                                }
                            }
                        }
                        list.Focus();
                    }
                }
                catch { }
            }
        };

        // Docking is applied from the last added control backwards, so pathPanel takes its top
        // strip before the list fills what remains. In the other order the list would cover the
        // path bar.
        browsePanel.Controls.Add(list);
        browsePanel.Controls.Add(pathPanel);

        // Layout the left panel immediately after construction so that panel2 creation
        // happens after the split control has been laid out with a proper SplitterDistance.
        try { context.ApplySplitterDistance(); } catch { }

        var rightPanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(45, 45, 45) };
        var innerPanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(45, 45, 45) };
        innerPanel.AutoScroll = true;
        rightPanel.Controls.Add(innerPanel);
        var bluePurple = Color.DarkSlateBlue;

        int marginLeft = 10;
        int y = 10;
        int labelHeight = 26;
        int smallMargin = 8;
        int actionButtonWidth = 175;
        int contentLeftInset = 12;
        int buttonPaddingRight = 12;
        int yearUpDownWidth = 56;

        var chooseFolder = new Button
        {
            Text = T("Избери папка..."),
            Location = new Point(marginLeft, y),
            Size = new Size(actionButtonWidth, StandardButtonHeight),
            BackColor = bluePurple,
            FlatStyle = FlatStyle.Flat,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding = new Padding(contentLeftInset, 0, buttonPaddingRight, 0)
        };
        y += StandardButtonHeight + smallMargin;

        // Date (day/month/year)
        var dateLabel = new Label { Text = T("Дата:"), Location = new Point(marginLeft, y + 4), AutoSize = true };
        y += labelHeight;
        // Day allows 31 for every month. Invalid combinations are caught only when the date is
        // built on apply.
        var dayUpDown = new WrapNumericUpDown { Location = new Point(marginLeft, y), Width = StandardButtonHeight, Minimum = 1, Maximum = 31, Value = DateTime.Now.Day, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, TextAlign = HorizontalAlignment.Center };
        var monthUpDown = new WrapNumericUpDown { Location = new Point(marginLeft + StandardButtonHeight + 6, y), Width = StandardButtonHeight, Minimum = 1, Maximum = 12, Value = DateTime.Now.Month, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, TextAlign = HorizontalAlignment.Center };
        var yearUpDown = new NumericUpDown { Location = new Point(marginLeft + (StandardButtonHeight + 6) * 2, y), Width = yearUpDownWidth, Minimum = 1900, Maximum = 2100, Value = DateTime.Now.Year, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, TextAlign = HorizontalAlignment.Center };

        // assign the page-level fields (used by helper functions)
        customFileDateDayUpDown = dayUpDown;
        customFileDateMonthUpDown = monthUpDown;
        customFileDateYearUpDown = yearUpDown;

        // Enforce 2-2-4 digit limits within each NumericUpDown (internal TextBox limit).
        TightenNumericUpDown(dayUpDown, 2);
        TightenNumericUpDown(monthUpDown, 2);
        TightenNumericUpDown(yearUpDown, 4);

        EnableClickToClear(dayUpDown);
        EnableClickToClear(monthUpDown);
        // yearUpDown intentionally not cleared to keep year visible

        y += labelHeight + smallMargin;

        // Time (hour/min/sec)
        var timeLabel = new Label { Text = T("Час:"), Location = new Point(marginLeft, y + 4), AutoSize = true };
        y += labelHeight;
        var hourUpDown = new WrapNumericUpDown { Location = new Point(marginLeft, y), Width = StandardButtonHeight, Minimum = 0, Maximum = 23, Value = 0, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, TextAlign = HorizontalAlignment.Center };
        var minUpDown = new WrapNumericUpDown { Location = new Point(marginLeft + StandardButtonHeight + 6, y), Width = StandardButtonHeight, Minimum = 0, Maximum = 59, Value = 0, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, TextAlign = HorizontalAlignment.Center };
        var secUpDown = new WrapNumericUpDown { Location = new Point(marginLeft + (StandardButtonHeight + 6) * 2, y), Width = StandardButtonHeight, Minimum = 0, Maximum = 59, Value = 0, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, TextAlign = HorizontalAlignment.Center };

        // assign time controls
        customFileDateHourUpDown = hourUpDown;
        customFileDateMinUpDown = minUpDown;
        customFileDateSecUpDown = secUpDown;

        // Enforce 2-2-2 digit limits within each NumericUpDown (internal TextBox limit).
        TightenNumericUpDown(hourUpDown, 2);
        TightenNumericUpDown(minUpDown, 2);
        TightenNumericUpDown(secUpDown, 2);

        EnableClickToClear(hourUpDown);
        EnableClickToClear(minUpDown);
        EnableClickToClear(secUpDown);

        y += labelHeight + smallMargin;

        // Wire control events to save when changed (after controls are created)
        dayUpDown.ValueChanged += (s, e) => SaveCustomFileDateSettings();
        monthUpDown.ValueChanged += (s, e) => SaveCustomFileDateSettings();
        yearUpDown.ValueChanged += (s, e) => SaveCustomFileDateSettings();
        hourUpDown.ValueChanged += (s, e) => SaveCustomFileDateSettings();
        minUpDown.ValueChanged += (s, e) => SaveCustomFileDateSettings();
        secUpDown.ValueChanged += (s, e) => SaveCustomFileDateSettings();

        ApplyCustomFileDateRememberModeToControls();

        var applyBtn = new Button
        {
            Text = T("Смени дата/час"),
            Location = new Point(marginLeft, y),
            Size = new Size(actionButtonWidth, StandardButtonHeight),
            BackColor = bluePurple,
            FlatStyle = FlatStyle.Flat,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding = new Padding(contentLeftInset, 0, buttonPaddingRight, 0)
        };
        y += StandardButtonHeight + smallMargin;

        // Match both action button widths using content-measured text only (ignoring borders/padding).
        try
        {
            var textFormatFlags = TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            var chooseTextSize = TextRenderer.MeasureText(chooseFolder.Text, chooseFolder.Font, new Size(int.MaxValue, int.MaxValue), textFormatFlags);
            var applyTextSize = TextRenderer.MeasureText(applyBtn.Text, applyBtn.Font, new Size(int.MaxValue, int.MaxValue), textFormatFlags);

            // For example, 100 px of measured text plus both 12 px insets and 20 px of slack gives
            // 144 px. Both buttons take the wider of the two results so they line up.
            int chooseWidth = chooseTextSize.Width + contentLeftInset + buttonPaddingRight + 20;
            int applyWidth = applyTextSize.Width + contentLeftInset + buttonPaddingRight + 20;
            int matchedWidth = Math.Max(chooseWidth, applyWidth);

            chooseFolder.Width = matchedWidth;
            applyBtn.Width = matchedWidth;
        }
        catch { }

        // Checkbox for logging
        var chkLog = new CheckBox { Text = T("Запази лог"), Location = new Point(marginLeft, y), AutoSize = true, Checked = customFileDateSaveLogEnabled };
        chkLog.CheckedChanged += (s, e) =>
        {
            customFileDateSaveLogEnabled = chkLog.Checked;
        };
        y += 24 + smallMargin;

        // Status at the bottom with multi-line counters (standard results color)
        var statusLbl = new Label { Text = T("Статус:"), Location = new Point(marginLeft, y), AutoSize = true, ForeColor = Color.LawnGreen };
        y += 22;
        var changedLbl = new Label { Text = T("Променени: 0"), Location = new Point(marginLeft, y), AutoSize = true, ForeColor = Color.LawnGreen, Visible = false };
        y += 18;
        var skippedLbl = new Label { Text = T("Пропуснати: 0"), Location = new Point(marginLeft, y), AutoSize = true, ForeColor = Color.LawnGreen, Visible = false };
        y += 18;
        var errorsLbl = new Label { Text = T("Грешки: 0"), Location = new Point(marginLeft, y), AutoSize = true, ForeColor = Color.LawnGreen, Visible = false };
        y += 22;

        context.chooseFolder = chooseFolder;
        context.dayUpDown = dayUpDown;
        context.monthUpDown = monthUpDown;
        context.yearUpDown = yearUpDown;
        context.hourUpDown = hourUpDown;
        context.minUpDown = minUpDown;
        context.secUpDown = secUpDown;
        context.applyBtn = applyBtn;
        context.chkLog = chkLog;
        context.statusLbl = statusLbl;
        context.changedLbl = changedLbl;
        context.skippedLbl = skippedLbl;
        context.errorsLbl = errorsLbl;

        // Reset UI to defaults
        customFileDateResetUiAction = () =>
        {
            try
            {
                // Saved settings are reloaded first so ApplyCustomFileDateRememberModeToControls
                // works from them. The counters stay hidden until the next run sets them.
                LoadCustomFileDateSettings();
                ApplyCustomFileDateRememberModeToControls();

                changedLbl.Visible = false;
                skippedLbl.Visible = false;
                errorsLbl.Visible = false;

                statusLbl.Text = T("Статус: Готов");
                statusLbl.ForeColor = Color.LawnGreen;
            }
            catch { }
        };

        // Handlers
        chooseFolder.Click += (s, e) =>
        {
            if (isShuttingDown)
                return;

            var folder = SelectFolder();
            // An empty result from a cancelled dialog, or a folder that no longer exists, leaves
            // the current path unchanged.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                browserState.CurrentPath = folder;
                pathCombo.SelectedItem = folder;
                context.RefreshList();
            }
        };

        applyBtn.Click += (s, e) =>
        {
            string? folder = null;
            if (list.SelectedItems.Count > 0)
            {
                // A selected row carries its path in Tag. When nothing is selected, or the Tag is
                // not an existing directory, the user is asked to pick a folder. Cancelling that
                // dialog ends the click with nothing changed.
                folder = list.SelectedItems[0].Tag?.ToString();
            }

            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
            {
                folder = SelectFolder();
            }

            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
            {
                return;
            }

            int day = (int)dayUpDown.Value;
            int month = (int)monthUpDown.Value;
            int year = (int)yearUpDown.Value;

            int hour = (int)hourUpDown.Value;
            int min = (int)minUpDown.Value;
            int second = (int)secUpDown.Value;

            try
            {
                // Day and month are picked independently, so an impossible date such as 31
                // February makes this constructor throw. The outer catch then shows the invalid
                // date/time status and no file is touched. Any other exception that escapes this
                // try shows the same message.
                var timeStamp = new DateTime(year, month, day, hour, min, second);

                // Remember settings so the UI restores on tab change
                SaveCustomFileDateSettings();

                // Файлове under Промени takes the files directly in the folder, and with Подпапки
                // also the files of every folder below it.
                string[] fileList = !customFileDateSetFiles
                    ? new string[0]
                    : customFileDateSetSubfolders
                        ? EnumerateFilesRecursive(folder).ToArray()
                        : Directory.GetFiles(folder);

                // Папка changes the chosen folder's own times and Подпапки those of every folder
                // below it. They come after the files, since writing a JPEG's EXIF creates and
                // deletes a temporary file in its folder.
                var folderList = new List<string>();
                if (customFileDateSetSubfolders)
                    folderList.AddRange(EnumerateFoldersRecursive(folder).Skip(1));
                if (customFileDateSetFolder)
                    folderList.Add(folder);

                bool wasListViewEnabled = false;
                try
                {
                    wasListViewEnabled = list.Enabled;
                    list.Enabled = false;

                    int total = fileList.Length + folderList.Count;
                    int count = 0;
                    int skippedCount = 0;
                    int errorCount = 0;
                    var logLines = new List<string>();
                    bool isByName = IsByNameLogic;

                    // Each begin is closed by exactly one commit or discard below. Both the
                    // not-recorded path and a failing commit end in MemoryLogDiscardPending.
                    MemoryLogBegin(CustomFileDateUndoOperationKind);

                    foreach (var file in fileList)
                    {
                        // count includes skipped and failed files, so it is the position in the
                        // listing used for progress.
                        count++;

                        // Progress reporting: first 10 entries regardless of folder size,
                        // otherwise about 10%, with a capped maximum of 25 lines per session.
                        bool shouldReportProgress = false;
                        if (total > 0)
                        {
                            if (count <= 10)
                            {
                                shouldReportProgress = true;
                            }
                            else
                            {
                                int logged = logLines.Count;
                                // After the first ten files, a line is added on every
                                // ceil(total/10)th file while fewer than 25 log lines exist. For
                                // 250 files that is files 25, 50, 75 and so on. The cap also
                                // counts skip and error lines, since they share logLines. The
                                // total > 0 check keeps the step at least 1.
                                if (logged < 25 && (count % (int)Math.Ceiling(total / 10.0) == 0))
                                    shouldReportProgress = true;
                            }
                        }
                        if (shouldReportProgress)
                        {
                            // Compact log line: percent, current/total, and file name only.
                            int percent = (int)Math.Round(count * 100.0 / total);
                            string fileName = Path.GetFileName(file) ?? string.Empty;
                            logLines.Add($"{percent,3}% ({count}/{total}) {fileName}");
                        }

                        // Decide whether to skip this file
                        bool skipByHidden = false;
                        bool skipByName = false;

                        if (isByName)
                        {
                            // "by name" mode: only process files whose name matches the pattern
                            string fileName = Path.GetFileName(file);
                            string nameWithoutExt = Path.GetFileNameWithoutExtension(file);
                            // In by-name mode a hidden file is processed when its name matches.
                            // Names that do not match are logged without their extension.
                            skipByHidden = false; // don't skip hidden files in by-name mode
                            skipByName = !IsByNamePatternMatch(fileName);
                            if (skipByName)
                            {
                                logLines.Add($"skipped: {nameWithoutExt}");
                            }
                        }
                        else
                        {
                            // "all files" mode: skip hidden files as before
                            try
                            {
                                // If the attributes cannot be read, the file is treated as not
                                // hidden and is still processed.
                                var attrs = File.GetAttributes(file);
                                if ((attrs & FileAttributes.Hidden) != 0)
                                {
                                    skipByHidden = true;
                                    // Don't log every hidden file skip
                                }
                            }
                            catch { }
                        }

                        // Apply the file time
                        bool success = false;
                        if (!skipByHidden && !skipByName)
                        {
                            try
                            {
                                // The times chosen under Промени are written as local time,
                                // with the parts chosen under Избери taken from timeStamp. A
                                // failure counts the file as an error and logs the exception
                                // message.
                                SetCustomFileDateTimes(file, false, timeStamp);
                                success = true;
                            }
                            catch (Exception ex)
                            {
                                errorCount++;
                                string nameWithoutExt = Path.GetFileNameWithoutExtension(file);
                                logLines.Add($"error: {nameWithoutExt} ({ex.Message})");
                            }
                        }
                        else
                        {
                            skippedCount++;
                        }
                    }

                    // Folders count among the processed items like files do.
                    foreach (var dir in folderList)
                    {
                        count++;
                        try
                        {
                            SetCustomFileDateTimes(dir, true, timeStamp);
                        }
                        catch (Exception ex)
                        {
                            errorCount++;
                            logLines.Add($"error: {Path.GetFileName(dir)} ({ex.Message})");
                        }
                    }

                    // Hide the counters after a successful Apply (runs before the undo step is recorded).
                    if (hideCountersAfterSuccess && errorCount == 0)
                        HideCustomFileDateCounters();

                    // Skipped files do not fail the step; only write errors do.
                    bool stepOk = errorCount == 0;
                    bool canSnapshotSource = false;
                    string? srcPath = list.SelectedItems.Count > 0 ? list.SelectedItems[0].Tag?.ToString() : null;

                    if (stepOk)
                    {
                        string? derivedSource = null;
                        var sources = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        if (!string.IsNullOrWhiteSpace(folder))
                            sources.Add(folder);
                        if (sources.Count == 1)
                            derivedSource = sources.First();
                        else if (!string.IsNullOrWhiteSpace(srcPath))
                            derivedSource = srcPath;
                        else if (fileList.Length > 0)
                        {
                            var parentSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                            foreach (var fp in fileList)
                            {
                                try { parentSet.Add(Path.GetDirectoryName(fp) ?? ""); }
                                catch { }
                            }
                            if (parentSet.Count == 1)
                                derivedSource = parentSet.First();
                        }

                        canSnapshotSource = !string.IsNullOrWhiteSpace(derivedSource);
                    }

                    // When every row is selected, the undo totals come from the list's own count
                    // rather than from this folder listing.
                    bool allSelected = list.Items.Count > 0 && list.SelectedItems.Count == list.Items.Count;
                    int virtualTotal = allSelected ? GetListFileCountForUndo() : total;
                    int virtualProcessed = allSelected ? virtualTotal : count;
                    // The verification count is computed only when every condition holds;
                    // otherwise 0 is recorded.
                    int verify = (stepOk && allSelected && virtualTotal > 0 && virtualTotal == fileList.Length && canSnapshotSource) ? CountTargetMatches(folder, timeStamp) : 0;
                    bool verifyFullEligible = stepOk && allSelected && virtualTotal > 0 && virtualTotal == fileList.Length && canSnapshotSource;
                    // Attempted verification leaves out skipped files, so 40 files with 5 skipped
                    // gives 35.
                    int verifyAttempted = verifyFullEligible ? (fileList.Length - skippedCount) : 0;
                    bool verifyBlockedByErrors = errorCount > 0;
                    var fileRows = CaptureSourceFileListingForUndo(fileList, folder);

                    string entryKey = "";

                    // Undo data is kept only when no file failed and a source folder is known.
                    // Otherwise the pending log is dropped.
                    if (stepOk && canSnapshotSource && !undoLogDisabled)
                    {
                        try
                        {
                            string introLine = $"Base path: {folder}";
                            // The intro line carries the time in all-files mode and the name
                            // pattern in by-name mode.
                            if (!isByName)
                                introLine += $", Time set to {timeStamp:HH:mm:ss}";
                            else
                                introLine += " | Filter by name - " + LoadCustomFileDateByPattern();

                            MemoryLogCommitSuccess(
                                CustomFileDateUndoOperationKind, "Дата/Час (Custom)",
                                introLine, logLines,
                                virtualProcessed, virtualTotal, skippedCount, errorCount, verify,
                                fileRows, verifyAttempted: verifyAttempted, verifyBlockedByErrors: verifyBlockedByErrors);
                            // This runs after the commit because the latest entry key must refer
                            // to the entry just committed. The source and destination updates are
                            // attached to that key.
                            entryKey = MemoryLogLatestEntryKey();
                            MemoryLogUpdateFileListSource(entryKey, fileList, folder);
                            MemoryLogUpdateFileListDestination(entryKey, folder);
                            MemoryRecordSuccessfulMutation();
                        }
                        catch
                        {
                            MemoryLogDiscardPending();
                        }
                    }
                    else
                    {
                        MemoryLogDiscardPending();
                    }

                    try
                    {
                        if (fileList.Length > 0)
                        {
                            // This picks a file whose directory string equals folder exactly, so
                            // the selection stays near the changed files. Otherwise the first file
                            // is used.
                            var firstInFolder = fileList.Where(f => Path.GetDirectoryName(f) == folder).FirstOrDefault()
                                                ?? fileList.First();
                            RefreshListKeepingSelection(firstInFolder);
                        }
                        else
                        {
                            // An empty folder has nothing to select, so a plain refresh runs
                            // without logging.
                            RefreshFileListAfterMutation(selectFirstAfterMutation: false, logChange: false);
                        }
                    }
                    catch { }

                    // Status line indicates final success/failure for the window
                    if (stepOk)
                    {
                        statusLbl.Text = T("Статус: Готово!");
                        statusLbl.ForeColor = Color.LawnGreen;
                    }
                    else
                    {
                        if (count <= 0)
                        {
                            statusLbl.Text = T("Статус: Няма обработени файлове!");
                            statusLbl.ForeColor = Color.Orange;
                        }
                        else
                        {
                            statusLbl.Text = T("Статус: Прекъснато поради грешка!");
                            statusLbl.ForeColor = Color.Red;
                        }
                    }

                    // Compute planned totals; count already holds the skipped and failed items.
                    int plannedTotal = count;

                    // Counter lines outcomes
                    SetFileOpsCompletionCounters(count, plannedTotal, skippedCount, errorCount);
                }
                finally
                {
                    // The list's earlier enabled state is restored even when the run throws. If
                    // restoring fails, the list is simply enabled.
                    try { list.Enabled = wasListViewEnabled; } catch { list.Enabled = true; }
                }
            }
            catch
            {
                statusLbl.Text = T("Статус: Невалидна дата/час");
                statusLbl.ForeColor = Color.Red;
                return;
            }
        };

        innerPanel.Controls.Add(chooseFolder);
        innerPanel.Controls.Add(dateLabel);
        innerPanel.Controls.Add(dayUpDown);
        innerPanel.Controls.Add(monthUpDown);
        innerPanel.Controls.Add(yearUpDown);
        innerPanel.Controls.Add(timeLabel);
        innerPanel.Controls.Add(hourUpDown);
        innerPanel.Controls.Add(minUpDown);
        innerPanel.Controls.Add(secUpDown);
        innerPanel.Controls.Add(applyBtn);
        innerPanel.Controls.Add(chkLog);
        innerPanel.Controls.Add(statusLbl);
        innerPanel.Controls.Add(changedLbl);
        innerPanel.Controls.Add(skippedLbl);
        innerPanel.Controls.Add(errorsLbl);

        // File browser goes into the first pane, the action controls into the second.
        split.Panel1.Controls.Add(browsePanel);
        split.Panel2.Controls.Add(rightPanel);
        page.Controls.Add(split);

        // Register control-level Text localization refreshers so UI strings update when language changes
        RegisterLocalizedText(page, "Custom File Date");
        RegisterLocalizedColumn(colName, "Име");
        RegisterLocalizedColumn(colSize, "Размер");
        RegisterLocalizedColumn(colType, "Тип");
        RegisterLocalizedColumn(colDate, "Date modified");
        RegisterLocalizedText(ctxSelectAll, "Избери всички");
        // Mirrored controls
        RegisterLocalizedText(chooseFolder, "Избери папка...");
        RegisterLocalizedText(dateLabel, "Дата:");
        RegisterLocalizedText(timeLabel, "Час:");
        RegisterLocalizedText(applyBtn, "Смени дата/час");
        RegisterLocalizedText(chkLog, "Запази лог");
        RegisterLocalizedText(statusLbl, "Статус:");
        // The counter labels have their own text builder, so they are refreshed through a callback
        // instead of a fixed key.
        localizationRefreshers.Add(() => {
            try { UpdateOperationCounterLabelsText(changedLbl, skippedLbl, errorsLbl); } catch { }
        });
        // The ".." row's type text "Нагоре" is written when the list is filled, and IsUpRow
        // compares with the current language, so a language change lists a loaded folder again.
        localizationRefreshers.Add(() => { if (browserState.Loaded) RefreshListKeepingSelection(null); });

        return page;
    }

    // The tab's controls and browsing state, for the members below that refresh and count.
    private FileDatesTabContext? customFileDateTabContext;

    private NumericUpDown? customFileDateDayUpDown;
    private NumericUpDown? customFileDateMonthUpDown;
    private NumericUpDown? customFileDateYearUpDown;
    private NumericUpDown? customFileDateHourUpDown;
    private NumericUpDown? customFileDateMinUpDown;
    private NumericUpDown? customFileDateSecUpDown;
    private Action? customFileDateResetUiAction;

    /// <summary>
    /// Raised while the path combo is refilled, so its selection handler doesn't navigate.
    /// </summary>
    private bool suppressPathSelectionEvent;

    private ToolStripMenuItem customFileDateDontRememberMenuItem;
    private ToolStripMenuItem customFileDateRememberMenuItem;
    private bool customFileDateDontChangeEnabled;

    // Set while the pickers are filled in code, so their ValueChanged handlers leave the saved
    // date and time alone.
    private bool applyingCustomFileDateControls;

    // Nothing sets these; they keep the run as its comments describe it.
    private bool hideCountersAfterSuccess = false;
    private bool undoLogDisabled = false;

    private const string CustomFileDateUndoOperationKind = "CustomFileDate";

    // The run being gathered, and the latest run kept in memory.
    private string? memoryLogPendingKind;
    private DateTime memoryLogPendingStart;
    private int memoryLogEntryCount;
    private string memoryLogLatestKey = "";
    private string memoryLogLatestText = "";
    private List<string> memoryLogLatestFileRows = new List<string>();
    private List<string> memoryLogLatestSourceFiles = new List<string>();
    private List<string> memoryLogLatestDestinationRows = new List<string>();
    private int memorySuccessfulMutationCount;

    // The last run's counts, kept so a language change can rewrite the counter labels.
    private int customFileDateChangedCount;
    private int customFileDateSkippedCount;
    private int customFileDateErrorCount;

    private string SelectFolder()
    {
        using var dialog = new FolderBrowserDialog { Description = T("Избери папка") };
        return dialog.ShowDialog(this) == DialogResult.OK ? dialog.SelectedPath : "";
    }

    /// <summary>
    /// False while the pickers hold no real date, such as 31.02.
    /// </summary>
    private bool TryReadCustomFileDatePickers(out DateTime picked)
    {
        picked = DateTime.MinValue;
        if (customFileDateDayUpDown == null || customFileDateMonthUpDown == null || customFileDateYearUpDown == null ||
            customFileDateHourUpDown == null || customFileDateMinUpDown == null || customFileDateSecUpDown == null)
            return false;
        try
        {
            picked = new DateTime((int)customFileDateYearUpDown.Value, (int)customFileDateMonthUpDown.Value, (int)customFileDateDayUpDown.Value,
                (int)customFileDateHourUpDown.Value, (int)customFileDateMinUpDown.Value, (int)customFileDateSecUpDown.Value);
            return true;
        }
        catch
        {
            return false;
        }
    }

    private void SetCustomFileDateRememberMode(bool remember)
    {
        customFileDateRememberDateTimeEnabled = remember;
        customFileDateDontRememberMenuItem.Checked = !remember;
        customFileDateRememberMenuItem.Checked = remember;
        // Turning Remember on keeps what the pickers show now.
        if (remember && TryReadCustomFileDatePickers(out var picked))
            customFileDateSavedDateTime = picked;
        SaveSettings();
    }

    private void SaveCustomFileDateSettings() => SaveCustomFileDateSnapshotIfEnabled();

    private void SaveCustomFileDateSnapshotIfEnabled()
    {
        if (!customFileDateRememberDateTimeEnabled || applyingCustomFileDateControls)
            return;
        if (!TryReadCustomFileDatePickers(out var picked))
            return;
        customFileDateSavedDateTime = picked;
        if (settingsLoaded)
            SaveSettings();
    }

    /// <summary>
    /// Reads back only the saved date and time; the rest of the settings file stays as loaded.
    /// </summary>
    private void LoadCustomFileDateSettings()
    {
        const string key = "CustomFileDateSavedDateTime";
        try
        {
            if (File.Exists(settingsFile) && ReadSettingsFile().TryGetValue(key, out string? value))
                ApplySetting(key, value);
        }
        catch { }
    }

    /// <summary>
    /// With Remember on the pickers show the saved date and time; otherwise today at 00:00:00.
    /// </summary>
    private void ApplyCustomFileDateRememberModeToControls()
    {
        if (customFileDateDayUpDown == null || customFileDateMonthUpDown == null || customFileDateYearUpDown == null ||
            customFileDateHourUpDown == null || customFileDateMinUpDown == null || customFileDateSecUpDown == null)
            return;

        DateTime shown = customFileDateRememberDateTimeEnabled && customFileDateSavedDateTime != DateTime.MinValue
            ? customFileDateSavedDateTime
            : DateTime.Today;
        applyingCustomFileDateControls = true;
        try
        {
            customFileDateYearUpDown.Value = shown.Year;
            customFileDateMonthUpDown.Value = shown.Month;
            customFileDateDayUpDown.Value = shown.Day;
            customFileDateHourUpDown.Value = shown.Hour;
            customFileDateMinUpDown.Value = shown.Minute;
            customFileDateSecUpDown.Value = shown.Second;
        }
        catch { }
        finally
        {
            applyingCustomFileDateControls = false;
        }
    }

    // The textbox of Не променяй shows a grey hint (the example, or the confirmation after Enter)
    // until the user enters it.
    private void ShowDontChangeHint(TextBox box, string hint)
    {
        box.Text = hint;
        box.ForeColor = Color.Gray;
    }

    private void ClearDontChangeHint(object? sender)
    {
        if (sender is TextBox box && (box.Text == T("Пример: mp3") || box.Text == T("Добавено")))
        {
            box.Text = "";
            box.ForeColor = SystemColors.WindowText;
        }
    }

    private void DontChangeTextBox_MouseDown(object? sender, MouseEventArgs e) => ClearDontChangeHint(sender);

    private void DontChangeTextBox_Click(object? sender, EventArgs e) => ClearDontChangeHint(sender);

    private void DontChangeTextBox_Enter(object? sender, EventArgs e) => ClearDontChangeHint(sender);

    private void DontChangeTextBox_Leave(object? sender, EventArgs e)
    {
        if (sender is TextBox box && string.IsNullOrWhiteSpace(box.Text))
            ShowDontChangeHint(box, T("Пример: mp3"));
    }

    private void DontChangeTextBox_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter || !(sender is TextBox box))
            return;
        // Enter would otherwise ding in a single-line box.
        e.Handled = true;
        e.SuppressKeyPress = true;
        if (box.Text == T("Пример: mp3") || box.Text == T("Добавено"))
            return;
        AppendCustomExtensionsToFile(box.Text);
        ShowDontChangeHint(box, T("Добавено"));
    }

    private void DontChange_EnabledClick(object? sender, EventArgs e)
    {
        SetDontChangeRuleEnabled(true);
        CheckOnlyDontChangeItem(sender);
    }

    private void DontChange_DisabledClick(object? sender, EventArgs e)
    {
        SetDontChangeRuleEnabled(false);
        CheckOnlyDontChangeItem(sender);
    }

    /// <summary>
    /// Включено and Изключено are the only menu items of their drop-down, so checking the clicked
    /// one unchecks the other.
    /// </summary>
    private static void CheckOnlyDontChangeItem(object? sender)
    {
        if (!(sender is ToolStripMenuItem clicked) || clicked.Owner == null)
            return;
        foreach (ToolStripItem item in clicked.Owner.Items)
        {
            if (item is ToolStripMenuItem menuItem)
                menuItem.Checked = menuItem == clicked;
        }
    }

    private void SetDontChangeRuleEnabled(bool enabled)
    {
        customFileDateDontChangeEnabled = enabled;
        UpdateDontChangeRuleFile();
    }

    /// <summary>
    /// While the rule is on its file exists next to the exe, so it can be found and edited there.
    /// </summary>
    private void UpdateDontChangeRuleFile()
    {
        if (customFileDateDontChangeEnabled)
            EnsureCustomFileDateDataFileExists();
    }

    /// <summary>
    /// With Не променяй on, the run leaves the files of the rule's extensions alone.
    /// </summary>
    private bool IsByNameLogic => customFileDateDontChangeEnabled;

    private HashSet<string> LoadCustomFileDateExclusions()
    {
        var excluded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        try
        {
            foreach (string line in File.ReadAllLines(customFileDateDontChangeFilePath, Encoding.UTF8))
            {
                string? ext = NormalizeExclusionExtension(line);
                if (ext != null)
                    excluded.Add(ext);
            }
        }
        catch { }
        return excluded;
    }

    /// <summary>
    /// False for a file whose extension the rule file lists.
    /// </summary>
    private bool IsByNamePatternMatch(string fileName)
    {
        return !ExtensionMatchesExclusions(fileName, LoadCustomFileDateExclusions());
    }

    private string LoadCustomFileDateByPattern()
    {
        return string.Join(", ", LoadCustomFileDateExclusions().OrderBy(ext => ext, StringComparer.Ordinal));
    }

    /// <summary>
    /// Takes the parts checked under Избери from the picked stamp and keeps the rest of the item's
    /// own value. A mix that is no date, such as the own day 31 in a picked February, throws.
    /// </summary>
    private DateTime ComposeCustomFileDate(DateTime own, DateTime picked)
    {
        return new DateTime(
            customFileDatePartYear ? picked.Year : own.Year,
            customFileDatePartMonth ? picked.Month : own.Month,
            customFileDatePartDay ? picked.Day : own.Day,
            customFileDatePartHour ? picked.Hour : own.Hour,
            customFileDatePartMin ? picked.Minute : own.Minute,
            customFileDatePartSec ? picked.Second : own.Second);
    }

    /// <summary>
    /// Writes the times checked under Промени (Created, Modified, Accessed) of a file or folder.
    /// </summary>
    private void SetCustomFileDateTimes(string path, bool isFolder, DateTime stamp)
    {
        DateTime created = isFolder ? Directory.GetCreationTime(path) : File.GetCreationTime(path);
        DateTime modified = isFolder ? Directory.GetLastWriteTime(path) : File.GetLastWriteTime(path);
        DateTime accessed = isFolder ? Directory.GetLastAccessTime(path) : File.GetLastAccessTime(path);

        // Rewriting a JPEG for its EXIF date touches its file times, so it goes first, and the
        // times that are not chosen are then written back as they were.
        string ext = Path.GetExtension(path).ToLowerInvariant();
        bool rewritten = !isFolder && customFileDateSetExif && (ext == ".jpg" || ext == ".jpeg") &&
                         TrySetExifDateTimeOriginal(path, ComposeCustomFileDate(modified, stamp));

        void Write(bool chosen, DateTime own, Action<string, DateTime> set)
        {
            if (chosen || rewritten)
                set(path, chosen ? ComposeCustomFileDate(own, stamp) : own);
        }

        Write(customFileDateSetCreated, created, isFolder ? Directory.SetCreationTime : File.SetCreationTime);
        Write(customFileDateSetModified, modified, isFolder ? Directory.SetLastWriteTime : File.SetLastWriteTime);
        Write(customFileDateSetAccessed, accessed, isFolder ? Directory.SetLastAccessTime : File.SetLastAccessTime);
    }

    private static string RelativeToCustomFileDateFolder(string folder, string path)
    {
        return path.StartsWith(folder, StringComparison.OrdinalIgnoreCase)
            ? path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
            : path;
    }

    /// <summary>
    /// One row per file: its path below the folder, then its creation, last-write and last-access
    /// times.
    /// </summary>
    private List<string> CaptureSourceFileListingForUndo(string[] files, string folder)
    {
        var rows = new List<string>();
        foreach (string file in files)
        {
            try
            {
                rows.Add(string.Join("\t",
                    RelativeToCustomFileDateFolder(folder, file),
                    File.GetCreationTime(file).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    File.GetLastWriteTime(file).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    File.GetLastAccessTime(file).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }
            catch { }
        }
        return rows;
    }

    /// <summary>
    /// The file rows of the list, without the up row and folders.
    /// </summary>
    private int GetListFileCountForUndo()
    {
        var context = customFileDateTabContext;
        if (context == null)
            return 0;
        return context.list.Items.Cast<ListViewItem>().Count(item => item.Tag is string path && File.Exists(path));
    }

    /// <summary>
    /// Counts the folder's files whose chosen times all carry the stamp, to the second.
    /// </summary>
    private int CountTargetMatches(string folder, DateTime stamp)
    {
        int matches = 0;
        foreach (string file in Directory.GetFiles(folder))
        {
            try
            {
                if ((!customFileDateSetCreated || DateTimesEqualSeconds(File.GetCreationTime(file), stamp)) &&
                    (!customFileDateSetModified || DateTimesEqualSeconds(File.GetLastWriteTime(file), stamp)) &&
                    (!customFileDateSetAccessed || DateTimesEqualSeconds(File.GetLastAccessTime(file), stamp)))
                {
                    matches++;
                }
            }
            catch { }
        }
        return matches;
    }

    private void MemoryLogBegin(string kind)
    {
        memoryLogPendingKind = kind;
        memoryLogPendingStart = DateTime.Now;
    }

    private void MemoryLogDiscardPending()
    {
        memoryLogPendingKind = null;
    }

    /// <summary>
    /// Keeps the run as the latest entry and, with Запази лог checked, writes it to a new text
    /// file next to the exe. Returns the bytes written, 0 when no file was written.
    /// </summary>
    private int MemoryLogCommitSuccess(string kind, string title, string introLine, List<string> lines,
        int processed, int total, int skipped, int errors, int verified, List<string> fileRows,
        int verifyAttempted = 0, bool verifyBlockedByErrors = false)
    {
        var text = new StringBuilder();
        text.AppendLine(title + " " + memoryLogPendingStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        text.AppendLine(introLine);
        foreach (string line in lines)
            text.AppendLine(line);
        string verifiedText = verifyBlockedByErrors ? "-" : $"{verified}/{verifyAttempted}";
        text.AppendLine($"Processed: {processed}/{total}, Skipped: {skipped}, Errors: {errors}, Verified: {verifiedText}");

        int written = 0;
        if (customFileDateSaveLogEnabled)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
            File.WriteAllBytes(BuildCustomFileDateLogFilePath(DateTime.Now), bytes);
            written = bytes.Length;
        }

        memoryLogEntryCount++;
        memoryLogLatestKey = kind + "#" + memoryLogEntryCount.ToString(CultureInfo.InvariantCulture);
        memoryLogLatestText = text.ToString();
        memoryLogLatestFileRows = fileRows;
        memoryLogLatestSourceFiles = new List<string>();
        memoryLogLatestDestinationRows = new List<string>();
        memoryLogPendingKind = null;
        return written;
    }

    private string MemoryLogLatestEntryKey() => memoryLogLatestKey;

    private void MemoryLogUpdateFileListSource(string entryKey, string[] files, string folder)
    {
        if (entryKey != memoryLogLatestKey)
            return;
        memoryLogLatestSourceFiles = files.Select(file => RelativeToCustomFileDateFolder(folder, file)).ToList();
    }

    /// <summary>
    /// Records the folder's file rows as they are now; returns the folder, or "" for an entry that
    /// is no longer the latest.
    /// </summary>
    private string MemoryLogUpdateFileListDestination(string entryKey, string folder)
    {
        if (entryKey != memoryLogLatestKey)
            return "";
        memoryLogLatestDestinationRows = CaptureSourceFileListingForUndo(Directory.GetFiles(folder), folder);
        return folder;
    }

    private void MemoryRecordSuccessfulMutation()
    {
        memorySuccessfulMutationCount++;
    }

    /// <summary>
    /// Hides the last run's counters until the next ones are set.
    /// </summary>
    private void HideCustomFileDateCounters()
    {
        var context = customFileDateTabContext;
        if (context == null)
            return;
        context.changedLbl.Visible = false;
        context.skippedLbl.Visible = false;
        context.errorsLbl.Visible = false;
    }

    /// <summary>
    /// processed counts every item the run went through, skipped and failed ones included; the
    /// changed ones are what is left of it.
    /// </summary>
    private void SetFileOpsCompletionCounters(int processed, int plannedTotal, int skipped, int errors)
    {
        customFileDateChangedCount = Math.Max(0, processed - skipped - errors);
        customFileDateSkippedCount = skipped;
        customFileDateErrorCount = errors;

        var context = customFileDateTabContext;
        if (context == null)
            return;
        UpdateOperationCounterLabelsText(context.changedLbl, context.skippedLbl, context.errorsLbl);
        context.changedLbl.Visible = true;
        context.skippedLbl.Visible = true;
        context.errorsLbl.Visible = true;
    }

    private void UpdateOperationCounterLabelsText(Label changedLbl, Label skippedLbl, Label errorsLbl)
    {
        changedLbl.Text = TF("Променени: {0}", customFileDateChangedCount);
        skippedLbl.Text = TF("Пропуснати: {0}", customFileDateSkippedCount);
        errorsLbl.Text = TF("Грешки: {0}", customFileDateErrorCount);
    }

    /// <summary>
    /// Refreshes the list and selects again the rows that were selected, or the given path when
    /// none was.
    /// </summary>
    private void RefreshListKeepingSelection(string? path)
    {
        var context = customFileDateTabContext;
        if (context == null)
            return;
        var keep = new HashSet<string>(context.list.SelectedItems.Cast<ListViewItem>()
            .Select(item => item.Tag as string).OfType<string>(), StringComparer.OrdinalIgnoreCase);
        if (keep.Count == 0 && !string.IsNullOrEmpty(path))
            keep.Add(path!);

        context.RefreshList();
        foreach (ListViewItem item in context.list.Items)
            item.Selected = item.Tag is string tag && keep.Contains(tag);
    }

    /// <summary>
    /// A run logs through the MemoryLog members, so logChange asks for nothing more here.
    /// </summary>
    private void RefreshFileListAfterMutation(bool selectFirstAfterMutation, bool logChange)
    {
        RefreshListKeepingSelection(null);
        var context = customFileDateTabContext;
        if (selectFirstAfterMutation && context != null && context.list.Items.Count > 1)
        {
            context.list.SelectedItems.Clear();
            context.list.Items[1].Selected = true;
        }
    }
    #endregion
}
