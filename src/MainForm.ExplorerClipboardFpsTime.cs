/*
 * Builds four tabs of the main form and the state behind them: a small file explorer, a clipboard
 * text logger, a frame-rate duration converter, and a time calculator with a minutes-to-hours
 * converter. Each Create…Tab method makes its controls, wires their events to local closures or
 * MainForm fields, and registers fixed texts with RegisterLocalizedText. It also adds a refresher
 * to localizationRefreshers, so a language change redraws texts that depend on current state. The
 * explorer gives its controls and navigation state to one ExplorerTab object, and every handler
 * calls into it. Clipboard logging keeps its state in fields so that a polling timer, Start and
 * Stop all share it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace MyMultiTool;
public partial class MainForm : Form
{
    /// <summary>
    /// Lays out a top bar of navigation buttons and a path box, a folder tree on the left, and a
    /// detail list with a status bar on the right. It wires keyboard, mouse and context-menu
    /// handlers to the ExplorerTab built here, then fills the tree and opens the desktop folder, or
    /// C:\ when that cannot be found.
    /// </summary>
    private TabPage CreateMiniExplorerTab()
    {
        // UseVisualStyleBackColor is turned off so the given BackColor is drawn instead of the
        // visual-style background; the hover and pressed colours apply only because the style is
        // Flat.
        void StyleButton(Button button, Color back, Color fore, Color border, Color hover, Color down)
        {
            button.UseVisualStyleBackColor = false;
            button.BackColor = back;
            button.ForeColor = fore;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = border;
            button.FlatAppearance.MouseOverBackColor = hover;
            button.FlatAppearance.MouseDownBackColor = down;
        }

        var miniExplorerPage = new TabPage(T("Mini Explorer")) { BackColor = SystemColors.Control, Name = "MiniExplorer" };

        // One 16x16 image list is shared by the tree and the list so both can use the same icon
        // indices; the lookup tables beside it are keyed case-insensitively.
        ImageList icons = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        var iconIndexByKey = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        var typeNameByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Vertical, SplitterWidth = 6, BackColor = SystemColors.Control };
        const int desiredLeftPanelWidth = 175;
        const int minLeftPanelWidth = 170;
        const int minRightPanelWidth = 360;
        // Places the splitter at the desired 175 pixels once the control has a real width, clamped
        // so the right panel keeps its minimum. For example, a width of 600 with the default
        // Panel2MinSize of 25 gives maxDist 600 - 25 - 6 = 569, so the distance is 175. A width of
        // 150 gives maxDist 119, so the distance is 119.
        split.HandleCreated += (_, __) =>
        {
            int maxDist = Math.Max(split.Panel1MinSize, split.Width - split.Panel2MinSize - split.SplitterWidth);
            split.SplitterDistance = Math.Max(split.Panel1MinSize, Math.Min(desiredLeftPanelWidth, maxDist));
        };
        // Keeps the user's splitter position and only pulls it back into the range the current
        // width allows. Assigning only on change avoids re-triggering layout when nothing moved.
        split.SizeChanged += (_, __) =>
        {
            int maxDist = Math.Max(split.Panel1MinSize, split.Width - split.Panel2MinSize - split.SplitterWidth);
            int current = Math.Max(split.Panel1MinSize, Math.Min(split.SplitterDistance, maxDist));
            if (split.SplitterDistance != current)
                split.SplitterDistance = current;
        };

        Panel topBar = new Panel { Dock = DockStyle.Top, Height = 34, BackColor = SystemColors.Control, Padding = new Padding(6, 5, 6, 5) };

        Color accentBlue = Color.FromArgb(0, 120, 215);
        Color accentWhite = Color.White;
        Color btnBorder = Color.FromArgb(200, 200, 200);
        Color btnHover = Color.FromArgb(240, 240, 240);
        Color btnDown = Color.FromArgb(230, 230, 230);

        // The navigation buttons start disabled because no folder has been opened yet.
        Button backBtn = new Button { Text = "◀", Width = 34, Dock = DockStyle.Left, Enabled = false };
        StyleButton(backBtn, accentWhite, accentBlue, btnBorder, btnHover, btnDown);

        Button forwardBtn = new Button { Text = "▶", Width = 34, Dock = DockStyle.Left, Enabled = false };
        StyleButton(forwardBtn, accentWhite, accentBlue, btnBorder, btnHover, btnDown);

        Button upBtn = new Button { Text = "▲", Width = 34, Dock = DockStyle.Left, Enabled = false };
        StyleButton(upBtn, accentWhite, accentBlue, btnBorder, btnHover, btnDown);

        Panel spacerLeft = new Panel { Dock = DockStyle.Left, Width = 4, BackColor = topBar.BackColor };

        TextBox pathBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };

        // The Go button is styled the other way round, blue with white text, to stand out from the
        // navigation buttons.
        Button goBtn = new Button { Text = T("Go"), Width = 44, Dock = DockStyle.Right };
        StyleButton(goBtn, accentBlue, accentWhite, Color.FromArgb(0, 84, 153), Color.FromArgb(0, 104, 186), Color.FromArgb(0, 84, 153));

        // Lead with navigation controls on the left: Back, Forward, Up.
        topBar.Controls.Add(goBtn);
        topBar.Controls.Add(pathBox);
        topBar.Controls.Add(spacerLeft);
        topBar.Controls.Add(upBtn);
        topBar.Controls.Add(forwardBtn);
        // WinForms docks children starting from the one added last, so backBtn, added last, takes
        // the leftmost slot. Forward, Up and the spacer follow it to the right.
        topBar.Controls.Add(backBtn);

        // HideSelection is off so the selected folder stays highlighted while the focus is in the
        // list.
        TreeView tree = new TreeView
        {
            Dock = DockStyle.Fill,
            BorderStyle = BorderStyle.FixedSingle,
            HideSelection = false,
            BackColor = SystemColors.Window,
            ForeColor = SystemColors.WindowText,
            ImageList = icons,
            ShowLines = false
        };

        DoubleBufferedListView list = new DoubleBufferedListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            FullRowSelect = true,
            MultiSelect = true,
            HideSelection = false,
            BorderStyle = BorderStyle.FixedSingle,
            BackColor = SystemColors.Window,
            ForeColor = SystemColors.WindowText,
            SmallImageList = icons
        };
        // The column headers are kept so RegisterLocalizedColumn can re-title them when the
        // language changes; each header text doubles as its localization key.
        ColumnHeader colName = list.Columns.Add(T("Име"), 260);
        ColumnHeader colDate = list.Columns.Add(T("Date modified"), 140);
        ColumnHeader colType = list.Columns.Add(T("Тип"), 140);
        ColumnHeader colSize = list.Columns.Add(T("Размер"), 90);
        // The sorting controller returned here is handed to ExplorerTab along with the list it was
        // attached to.
        var miniSortController = AttachMiniExplorerTriStateSorting(list);

        split.Panel1.Controls.Add(tree);
        Panel rightPanel = new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.Window };

        Panel statusBar = new Panel { Dock = DockStyle.Bottom, Height = 22, BackColor = Color.White, Padding = new Padding(6, 3, 6, 3) };
        // The selection label is docked right and added before the Fill label, so the item count
        // takes whatever width is left.
        Label selectionStatusLabel = new Label
        {
            Dock = DockStyle.Right,
            Width = 250,
            Text = "",
            AutoEllipsis = true,
            TextAlign = ContentAlignment.MiddleRight,
            BackColor = Color.White,
            ForeColor = Color.Black
        };
        Label itemsStatusLabel = new Label
        {
            Dock = DockStyle.Fill,
            Text = T("0 items"),
            AutoEllipsis = true,
            TextAlign = ContentAlignment.MiddleLeft,
            BackColor = Color.White,
            ForeColor = Color.Black
        };
        statusBar.Controls.Add(selectionStatusLabel);
        statusBar.Controls.Add(itemsStatusLabel);

        rightPanel.Controls.Add(list);
        rightPanel.Controls.Add(statusBar);
        split.Panel2.Controls.Add(rightPanel);
        miniExplorerPage.Controls.Add(split);
        miniExplorerPage.Controls.Add(topBar);

        // These locals only seed ExplorerTab. The int, bool and string values are copied into it,
        // so after construction the handlers must read explorer.currentPath and the like, not
        // these locals. The list and dictionaries are shared by reference.
        var history = new System.Collections.Generic.List<string>();
        int historyIndex = -1;
        bool suppressTreeSelect = false;
        string currentPath = "";
        var selectedItemByDirectory = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var topItemByDirectory = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var displayNameByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // One ExplorerTab holds the tab's controls and state, so the handlers below and its own
        // navigation read the same currentPath and history.
        var explorer = new ExplorerTab
        {
            owner = this,
            page = miniExplorerPage,
            icons = icons,
            iconIndexByKey = iconIndexByKey,
            typeNameByKey = typeNameByKey,
            displayNameByKey = displayNameByKey,
            split = split,
            desiredLeftPanelWidth = desiredLeftPanelWidth,
            minLeftPanelWidth = minLeftPanelWidth,
            minRightPanelWidth = minRightPanelWidth,
            tree = tree,
            list = list,
            pathBox = pathBox,
            backBtn = backBtn,
            forwardBtn = forwardBtn,
            upBtn = upBtn,
            selectionStatusLabel = selectionStatusLabel,
            itemsStatusLabel = itemsStatusLabel,
            miniSortController = miniSortController,
            history = history,
            historyIndex = historyIndex,
            suppressTreeSelect = suppressTreeSelect,
            currentPath = currentPath,
            selectedItemByDirectory = selectedItemByDirectory,
            topItemByDirectory = topItemByDirectory
        };
        // The widths above are applied by ExplorerTab once each resize has settled; without it a
        // split laid out before its final width keeps the squeezed proportion (seen under Mono).
        split.SizeChanged += explorer.Split_ResizeDeferred;

        // Expanding and selecting tree nodes are handled entirely by ExplorerTab.
        tree.BeforeExpand += explorer.Tree_BeforeExpand;
        tree.AfterSelect += explorer.Tree_AfterSelect;
        tree.KeyDown += (sender, args) =>
        {
            // F5 first reloads the current folder if it still exists. Otherwise it refreshes the
            // listing when items are selected, and as a last resort it opens the folder stored in
            // the selected node's Tag. The false argument differs from the true passed by Enter
            // and Go.
            if (args.KeyCode == Keys.F5)
            {
                if (!string.IsNullOrWhiteSpace(explorer.currentPath) && Directory.Exists(explorer.currentPath))
                    explorer.NavigateTo(explorer.currentPath, false);
                else if (list.SelectedItems.Count > 0)
                    explorer.RefreshCurrentListing();
                else if (tree.SelectedNode != null)
                    explorer.NavigateTo(tree.SelectedNode.Tag?.ToString() ?? "", false);
                // Marking the key handled keeps the tree from also acting on F5 or Enter itself.
                args.Handled = true;
            }
            else if (args.KeyCode == Keys.Enter && tree.SelectedNode != null)
            {
                // A node's Tag holds its path; a node without one yields an empty string rather
                // than null.
                string target = tree.SelectedNode.Tag?.ToString() ?? "";
                explorer.NavigateTo(target, true);
                args.Handled = true;
            }
        };

        // The shell's known-folder lookup is tried first, and the .NET special-folder path is the
        // fallback when it returns null. The result goes to ExplorerTab for the context menu.
        string? desktopFsPathForMenu = TryGetKnownFolderPath(FOLDERID_Desktop) ?? TryGetSpecialFolderPath(Environment.SpecialFolder.DesktopDirectory);

        // The menu reads, top to bottom: Open Folder, a separator, a Copy to Clipboard submenu
        // with Name and Path + Name, a separator, and Select All.
        ContextMenuStrip fileMenu = new ContextMenuStrip();
        ToolStripMenuItem selectAllMenuItem = new ToolStripMenuItem(T("Select All"));
        ToolStripMenuItem openFolderMenuItem = new ToolStripMenuItem(T("Open Folder"));
        ToolStripSeparator openFolderSeparator = new ToolStripSeparator();
        ToolStripMenuItem copyToClipboard = new ToolStripMenuItem(T("Copy to Clipboard"));
        ToolStripMenuItem copyName = new ToolStripMenuItem(T("Name"));
        ToolStripMenuItem copyPathName = new ToolStripMenuItem(T("Path + Name"));
        copyToClipboard.DropDownItems.AddRange(new ToolStripItem[] { copyName, copyPathName });
        fileMenu.Items.Add(openFolderMenuItem);
        fileMenu.Items.Add(openFolderSeparator);
        fileMenu.Items.Add(copyToClipboard);
        fileMenu.Items.Add(new ToolStripSeparator());
        fileMenu.Items.Add(selectAllMenuItem);
        list.ContextMenuStrip = fileMenu;
        explorer.openFolderMenuItem = openFolderMenuItem;
        explorer.openFolderSeparator = openFolderSeparator;
        explorer.copyToClipboard = copyToClipboard;
        explorer.copyName = copyName;
        explorer.copyPathName = copyPathName;
        explorer.selectAllMenuItem = selectAllMenuItem;
        explorer.desktopFsPathForMenu = desktopFsPathForMenu;

        openFolderMenuItem.Click += (_, __) => explorer.OpenParentFolderForSelection();
        copyName.Click += explorer.CopyName_Click;
        copyPathName.Click += explorer.CopyPathName_Click;
        // BeginUpdate and EndUpdate suspend redrawing while every item is selected, and the status
        // line is updated once at the end.
        selectAllMenuItem.Click += (_, __) =>
        {
            list.BeginUpdate();
            foreach (ListViewItem item in list.Items)
                item.Selected = true;
            list.EndUpdate();
            explorer.UpdateSelectionStatus();
        };
        // The enabled states are worked out afresh each time the menu opens, so they always match
        // the selection at that moment.
        fileMenu.Opening += (sender, args) =>
        {
            bool hasSelection = list.SelectedItems.Count > 0;
            copyToClipboard.Enabled = hasSelection;
            selectAllMenuItem.Enabled = list.Items.Count > 0;
            explorer.UpdateOpenFolderMenu(hasSelection);
        };

        list.MouseDown += (sender, args) =>
        {
            // A right-click on an unselected item makes it the only selection, so the menu acts on
            // what was clicked. A right-click on an already selected item keeps a multi-selection
            // intact, and a click on empty space changes nothing.
            if (args.Button == MouseButtons.Right)
            {
                ListViewItem? hit = list.GetItemAt(args.X, args.Y);
                if (hit != null && !hit.Selected)
                {
                    list.BeginUpdate();
                    foreach (ListViewItem item in list.SelectedItems)
                        item.Selected = false;
                    hit.Selected = true;
                    list.EndUpdate();
                }
            }
            else if (args.Button == MouseButtons.XButton1)
            {
                explorer.GoBack();
            }
            else if (args.Button == MouseButtons.XButton2)
            {
                explorer.GoForward();
            }
        };

        list.SelectedIndexChanged += (_, __) =>
        {
            // Open Folder follows the selection here as well as when the menu opens.
            openFolderMenuItem.Enabled = list.SelectedItems.Count > 0;
            explorer.UpdateSelectionStatus();
        };

        list.KeyDown += (sender, args) =>
        {
            // Alt+Left and Alt+Right return at once, so they never fall through to the other key
            // checks.
            if (args.Alt && args.KeyCode == Keys.Right)
            {
                explorer.GoForward();
                args.Handled = true;
                return;
            }
            if (args.Alt && args.KeyCode == Keys.Left)
            {
                explorer.GoBack();
                args.Handled = true;
                return;
            }
            // Ctrl+A does not call UpdateSelectionStatus itself; each item's selection change
            // raises SelectedIndexChanged, which updates the status.
            if (args.Control && args.KeyCode == Keys.A)
            {
                list.BeginUpdate();
                foreach (ListViewItem item in list.Items)
                    item.Selected = true;
                list.EndUpdate();
                args.Handled = true;
            }
            else if (args.KeyCode == Keys.F5)
            {
                // Unlike the tree's F5, a selection in the list takes priority, so F5 refreshes
                // the listing before it tries to reload the current folder.
                if (list.SelectedIndices.Count > 0)
                    explorer.RefreshCurrentListing();
                else if (!string.IsNullOrWhiteSpace(explorer.currentPath) && Directory.Exists(explorer.currentPath))
                    explorer.NavigateTo(explorer.currentPath, false);
                else if (tree.SelectedNode != null)
                    explorer.NavigateTo(tree.SelectedNode.Tag?.ToString() ?? "", false);
                args.Handled = true;
            }
            else if (args.KeyCode == Keys.Enter && list.SelectedIndices.Count > 0)
            {
                explorer.OpenSelectedFolderOrFile();
                args.Handled = true;
            }
        };

        // The status bar takes the mouse side buttons too, so back and forward also work below the
        // list.
        statusBar.MouseDown += (_, args) =>
        {
            if (args.Button == MouseButtons.XButton1)
            {
                explorer.GoBack();
            }
            else if (args.Button == MouseButtons.XButton2)
            {
                explorer.GoForward();
            }
        };

        // Double-click and Enter share the same open action for the selection.
        list.DoubleClick += (sender, args) => explorer.OpenSelectedFolderOrFile();
        pathBox.KeyDown += (sender, args) =>
        {
            if (args.KeyCode == Keys.Enter)
            {
                // Enter in the path box and the Go button both navigate to whatever text was
                // typed, passing true as the other user-started navigations do.
                explorer.NavigateTo(pathBox.Text, true);
                args.Handled = true;
            }
        };
        goBtn.Click += (_, __) => explorer.NavigateTo(pathBox.Text, true);
        backBtn.Click += (_, __) => explorer.GoBack();
        forwardBtn.Click += (_, __) => explorer.GoForward();
        upBtn.Click += (_, __) => explorer.GoUp();
        // This puts focus on the list when the tab is entered so its keyboard shortcuts work
        // straight away; a click into the path box keeps the focus there, so a path can be typed.
        miniExplorerPage.Enter += (_, __) => { if (ActiveControl != pathBox) ActiveControl = list; };

        // When the page is disposed, this detaches the explorer's wheel handler from the list and
        // then removes itself from the page's Disposed event.
        void OnMiniExplorerPageDisposed(object? sender, EventArgs args)
        {
            list.MouseWheel -= explorer.OnGlobalMouseWheel;
            miniExplorerPage.Disposed -= OnMiniExplorerPageDisposed;
        }
        miniExplorerPage.Disposed += OnMiniExplorerPageDisposed;

        // The keys given here are the untranslated texts used when the controls were created.
        // ExplorerTab's refresher handles the texts that depend on its state.
        RegisterLocalizedText(miniExplorerPage, "Mini Explorer");
        RegisterLocalizedText(goBtn, "Go");
        RegisterLocalizedColumn(colName, "Име");
        RegisterLocalizedColumn(colDate, "Date modified");
        RegisterLocalizedColumn(colType, "Тип");
        RegisterLocalizedColumn(colSize, "Размер");
        RegisterLocalizedText(selectAllMenuItem, "Select All");
        RegisterLocalizedText(openFolderMenuItem, "Open Folder");
        RegisterLocalizedText(copyToClipboard, "Copy to Clipboard");
        RegisterLocalizedText(copyName, "Name");
        RegisterLocalizedText(copyPathName, "Path + Name");
        localizationRefreshers.Add(explorer.RefreshMiniExplorerLocalization);
        // The tree is built before the first navigation, so selecting the start folder can find
        // its nodes.
        explorer.BuildTree();
        string? desktop = TryGetSpecialFolderPath(Environment.SpecialFolder.DesktopDirectory);
        explorer.NavigateTo(desktop ?? "C:\\", true);

        return miniExplorerPage;
    }

    /// <summary>
    /// These fields are set when the clipboard tab is built, so that tab must be created before the
    /// logging methods or UpdateClipboardUiTexts run.
    /// </summary>
    private Label clipboardStatusLabel = null!;
    private Label clipboardFileLabel = null!;
    private Button clipboardStartButton = null!;
    private Button clipboardStopButton = null!;
    // Null while logging is off. The clipboard is polled because Mono offers no clipboard change
    // notification.
    private Timer? clipboardTimer;
    // The text last read, so a text that stays on the clipboard is looked at once, and whatever
    // was there before Старт doesn't count as new.
    private string clipboardLastText = "";

    /// <summary>
    /// Builds the clipboard page and stores its status label, file label and both buttons in
    /// fields, because StartClipboardLogging, StopClipboardLogging and the per-tick logging update
    /// them.
    /// </summary>
    private TabPage CreateClipboardTab()
    {
        TabPage clipboardPage = new TabPage(T("Clipboard")) { BackColor = Color.FromArgb(45, 45, 45), Name = "Clipboard" };
        Label lblClipboardInfo = new Label { Text = T("Clipboard лог (текст):"), Location = new Point(20, 20), AutoSize = true };
        Label lblClipboardStatus = new Label
        {
            Text = T("Статус: Изключено"),
            Location = new Point(20, 55),
            AutoSize = true,
            Font = resultFont,
            ForeColor = Color.LawnGreen
        };
        Button btnClipboardStart = new Button { Text = T("Старт"), Location = new Point(20, 120), Size = new Size(160, StandardButtonHeight), BackColor = Color.FromArgb(52, 152, 219), FlatStyle = FlatStyle.Flat };
        // Stop starts disabled because logging is off until Старт is pressed.
        Button btnClipboardStop = new Button { Text = T("Стоп"), Location = new Point(195, 120), Size = new Size(160, StandardButtonHeight), BackColor = Color.FromArgb(231, 76, 60), FlatStyle = FlatStyle.Flat, Enabled = false };
        Label lblClipboardFile = new Label { Text = T("Файл: --"), Location = new Point(20, 190), AutoSize = true };

        clipboardStatusLabel = lblClipboardStatus;
        clipboardFileLabel = lblClipboardFile;
        clipboardStartButton = btnClipboardStart;
        clipboardStopButton = btnClipboardStop;

        btnClipboardStart.Click += (_, __) => StartClipboardLogging();
        btnClipboardStop.Click += (_, __) => StopClipboardLogging();

        RegisterLocalizedText(clipboardPage, "Clipboard");
        RegisterLocalizedText(lblClipboardInfo, "Clipboard лог (текст):");
        RegisterLocalizedText(btnClipboardStart, "Старт");
        RegisterLocalizedText(btnClipboardStop, "Стоп");
        // The status and file labels depend on whether logging runs, so a refresher rebuilds them
        // rather than registering fixed keys.
        localizationRefreshers.Add(UpdateClipboardUiTexts);

        clipboardPage.Controls.AddRange(new Control[] { lblClipboardInfo, lblClipboardStatus, lblClipboardFile, btnClipboardStart, btnClipboardStop });
        return clipboardPage;
    }

    /// <summary>
    /// A second call while logging runs does nothing. The day's log is chosen and the clipboard is
    /// snapshotted before the timer starts, so text already present is not logged. The Windows
    /// Forms timer ticks on the UI thread, where the clipboard can be read. Its 500 ms interval
    /// means a text replaced within half a second can be missed.
    /// </summary>
    private void StartClipboardLogging()
    {
        if (clipboardTimer != null)
            return;

        OpenClipboardLogFor(DateTime.Now);
        clipboardLastText = ReadClipboardText();
        clipboardTimer = new Timer { Interval = 500 };
        clipboardTimer.Tick += (_, __) => LogClipboardText();
        clipboardTimer.Start();
        UpdateClipboardUiTexts();
    }

    /// <summary>
    /// The timer is disposed and cleared so Start can create a new one. The log date and the set of
    /// seen texts stay as they are, so a restart on the same day writes to the same file and does
    /// not repeat texts.
    /// </summary>
    private void StopClipboardLogging()
    {
        if (clipboardTimer == null)
            return;

        clipboardTimer.Stop();
        clipboardTimer.Dispose();
        clipboardTimer = null;
        UpdateClipboardUiTexts();
    }

    private void UpdateClipboardUiTexts()
    {
        bool running = clipboardTimer != null;
        clipboardStatusLabel.Text = running ? T("Статус: Включено") : T("Статус: Изключено");
        // Only the file name is shown, not the full path next to the executable.
        clipboardFileLabel.Text = running ? TF("Файл: {0}", Path.GetFileName(clipboardLogFilePath)) : T("Файл: --");
        clipboardStartButton.Enabled = !running;
        clipboardStopButton.Enabled = running;
    }

    /// <summary>
    /// Each day gets its own file, and a text seen on an earlier day is new again in it. True when
    /// a new day's file was taken.
    /// </summary>
    private bool OpenClipboardLogFor(DateTime now)
    {
        // A call on the same calendar day keeps the current file and the seen set. The first tick
        // after midnight switches to a new file and empties both the seen set and the entries.
        if (clipboardLogDate == now.Date)
            return false;

        clipboardLogDate = now.Date;
        // The date is formatted with the invariant culture as yyyy-MM-dd, so the file name does
        // not change with the user's locale.
        clipboardLogFilePath = Path.Combine(AppContext.BaseDirectory, "Clipboard_" + clipboardLogDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".txt");
        clipboardSeenTexts.Clear();
        clipboardEntries.Clear();
        return true;
    }

    private static string ReadClipboardText()
    {
        // Another program may hold the clipboard for a moment; the next tick reads it again.
        try
        {
            // Any clipboard failure is reported as an empty string, which the caller treats as
            // nothing to log.
            return Clipboard.ContainsText() ? Clipboard.GetText() : "";
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Reads the clipboard on each tick and skips empty text or text unchanged since the last tick.
    /// It then rolls over to a new day's file if needed and logs a text only the first time it is
    /// seen that day. For example, copying A, B and then A again logs A and B once each: the second
    /// A differs from the last text, B, but the seen set already holds it.
    /// </summary>
    private void LogClipboardText()
    {
        string text = ReadClipboardText();
        if (text.Length == 0 || text == clipboardLastText)
            return;

        clipboardLastText = text;
        var now = DateTime.Now;
        if (OpenClipboardLogFor(now))
            UpdateClipboardUiTexts();
        // Add reports false for a text already seen today, and that text is neither stored nor
        // written again.
        if (!clipboardSeenTexts.Add(text))
            return;

        var entry = new ClipboardLogEntry(now, text);
        clipboardEntries.Add(entry);
        clipboardLastTimestamp = entry.Timestamp;
        try
        {
            // Each entry is written as "[HH:mm:ss] text" followed by a newline; text with line
            // breaks is written as it is. A failed write is ignored, but the entry stays in memory
            // and in the seen set.
            File.AppendAllText(clipboardLogFilePath, "[" + entry.Timestamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + "] " + entry.Text + Environment.NewLine);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Converts a clip's duration between frame rates: the same frames played at a different rate
    /// take a different time.
    /// </summary>
    private TabPage CreateFpsTab()
    {
        TabPage fpsPage = new TabPage(T("FPS")) { BackColor = Color.FromArgb(45, 45, 45), Name = "FPS" };
        Label lblDuration = new Label { Text = T("Времетраене:"), Location = new Point(20, 20) };
        // The mask takes two digits each for hours, minutes and seconds.
        MaskedTextBox txt = new MaskedTextBox
        {
            Mask = "00:00:00",
            Location = new Point(20, 45),
            Size = new Size(130, 30),
            Font = inputFont,
            BackColor = Color.FromArgb(60, 60, 60),
            ForeColor = Color.White,
            BorderStyle = BorderStyle.FixedSingle
        };

        Label lblFrom = new Label { Text = T("От FPS:"), Location = new Point(20, 88) };
        Label lblTo = new Label { Text = T("Към FPS:"), Location = new Point(140, 88) };
        // The values are written with '.' as the decimal point, which is why they are parsed with
        // the invariant culture below. The defaults are 23.976 as the source rate and 25 as the
        // target.
        string[] opts = { "23.976", "24", "25", "29.97", "30", "48", "60" };
        ComboBox c1 = new ComboBox { Location = new Point(20, 110), Width = 95, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 10F) };
        ComboBox c2 = new ComboBox { Location = new Point(140, 110), Width = 95, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 10F) };
        c1.Items.AddRange(opts);
        c1.SelectedIndex = 0;
        c2.Items.AddRange(opts);
        c2.SelectedIndex = 2;

        Button btnC = new Button { Text = T("КОНВЕРТИРАЙ"), Location = new Point(20, 165), Size = new Size(215, StandardButtonHeight), BackColor = Color.Teal, FlatStyle = FlatStyle.Flat };
        Label res = new Label
        {
            Text = T("Ново време: --:--:--"),
            Location = new Point(20, 230),
            AutoSize = true,
            Font = resultFont,
            ForeColor = Color.LawnGreen
        };

        // The last result is captured so the localization refresher can show it again in the new
        // language.
        string currentTimeResult = "";
        btnC.Click += (_, __) =>
        {
            // Text that TimeSpan.TryParse rejects leaves the previous result on show.
            if (TimeSpan.TryParse(txt.Text, out TimeSpan d))
            {
                // The new duration is the old one scaled by the source rate divided by the target
                // rate. For example, 01:00:00 from 23.976 to 25 gives 3600 × 0.95904 = 3452.544 s,
                // shown as 00:57:32 because fractions of a second are dropped.
                double factor = double.Parse(c1.Text, CultureInfo.InvariantCulture) / double.Parse(c2.Text, CultureInfo.InvariantCulture);
                TimeSpan newT = TimeSpan.FromSeconds(d.TotalSeconds * factor);
                // Hours come from TotalHours, so a result of a day or more shows as 24 or above
                // rather than wrapping.
                currentTimeResult = $"{(int)newT.TotalHours:D2}:{newT.Minutes:D2}:{newT.Seconds:D2}";
                res.Text = TF("Ново време: {0}", currentTimeResult);
            }
        };

        BindEnterToButton(txt, btnC);
        BindEnterToButton(c1, btnC);
        BindEnterToButton(c2, btnC);

        RegisterLocalizedText(fpsPage, "FPS");
        RegisterLocalizedText(lblDuration, "Времетраене:");
        RegisterLocalizedText(lblFrom, "От FPS:");
        RegisterLocalizedText(lblTo, "Към FPS:");
        RegisterLocalizedText(btnC, "КОНВЕРТИРАЙ");
        localizationRefreshers.Add(() => res.Text = string.IsNullOrWhiteSpace(currentTimeResult) ? T("Ново време: --:--:--") : TF("Ново време: {0}", currentTimeResult));

        fpsPage.Controls.AddRange(new Control[] { lblDuration, txt, lblFrom, lblTo, c1, c2, btnC, res });
        return fpsPage;
    }

    /// <summary>
    /// Asks the shell for a known folder's path. SHGetKnownFolderPath returns an HRESULT of 0 on
    /// success and gives a string the caller must free with CoTaskMemFree. Any failure, including
    /// an exception from the native call itself, yields null.
    /// </summary>
    private static string? TryGetKnownFolderPath(Guid id)
    {
        IntPtr pathPtr = IntPtr.Zero;
        try
        {
            if (SHGetKnownFolderPath(ref id, 0, IntPtr.Zero, out pathPtr) != 0 || pathPtr == IntPtr.Zero)
                return null;
            return Marshal.PtrToStringUni(pathPtr);
        }
        catch
        {
            return null;
        }
        finally
        {
            // The finally block frees the string even when marshalling it threw, and it guards the
            // free call too so this method never throws.
            try
            {
                if (pathPtr != IntPtr.Zero)
                    CoTaskMemFree(pathPtr);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Builds two independent tools on one page. On the left, minutes typed as "60.5" or "60:30"
    /// become hours:minutes:seconds. On the right is a keypad calculator that adds and subtracts
    /// times. Their state lives in locals captured by the local functions and handlers below.
    /// </summary>
    private TabPage CreateTimeConvTab()
    {
        TabPage timePage = new TabPage(T("Време")) { BackColor = Color.FromArgb(45, 45, 45), Name = "Time" };
        Label lblInfo = new Label
        {
            Text = T("Минути (напр. 60.5 или 60:30):"),
            Location = new Point(20, 20),
            AutoSize = true
        };
        TextBox txt = new TextBox { Location = new Point(20, 45), Width = 200, Font = inputFont, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        Button btnConv = new Button { Text = T("ИЗЧИСЛИ ЧАСОВЕ"), Location = new Point(20, 105), Size = new Size(200, StandardButtonHeight), BackColor = Color.DarkCyan, FlatStyle = FlatStyle.Flat };
        Label res = new Label
        {
            Text = T("Резултат: 00:00:00"),
            Location = new Point(20, 175),
            AutoSize = true,
            Font = resultFont,
            ForeColor = Color.LawnGreen
        };

        Label lblCalc = new Label
        {
            Text = T("Калкулатор:"),
            Location = new Point(260, 20),
            AutoSize = true
        };

        TextBox timeBox = new TextBox
        {
            Location = new Point(260, 45),
            Width = 198,
            Font = inputFont,
            BackColor = Color.FromArgb(60, 60, 60),
            ForeColor = Color.White,
            BorderStyle = BorderStyle.FixedSingle,
            Text = "00:00:00",
            TextAlign = HorizontalAlignment.Center
        };
        // MaxLength limits typing only; results are set through Text, so a result of 100 hours or
        // more can still show all its digits.
        timeBox.MaxLength = 8;
        Label opLabel = new Label { Text = "", Location = new Point(464, 48), AutoSize = true, ForeColor = Color.Gainsboro };
        Label accLabel = new Label { Text = "", Location = new Point(464, 68), AutoSize = true, ForeColor = Color.Gainsboro };

        // accumulator holds the left operand once an operator is pressed, and pendingOp holds that
        // operator. currentSegment and digitPos track where the next keypad digit goes.
        // lastCalculatedTime and lastCalculationError describe the result on show, and
        // lastConvertedTime is the converter's result.
        TimeSpan? accumulator = null;
        char? pendingOp = null;
        TimeSegment currentSegment = TimeSegment.Hours;
        int digitPos = 0;
        string? lastCalculatedTime = null;
        bool lastCalculationError = false;
        string? lastConvertedTime = null;

        // Clicking the box puts the caret at the start without selecting text, since input comes
        // only from the keypad.
        timeBox.MouseDown += (_, args) =>
        {
            timeBox.Focus();
            timeBox.SelectionStart = 0;
            timeBox.SelectionLength = 0;
        };
        timeBox.Leave += (_, __) =>
        {
            // The display is reset on focus loss only while no operand or operator is pending and
            // no result is on show, so an unfinished expression and a result survive.
            if (accumulator == null && pendingOp == null && lastCalculatedTime == null)
                timeBox.Text = "00:00:00";
        };
        // Every typed character is swallowed, so the box changes only through the keypad. Enter
        // still evaluates through KeyDown.
        timeBox.KeyPress += (_, args) => args.Handled = true;
        timeBox.KeyDown += (_, args) =>
        {
            if (args.KeyCode == Keys.Enter)
            {
                EvaluateCalculatorExpression();
                args.Handled = true;
            }
        };

        int keypadX = 260;
        int keypadY = 85;
        int bw = 45;
        int bh = StandardButtonHeight;
        int gap = 6;
        Color keyColor = Color.DarkSlateBlue;

        // Keys sit on a grid of 45-pixel columns with 6-pixel gaps from the pad's origin, and a
        // key spanning several columns also covers the gaps between them. For example, a span of 3
        // is 45 × 3 + 6 × 2 = 147 pixels wide.
        Button MkKey(string text, int column, int row, int columnSpan, Action action)
        {
            var key = new Button
            {
                Text = text,
                Location = new Point(keypadX + column * (bw + gap), keypadY + row * (bh + gap)),
                Size = new Size(bw * columnSpan + gap * (columnSpan - 1), bh),
                BackColor = keyColor,
                FlatStyle = FlatStyle.Flat
            };
            key.Click += (_, __) => action();
            return key;
        }

        // Hours can exceed 23 and a result can exceed 99, so the text is split rather than read by
        // TimeSpan.Parse, which takes "25:00:00" as 25 days. "Грешка!" reads as zero.
        TimeSpan ReadTimeBox()
        {
            string[] parts = timeBox.Text.Split(':');
            // Minutes and seconds above 59 are accepted and carried over by the TimeSpan
            // constructor: "00:90:00" reads as 1 hour 30 minutes.
            if (parts.Length == 3 && int.TryParse(parts[0], out int h) && int.TryParse(parts[1], out int m) && int.TryParse(parts[2], out int s))
                return new TimeSpan(h, m, s);
            return TimeSpan.Zero;
        }

        // Hours are the truncated TotalHours, so 26 h 5 min formats as "26:05:00".
        static string FormatTime(TimeSpan t) => $"{(int)t.TotalHours:D2}:{t.Minutes:D2}:{t.Seconds:D2}";

        // Each new entry starts typing at the first hours digit.
        void StartNewEntry(string text)
        {
            timeBox.Text = text;
            currentSegment = TimeSegment.Hours;
            digitPos = 0;
        }

        // A digit fills the current segment's tens, then its ones, then moves on to the next
        // segment; after the seconds it starts over at the hours.
        void AppendDigit(char digit)
        {
            // The first digit after a result or an error starts a fresh 00:00:00 entry rather than
            // overwriting part of the result.
            if (lastCalculatedTime != null || lastCalculationError)
            {
                lastCalculatedTime = null;
                lastCalculationError = false;
                StartNewEntry("00:00:00");
            }

            char[] chars = timeBox.Text.ToCharArray();
            // Each segment is two digits plus a colon, so its offset is its segment value times 3;
            // a segment value of 1 puts the digits at positions 3 and 4.
            chars[(int)currentSegment * 3 + digitPos] = digit;
            timeBox.Text = new string(chars);
            if (++digitPos == 2)
            {
                digitPos = 0;
                currentSegment = currentSegment == TimeSegment.Seconds ? TimeSegment.Hours : currentSegment + 1;
            }
        }

        // A second operator first works out the pending one, so 1 + 2 - 3 runs left to right.
        void SetOperator(char op)
        {
            if (pendingOp != null)
            {
                EvaluateCalculatorExpression();
                if (lastCalculationError)
                    return;
            }

            // The shown value becomes the left operand, so pressing an operator right after "="
            // chains from the result. The box then clears for the right operand.
            accumulator = ReadTimeBox();
            pendingOp = op;
            lastCalculatedTime = null;
            lastCalculationError = false;
            StartNewEntry("00:00:00");
            RefreshCalculatorTabLocalization();
        }

        void EvaluateCalculatorExpression()
        {
            // "=" without a stored operand and operator does nothing.
            if (accumulator == null || pendingOp == null)
                return;

            // Any operator other than '+' subtracts. A negative result, such as 01:00:00 -
            // 02:00:00, is reported as an error instead of being shown.
            TimeSpan result = pendingOp == '+' ? accumulator.Value + ReadTimeBox() : accumulator.Value - ReadTimeBox();
            accumulator = null;
            pendingOp = null;
            lastCalculationError = result < TimeSpan.Zero;
            lastCalculatedTime = lastCalculationError ? null : FormatTime(result);
            StartNewEntry(lastCalculatedTime ?? T("Грешка!"));
            RefreshCalculatorTabLocalization();
        }

        void ResetCalculator()
        {
            accumulator = null;
            pendingOp = null;
            lastCalculatedTime = null;
            lastCalculationError = false;
            StartNewEntry("00:00:00");
            RefreshCalculatorTabLocalization();
        }

        // All the calculator texts are rebuilt from state, so a language change re-translates the
        // error text, the operator and memory labels, and the converter's result.
        void RefreshCalculatorTabLocalization()
        {
            if (lastCalculationError)
                timeBox.Text = T("Грешка!");
            opLabel.Text = pendingOp == null ? "" : TF("Операция: {0}", pendingOp.Value);
            accLabel.Text = accumulator == null ? "" : TF("Памет: {0}", FormatTime(accumulator.Value));
            res.Text = lastConvertedTime == null ? T("Резултат: 00:00:00") : TF("Резултат: {0}", lastConvertedTime);
        }

        Button b7 = MkKey("7", 0, 0, 1, () => AppendDigit('7'));
        Button b8 = MkKey("8", 1, 0, 1, () => AppendDigit('8'));
        Button b9 = MkKey("9", 2, 0, 1, () => AppendDigit('9'));
        Button bAdd = MkKey("+", 3, 0, 1, () => SetOperator('+'));
        Button b4 = MkKey("4", 0, 1, 1, () => AppendDigit('4'));
        Button b5 = MkKey("5", 1, 1, 1, () => AppendDigit('5'));
        Button b6 = MkKey("6", 2, 1, 1, () => AppendDigit('6'));
        Button bSub = MkKey("-", 3, 1, 1, () => SetOperator('-'));
        Button b1 = MkKey("1", 0, 2, 1, () => AppendDigit('1'));
        Button b2 = MkKey("2", 1, 2, 1, () => AppendDigit('2'));
        Button b3 = MkKey("3", 2, 2, 1, () => AppendDigit('3'));
        Button bEqual = MkKey("=", 3, 2, 1, EvaluateCalculatorExpression);
        Button b0 = MkKey("0", 0, 3, 1, () => AppendDigit('0'));
        // Reset spans the three remaining columns of the bottom row.
        Button bClear = MkKey(T("Нулиране"), 1, 3, 3, ResetCalculator);

        btnConv.Click += (_, __) =>
        {
            // The box holds minutes, as its label says: decimal minutes ("60.5") or
            // minutes:seconds ("60:30"). Other text, or more minutes than a TimeSpan holds, leaves
            // the previous result.
            TimeSpan? d = null;
            string[] parts = txt.Text.Trim().Split(':');
            // NumberStyles.None rejects signs and spaces in either part. "60:30" becomes new
            // TimeSpan(0, 60, 30), which is 01:00:30, and seconds above 59 carry over the same
            // way.
            if (parts.Length == 2 && int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out int minutes) &&
                int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out int seconds))
                d = new TimeSpan(0, minutes, seconds);
            else if (parts.Length == 1 && double.TryParse(parts[0], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double decimalMinutes))
                try { d = TimeSpan.FromMinutes(decimalMinutes); } catch (OverflowException) { }
            if (d != null)
            {
                lastConvertedTime = FormatTime(d.Value);
                res.Text = TF("Резултат: {0}", lastConvertedTime);
            }
        };
        BindEnterToButton(txt, btnConv);

        RegisterLocalizedText(timePage, "Време");
        RegisterLocalizedText(lblInfo, "Минути (напр. 60.5 или 60:30):");
        RegisterLocalizedText(btnConv, "ИЗЧИСЛИ ЧАСОВЕ");
        RegisterLocalizedText(lblCalc, "Калкулатор:");
        RegisterLocalizedText(bClear, "Нулиране");
        // The same refresher redraws both the calculator and the converter texts after a language
        // change.
        localizationRefreshers.Add(RefreshCalculatorTabLocalization);

        timePage.Controls.AddRange(new Control[] { lblInfo, txt, btnConv, res, lblCalc, timeBox, opLabel, accLabel, b7, b8, b9, bAdd, b4, b5, b6, bSub, b1, b2, b3, bEqual, b0, bClear });
        return timePage;
    }
}
