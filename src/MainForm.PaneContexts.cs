/*
 * Drives file-browser panes and the Custom File Date tab's folder list. Each fills a ListView with
 * a folder's visible subfolders and files, below an up row at index 0 that shows the counts and
 * holds the parent path. Clicks, double-clicks, Enter, Backspace and path-combo choices all end in
 * NavigateTo, which checks that the folder exists, stores it in the shared browser state and calls
 * RefreshList. Before moving, the handlers record in LastSelectedChildByDirectory which entry was
 * left, and RefreshList reselects that entry when its folder is shown again. FilePaneContext
 * borrows the up-row test, overlay placement and owner from its listContext, and sends selected
 * rows to the owner's transfer queue aimed at the path from otherPathGetter.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace MyMultiTool
{
public partial class MainForm : Form
{
private sealed partial class FilePaneContext
{
    /// <summary>
    /// Rows hold the name, size, type and modified-date columns; each row's Tag is its full path,
    /// or null on the up row when there is no parent to go to.
    /// </summary>
    public ListView list;
    /// <summary>
    /// Shared browser state: CurrentPath, the stored name-column width and the
    /// LastSelectedChildByDirectory map that RefreshList reads to restore a selection.
    /// </summary>
    public FileBrowserState state;
    /// <summary>
    /// Index 0 holds the current path when one is set, followed by the drives; choosing index 0
    /// does not navigate.
    /// </summary>
    public ComboBox pathCombo;
    /// <summary>
    /// Label placed over the up row's position; RefreshList gives it the same text as that row and
    /// greys it when there is no parent.
    /// </summary>
    public Label upOverlay;
    public Panel panel;
    public TriStateListViewSortController? sortController;
    /// <summary>
    /// Supplies the destination path that QueueSelectedTransfer passes to BuildQueueItems together
    /// with the selected sources.
    /// </summary>
    public Func<string> otherPathGetter;
    /// <summary>
    /// Set while RefreshPathCombo rebuilds the combo, so the index changes it makes are not taken
    /// as a user choice.
    /// </summary>
    public bool updatingDrive;
    /// <summary>
    /// Holds this pane's own list, overlay and owner, so its up-row test and overlay placement
    /// serve the pane as they serve the Custom File Date list.
    /// </summary>
    public FileDatesTabContext listContext;
    /// <summary>
    /// Runs the shared placement on listContext, whose list and overlay are this pane's own.
    /// </summary>
    internal void UpdateUpOverlayBounds() => listContext.UpdateUpOverlayBounds();
    /// <summary>
    /// Pins the type, size and date columns at 80, 80 and 120 pixels and sets the name column from
    /// state, raised to at least 80: a stored width of 50 becomes 80, while 250 stays 250. Lists
    /// with fewer than four columns are left alone, and any failure is swallowed so a resize cannot
    /// throw into the UI.
    /// </summary>
    internal void ApplyColumnWidths()
    {
        try
        {
            if (list.Columns.Count < 4) return;
            var fixedTypeW = 80;
            var fixedSizeW = 80;
            var fixedDateW = 120;
            list.Columns[1].Width = fixedTypeW;
            list.Columns[2].Width = fixedSizeW;
            list.Columns[3].Width = fixedDateW;
            var desired = state.NameColumnWidth;
            if (desired < 80) desired = 80;
            // Writes only when the width differs, so an unchanged column is not resized again.
            if (list.Columns[0].Width != desired) list.Columns[0].Width = desired;
            UpdateUpOverlayBounds();
        }
        catch { }
    }
    internal void ListResized(object? s, EventArgs e)
    {
        try { ApplyColumnWidths(); }
        catch { }
    }
    /// <summary>
    /// Only the name column's width is remembered; the other three are reset to fixed widths by
    /// ApplyColumnWidths, so user changes to them do not persist.
    /// </summary>
    internal void ListColumnWidthChanged(object? s, ColumnWidthChangedEventArgs e)
    {
        try
        {
            if (e.ColumnIndex != 0) return;
            if (list.Columns.Count == 0) return;
            state.NameColumnWidth = list.Columns[0].Width;
            UpdateUpOverlayBounds();
        }
        catch { }
    }
    /// <summary>
    /// A right-click on a row outside the selection makes that row the only selection. A
    /// right-click on a row that is already selected keeps a multi-row selection intact, so
    /// whatever acts on the selection next sees all of it. Clicks on empty space change nothing.
    /// </summary>
    internal void ListMouseDown(object? s, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right) return;
        var hit = list.HitTest(e.Location);
        if (hit.Item == null) return;
        if (!hit.Item.Selected) { list.SelectedItems.Clear(); hit.Item.Selected = true; }
    }
    /// <summary>
    /// Rebuilds the combo as the current path followed by each drive name, skipping duplicates
    /// case-insensitively. With current path C:\ and drives C:\ and D:\, the items are C:\ and D:\.
    /// </summary>
    internal void RefreshPathCombo()
    {
        updatingDrive = true;
        pathCombo.BeginUpdate();
        try
        {
            pathCombo.Items.Clear();
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var cur = state.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(cur))
            {
                if (added.Add(cur)) pathCombo.Items.Add(cur);
            }
            // A failure while listing drives keeps the current-path entry and any drives added
            // before the failure.
            try
            {
                foreach (DriveInfo d in DriveInfo.GetDrives())
                {
                    var name = d.Name;
                    if (string.IsNullOrEmpty(name)) continue;
                    if (added.Add(name)) pathCombo.Items.Add(name);
                }
            }
            catch { }
            // This selection happens while updatingDrive is set, so PathComboSelectionChanged does
            // not navigate.
            if (pathCombo.Items.Count > 0) pathCombo.SelectedIndex = 0;
        }
        finally { pathCombo.EndUpdate(); }
        updatingDrive = false;
    }
    /// <summary>
    /// Refills the combo and then the list for state.CurrentPath: visible subfolders first, then
    /// visible files, then the up row inserted at index 0. Afterwards the column widths are
    /// applied, the sort baseline is reset and the previously left child is reselected.
    /// </summary>
    internal void RefreshList()
    {
        RefreshPathCombo();
        list.BeginUpdate();
        list.Items.Clear();
        int folderCount = 0, fileCount = 0;
        string? parentPath = null;
        try
        {
            // A null or invalid CurrentPath throws here and lands in the outer catch, leaving an
            // empty list with no up row and no counts.
            var di = new DirectoryInfo(state.CurrentPath);
            try { parentPath = di.Parent?.FullName; } catch { parentPath = null; }
            // An exception here or in GetFiles leaves whatever rows were already added. The up
            // row and its counts below still follow this folder.
            try
            {
                foreach (var d in di.GetDirectories())
                {
                    FileAttributes attrs;
                    try { attrs = d.Attributes; } catch { continue; }
                    // Entries flagged System or Hidden are left out, and so are entries whose
                    // attributes cannot be read.
                    if ((attrs & FileAttributes.System) != 0) continue;
                    if ((attrs & FileAttributes.Hidden) != 0) continue;
                    var it = new ListViewItem(d.Name);
                    // Folders leave the size column blank and show the translated folder word as
                    // their type.
                    it.SubItems.Add("");
                    it.SubItems.Add(listContext.owner.T("Папка"));
                    try { it.SubItems.Add(FormatExplorerDateTime(d.LastWriteTime)); } catch { it.SubItems.Add(""); }
                    it.Tag = d.FullName;
                    list.Items.Add(it);
                    folderCount++;
                }
                foreach (var f in di.GetFiles())
                {
                    FileAttributes attrs;
                    try { attrs = f.Attributes; } catch { continue; }
                    if ((attrs & FileAttributes.System) != 0) continue;
                    if ((attrs & FileAttributes.Hidden) != 0) continue;
                    var it = new ListViewItem(f.Name);
                    try { it.SubItems.Add(FormatBytes(f.Length)); } catch { it.SubItems.Add(""); }
                    var ext = Path.GetExtension(f.Name) ?? "";
                    // Files without an extension show the translated file word as their type;
                    // other files show the extension with its dot, such as .txt.
                    it.SubItems.Add(string.IsNullOrWhiteSpace(ext) ? listContext.owner.T("Файл") : ext);
                    try { it.SubItems.Add(FormatExplorerDateTime(f.LastWriteTime)); } catch { it.SubItems.Add(""); }
                    it.Tag = f.FullName;
                    list.Items.Add(it);
                    fileCount++;
                }
            }
            catch { }

            try
            {
                // Builds the count text. Only a count of exactly 1 takes the singular word, so 2
                // or 5 folders take the other form. With 1 folder and 3 files both parts are
                // joined by the translated conjunction, and an empty folder gives "0".
                string JoinOverlayParts()
                {
                    string text = "";
                    if (folderCount > 0) text = $"{folderCount} {(folderCount == 1 ? listContext.owner.T("папка") : listContext.owner.T("папки"))}";
                    if (fileCount > 0)
                    {
                        if (text.Length > 0) text += listContext.owner.T(" и ");
                        text += $"{fileCount} {(fileCount == 1 ? listContext.owner.T("файл") : listContext.owner.T("файла"))}";
                    }
                    if (text.Length == 0) text = "0";
                    return text;
                }

                // Up is offered only when the parent exists. At a drive root Parent is null, so
                // the overlay turns gray with the default cursor.
                bool canUp = !string.IsNullOrWhiteSpace(parentPath) && Directory.Exists(parentPath);
                upOverlay.Text = ".. " + JoinOverlayParts();
                upOverlay.ForeColor = canUp ? list.ForeColor : Color.Gray;
                upOverlay.Cursor = canUp ? Cursors.Hand : Cursors.Default;

                // The up row copies the overlay's text, and its type column holds the translated
                // up word that IsUpRow looks for.
                var upItem = new ListViewItem(upOverlay.Text);
                upItem.SubItems.Add("");
                upItem.SubItems.Add(listContext.owner.T("Нагоре"));
                upItem.SubItems.Add("");
                // A missing parent leaves the Tag null; the click and key handlers reach the
                // parent through NavigateUp for this row, not through its Tag.
                upItem.Tag = canUp ? parentPath : null;
                list.Items.Insert(0, upItem);
            }
            catch { }
        }
        catch
        {
        }
        list.EndUpdate();
        ApplyColumnWidths();

        // The baseline is reset only after the list is refilled and the up row inserted.
        try { sortController?.ResetBaseline(); } catch { }

        // Restore previous selected child row (if any) for this directory.
        try
        {
            var currentDirKey = state.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(currentDirKey))
            {
                // Pairs are written by NavigateUp and by the click, double-click and Enter
                // handlers. The first row whose Tag matches case-insensitively is selected,
                // focused and scrolled into view. A child that no longer exists matches nothing,
                // and the freshly cleared list stays unselected.
                if (state.LastSelectedChildByDirectory.TryGetValue(currentDirKey, out var lastChild))
                {
                    // Find the row with matching tag
                    foreach (ListViewItem item in list.Items)
                    {
                        var tag = item.Tag as string;
                        if (tag != null && tag.Equals(lastChild, StringComparison.OrdinalIgnoreCase))
                        {
                            try { list.SelectedItems.Clear(); } catch { }
                            item.Selected = true;
                            item.Focused = true;
                            try { list.EnsureVisible(item.Index); } catch { }
                            break;
                        }
                    }
                }
            }
        }
        catch { }
    }
    /// <summary>
    /// Blank or nonexistent paths are ignored and leave the current folder and the list unchanged.
    /// </summary>
    internal void NavigateTo(string newPath)
    {
        if (string.IsNullOrWhiteSpace(newPath)) return;
        if (!Directory.Exists(newPath)) return;
        state.CurrentPath = newPath;
        RefreshList();
    }
    /// <summary>
    /// Rebuilds the entries just before the list opens, so the drive list is read again on each
    /// drop-down.
    /// </summary>
    internal void PathComboDropDown(object? s, EventArgs e) => RefreshPathCombo();
    /// <summary>
    /// Owner-draws each entry on a dark gray background, lighter when selected, with white text.
    /// NoPrefix keeps an ampersand in a path from being drawn as a mnemonic underline.
    /// </summary>
    internal void PathComboDrawItem(object? s, DrawItemEventArgs e)
    {
        if (e.Index < 0) return;
        using var b = new SolidBrush((e.State & DrawItemState.Selected) != 0 ? Color.FromArgb(80, 80, 80) : Color.FromArgb(60, 60, 60));
        e.Graphics.FillRectangle(b, e.Bounds);
        var text = pathCombo.Items[e.Index]?.ToString() ?? "";
        TextRenderer.DrawText(e.Graphics, text, pathCombo.Font, e.Bounds, Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
    }
    /// <summary>
    /// Ignores index changes made by RefreshPathCombo and a choice of index 0, the folder already
    /// shown. Any other entry is navigated to, and NavigateTo drops it if that drive or folder no
    /// longer exists.
    /// </summary>
    internal void PathComboSelectionChanged(object? s, EventArgs e)
    {
        if (updatingDrive) return;
        if (pathCombo.SelectedIndex <= 0) return;
        var sel = pathCombo.SelectedItem?.ToString();
        if (string.IsNullOrWhiteSpace(sel)) return;
        NavigateTo(sel);
    }
    /// <summary>
    /// Stores the folder being left under its parent before moving, so the parent's list reselects
    /// it: leaving C:\A\B records C:\A -&gt; C:\A\B. At a root GetParent returns null and nothing
    /// happens.
    /// </summary>
    internal void NavigateUp()
    {
        var cur = state.CurrentPath ?? "";
        if (string.IsNullOrWhiteSpace(cur)) return;
        string? parent = null;
        try { parent = Directory.GetParent(cur)?.FullName; } catch { parent = null; }
        if (string.IsNullOrWhiteSpace(parent)) return;
        if (Directory.Exists(parent))
        {
            try { state.LastSelectedChildByDirectory[parent] = cur; } catch { }
            NavigateTo(parent);
        }
    }
    internal void UpButtonClicked(object? s, EventArgs e) => NavigateUp();
    /// <summary>
    /// Selects every row except the up row and deselects the up row, all inside one
    /// BeginUpdate/EndUpdate pair.
    /// </summary>
    internal void SelectAll()
    {
        list.BeginUpdate();
        try
        {
            foreach (ListViewItem it in list.Items)
            {
                it.Selected = !listContext.IsUpRow(it);
            }
        }
        catch
        {
        }
        finally { list.EndUpdate(); }
    }
    /// <summary>
    /// A plain left click on the up row always goes up. On other rows it opens a folder only when
    /// the owner's single-click setting is on. Ctrl and Shift clicks are left to the list's own
    /// multi-selection, and rows whose Tag is a file or a folder that no longer exists are ignored.
    /// </summary>
    internal void ListMouseClick(object? s, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left) return;
        if ((ModifierKeys & (Keys.Control | Keys.Shift)) != 0) return;
        var hit = list.HitTest(e.Location);
        if (hit.Item == null) return;

        if (listContext.IsUpRow(hit.Item)) { NavigateUp(); return; }
        if (!listContext.owner.fileBrowserSingleClickOpenEnabled) return;

        var tag = hit.Item.Tag as string;
        if (tag == null) return;
        if (!Directory.Exists(tag)) return;
        // Rows that IsUpRow recognises never reach this point, so the parent branch covers only a
        // normal row tagged with the parent folder. The same bookkeeping is repeated in
        // ListDoubleClick and in the Enter key of ListKeyDown; keep all three in step.
        try
        {
            var currentDirKey = state.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(currentDirKey))
            {
                string? parent = null;
                try { parent = Directory.GetParent(currentDirKey)?.FullName; } catch { parent = null; }
                if (!string.IsNullOrWhiteSpace(parent) && tag.Equals(parent, StringComparison.OrdinalIgnoreCase))
                {
                    // Going up: store current folder under its parent (the folder we navigate into).
                    state.LastSelectedChildByDirectory[tag] = currentDirKey;
                }
                else
                {
                    // Going down: store the child under current folder.
                    state.LastSelectedChildByDirectory[currentDirKey] = tag;
                }
            }
        }
        catch { }
        NavigateTo(tag);
    }
    /// <summary>
    /// Acts only when exactly one row is selected, then follows the single-click rules except that
    /// the single-click setting is not consulted.
    /// </summary>
    internal void ListDoubleClick(object? s, EventArgs e)
    {
        if (list.SelectedItems.Count != 1) return;
        var it = list.SelectedItems[0];
        if (listContext.IsUpRow(it)) { NavigateUp(); return; }
        var tag = it.Tag as string;
        if (tag == null) return;
        if (!Directory.Exists(tag)) return;
        try
        {
            var currentDirKey = state.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(currentDirKey))
            {
                string? parent = null;
                try { parent = Directory.GetParent(currentDirKey)?.FullName; } catch { parent = null; }
                if (!string.IsNullOrWhiteSpace(parent) && tag.Equals(parent, StringComparison.OrdinalIgnoreCase))
                {
                    // Going up: store current folder under its parent (the folder we navigate into).
                    state.LastSelectedChildByDirectory[tag] = currentDirKey;
                }
                else
                {
                    // Going down: store the child under current folder.
                    state.LastSelectedChildByDirectory[currentDirKey] = tag;
                }
            }
        }
        catch { }
        NavigateTo(tag);
    }
    /// <summary>
    /// Handles Ctrl+A, Enter, Backspace and F5, marking each as handled and suppressing its key
    /// press so the ListView does not act on it too. Other keys pass through. Enter with no row or
    /// several rows selected, or on a file row, is left unhandled.
    /// </summary>
    internal void ListKeyDown(object? s, KeyEventArgs e)
    {
        // Ctrl+A: select all visible rows (files + folders)
        if (e.Control && e.KeyCode == Keys.A)
        {
            SelectAll();
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
        if (e.KeyCode == Keys.Enter)
        {
            if (list.SelectedItems.Count != 1) return;
            var it = list.SelectedItems[0];
            if (listContext.IsUpRow(it)) { NavigateUp(); e.Handled = true; e.SuppressKeyPress = true; return; }
            var tag = it.Tag as string;
            if (tag == null) return;
            if (!Directory.Exists(tag)) return;
            try
            {
                var currentDirKey = state.CurrentPath ?? "";
                if (!string.IsNullOrWhiteSpace(currentDirKey))
                {
                    string? parent = null;
                    try { parent = Directory.GetParent(currentDirKey)?.FullName; } catch { parent = null; }
                    if (!string.IsNullOrWhiteSpace(parent) && tag.Equals(parent, StringComparison.OrdinalIgnoreCase))
                    {
                        // Going up: store current folder under its parent (the folder we navigate into).
                        state.LastSelectedChildByDirectory[tag] = currentDirKey;
                    }
                    else
                    {
                        // Going down: store the child under current folder.
                        state.LastSelectedChildByDirectory[currentDirKey] = tag;
                    }
                }
            }
            catch { }
            NavigateTo(tag);
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
        if (e.KeyCode == Keys.Back)
        {
            NavigateUp();
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
        if (e.KeyCode == Keys.F5)
        {
            RefreshList();
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
    }
    /// <summary>
    /// Collects the full paths of the selected rows, files and folders alike, skipping the up row,
    /// and hands them to the owner's queue builder with the destination from otherPathGetter. If
    /// only the up row is selected, the owner's queue methods still receive an empty source list.
    /// When startAfter is true, the transfer is started right after queuing.
    /// </summary>
    internal void QueueSelectedTransfer(bool startAfter)
    {
        if (list.SelectedItems.Count == 0) return;
        var other = otherPathGetter();
        var srcs = new List<string>();
        foreach (ListViewItem it in list.SelectedItems)
        {
            if (listContext.IsUpRow(it)) continue;
            var tag = it.Tag as string;
            if (tag != null) srcs.Add(tag);
        }
        var items = listContext.owner.BuildQueueItems(srcs, other);
        listContext.owner.AddToFileTransferQueue(items);
        if (startAfter) listContext.owner.StartFileTransfer();
    }
    internal void CopyAndStartClicked(object? s, EventArgs e) => QueueSelectedTransfer(true);
    internal void AddToQueueClicked(object? s, EventArgs e) => QueueSelectedTransfer(false);
    internal void SelectAllClicked(object? s, EventArgs e) => SelectAll();
    /// <summary>
    /// Lets a caller on any thread ask for a refresh. A disposed panel ignores the request. A call
    /// from another thread, once the handle exists, is posted with BeginInvoke and returns at once.
    /// Otherwise RefreshList runs on the calling thread.
    /// </summary>
    internal void RequestRefresh()
    {
        if (panel.IsDisposed) return;
        if (panel.IsHandleCreated && panel.InvokeRequired)
        {
            panel.BeginInvoke(new Action(RefreshList));
            return;
        }
        RefreshList();
    }
}

private sealed partial class FileDatesTabContext
{
    /// <summary>
    /// Holds the same four columns as a browser pane, with the up row at index 0.
    /// </summary>
    public ListView list;
    public Label upOverlay;
    /// <summary>
    /// Set while ApplyNameColumnWidth changes the name column, so ListColumnWidthChanged ignores
    /// that change and ApplyNameColumnWidth cannot re-enter itself.
    /// </summary>
    public bool adjustingNameColumn;
    public FileBrowserState browserState;
    public SplitContainer split;
    /// <summary>
    /// minRight and minLeft are the smallest pixel widths kept on each side of the split;
    /// desiredLeftWidth is the left width aimed for.
    /// </summary>
    public int minRight;
    public int minLeft;
    public int desiredLeftWidth;
    public ComboBox pathCombo;
    /// <summary>
    /// Supplies T, the single-click setting, the path-selection suppression flag and the date
    /// snapshot call used throughout this class.
    /// </summary>
    public MainForm owner;
    public TriStateListViewSortController? sortController;
    public CheckBox chkLog;
    public Label statusLbl;
    public Label changedLbl;
    public Label skippedLbl;
    public Label errorsLbl;
    public Button? applyBtn;
    public Button chooseFolder;
    /// <summary>
    /// Each of the six date and time fields reports its changes through its own handler at the end
    /// of the class.
    /// </summary>
    public NumericUpDown monthUpDown;
    public NumericUpDown yearUpDown;
    public NumericUpDown dayUpDown;
    public NumericUpDown hourUpDown;
    public NumericUpDown minUpDown;
    public NumericUpDown secUpDown;
    public TabPage page;
    /// <summary>
    /// Returns 0 until the list has a window handle, so before then the overlay sits at the top of
    /// the client area.
    /// </summary>
    internal int GetHeaderHeight()
    {
        if (!list.IsHandleCreated) return 0;
        return NativeMethods.GetHeaderHeight(list.Handle);
    }
    /// <summary>
    /// Places the overlay at the left edge just below the column header, spanning the list's client
    /// width at the overlay's current height. It is brought in front of the list so it covers the
    /// up row while the list is scrolled to the top. Errors are swallowed.
    /// </summary>
    internal void UpdateUpOverlayBounds()
    {
        try
        {
            var headerH = GetHeaderHeight();
            var w = Math.Max(0, list.ClientSize.Width);
            upOverlay.SetBounds(0, headerH, w, upOverlay.Height);
            upOverlay.BringToFront();
        }
        catch { }
    }
    internal void ListSizeChanged(object? s, EventArgs e) => UpdateUpOverlayBounds();
    internal void ListHandleCreated(object? s, EventArgs e) => UpdateUpOverlayBounds();
    /// <summary>
    /// Sets the name column from browserState, raised to at least 60 pixels, so a stored 40 becomes
    /// 60. Only the name column is touched; the other columns keep whatever width they have.
    /// </summary>
    internal void ApplyNameColumnWidth()
    {
        if (adjustingNameColumn) return;
        adjustingNameColumn = true;
        try
        {
            var minNameW = 60;
            var desired = browserState.NameColumnWidth;
            if (desired < minNameW) desired = minNameW;
            if (list.Columns.Count > 0 && list.Columns[0].Width != desired) list.Columns[0].Width = desired;
            UpdateUpOverlayBounds();
        }
        catch { }
        finally { adjustingNameColumn = false; }
    }
    internal void ApplyNameColumnWidthHandler(object? s, EventArgs e) => ApplyNameColumnWidth();
    /// <summary>
    /// Stores a user-changed name-column width back into browserState and moves the overlay.
    /// Changes to other columns, and changes made while adjustingNameColumn is set, are ignored.
    /// </summary>
    internal void ListColumnWidthChanged(object? s, ColumnWidthChangedEventArgs e)
    {
        if (adjustingNameColumn) return;
        if (e.ColumnIndex != 0) return;
        try { browserState.NameColumnWidth = list.Columns[0].Width; } catch { }
        try { UpdateUpOverlayBounds(); } catch { }
    }
    /// <summary>
    /// Clamps desiredLeftWidth between minLeft and the largest left width that still leaves
    /// minRight for the right side. With a width of 1000, a 4-pixel splitter and minRight 300, the
    /// left side may be at most 696, so a desired 800 becomes 696; with minLeft 200, a desired 100
    /// becomes 200.
    /// </summary>
    internal void ApplySplitterDistance()
    {
        try
        {
            if (split.Width <= 0) return;
            var maxLeft = split.Width - split.SplitterWidth - minRight;
            // When the control is too narrow to honour both minimums, the splitter is left where
            // it is.
            if (maxLeft < minLeft) return;
            var desiredPx = Math.Max(minLeft, Math.Min(desiredLeftWidth, maxLeft));
            if (split.SplitterDistance != desiredPx) split.SplitterDistance = desiredPx;
            ApplyNameColumnWidth();
        }
        catch { }
    }
    /// <summary>
    /// Posts the first placement to run after handle creation finishes, instead of setting the
    /// distance inside this handler.
    /// </summary>
    internal void SplitHandleCreated(object? s, EventArgs e)
    {
        try { split.BeginInvoke(new Action(ApplySplitterDistance)); }
        catch { }
    }
    internal void SplitSizeChanged(object? s, EventArgs e) => ApplySplitterDistance();
    /// <summary>
    /// Every resize and layout pass clamps the splitter again, so the left side follows
    /// desiredLeftWidth as the tab changes size.
    /// </summary>
    internal void SplitLayout(object? s, EventArgs e) => ApplySplitterDistance();
    /// <summary>
    /// Differs from the browser pane's refill in a few ways. It rebuilds PathEntries next to the
    /// combo and lists only ready drives, by their root folder. It reads folders and files in
    /// separate tries, so a failure on one still lists the other. The up row is inserted after the
    /// name width and sort baseline are applied.
    /// </summary>
    internal void RefreshList()
    {
        // The tab's selection handler would navigate again on every change this refill makes,
        // so it stands aside until the end. It reads PathEntries by the combo's index, so both
        // are filled in the same order.
        owner.suppressPathSelectionEvent = true;
        try
        {
            pathCombo.BeginUpdate();
            pathCombo.Items.Clear();
            browserState.PathEntries.Clear();
            var cur = browserState.CurrentPath;
            pathCombo.Items.Add(cur);
            browserState.PathEntries.Add(new FileBrowserState.PathEntry(cur));
            // The current path is seeded into the set, so a drive root equal to it is not listed
            // twice.
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { cur };
            try
            {
                foreach (var drive in DriveInfo.GetDrives())
                {
                    if (!drive.IsReady) continue;
                    var name = drive.RootDirectory.FullName;
                    if (added.Add(name))
                    {
                        pathCombo.Items.Add(name);
                        browserState.PathEntries.Add(new FileBrowserState.PathEntry(name));
                    }
                }
            }
            catch { }
            // Index 0 stays the current folder, and PathComboSelectionChanged never navigates for
            // it.
            pathCombo.SelectedIndex = 0;
            pathCombo.EndUpdate();
        }
        catch { }
        finally { owner.suppressPathSelectionEvent = false; }

        list.BeginUpdate();
        list.Items.Clear();
        int folderCount = 0;
        int fileCount = 0;
        string? parentPath = null;
        try
        {
            var cur = browserState.CurrentPath;
            // At a drive root GetParent returns null, and the up row below gets a null Tag and a
            // gray overlay.
            try { parentPath = Directory.GetParent(cur)?.FullName; } catch { parentPath = null; }
            try
            {
                var di = new DirectoryInfo(cur);
                foreach (var d in di.GetDirectories())
                {
                    // Rows whose attributes cannot be read are skipped along with hidden or system
                    // ones.
                    try { if (IsHiddenOrSystem(d.Attributes)) continue; } catch { continue; }
                    var it = new ListViewItem(d.Name);
                    it.SubItems.Add("");
                    it.SubItems.Add(owner.T("Папка"));
                    try { it.SubItems.Add(FormatExplorerDateTime(d.LastWriteTime)); } catch { it.SubItems.Add(""); }
                    it.Tag = d.FullName;
                    list.Items.Add(it);
                    folderCount++;
                }
            }
            catch { }
            try
            {
                var di = new DirectoryInfo(cur);
                foreach (var f in di.GetFiles())
                {
                    try { if (IsHiddenOrSystem(f.Attributes)) continue; } catch { continue; }
                    var it = new ListViewItem(f.Name);
                    try { it.SubItems.Add(FormatBytes(f.Length)); } catch { it.SubItems.Add(""); }
                    var ext = Path.GetExtension(f.Name) ?? "";
                    it.SubItems.Add(string.IsNullOrWhiteSpace(ext) ? owner.T("Файл") : ext);
                    try { it.SubItems.Add(FormatExplorerDateTime(f.LastWriteTime)); } catch { it.SubItems.Add(""); }
                    it.Tag = f.FullName;
                    list.Items.Add(it);
                    fileCount++;
                }
            }
            catch { }
        }
        catch
        {
        }
        // EndUpdate is reached even when the folder could not be read, because every read error
        // above is caught.
        list.EndUpdate();
        ApplyNameColumnWidth();

        try { sortController?.ResetBaseline(); } catch { }

        // Same wording rule as the pane: a count of 1 takes the singular, other counts the other
        // form, and an empty folder gives ".. 0".
        string BuildUpOverlayText()
        {
            string text = "";
            if (folderCount > 0) text = $"{folderCount} {(folderCount == 1 ? owner.T("папка") : owner.T("папки"))}";
            if (fileCount > 0)
            {
                if (text.Length > 0) text += owner.T(" и ");
                text += $"{fileCount} {(fileCount == 1 ? owner.T("файл") : owner.T("файла"))}";
            }
            if (text.Length == 0) text = "0";
            return ".. " + text;
        }

        try
        {
            upOverlay.Text = BuildUpOverlayText();
            var canUp = !string.IsNullOrWhiteSpace(parentPath) && Directory.Exists(parentPath);
            upOverlay.ForeColor = canUp ? list.ForeColor : Color.Gray;
            upOverlay.Cursor = canUp ? Cursors.Hand : Cursors.Default;

            var upItem = new ListViewItem(upOverlay.Text);
            upItem.SubItems.Add("");
            upItem.SubItems.Add(owner.T("Нагоре"));
            upItem.SubItems.Add("");
            upItem.Tag = canUp ? parentPath : null;
            list.Items.Insert(0, upItem);
        }
        catch { }

        try
        {
            // Reselects the child recorded for this folder by NavigateUp or by the navigation
            // handlers, matching Tags case-insensitively.
            var currentDirKey = browserState.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(currentDirKey) && browserState.LastSelectedChildByDirectory.TryGetValue(currentDirKey, out var lastChild))
            {
                foreach (ListViewItem item in list.Items)
                {
                    var tag = item.Tag as string;
                    if (tag != null && tag.Equals(lastChild, StringComparison.OrdinalIgnoreCase))
                    {
                        try { list.SelectedItems.Clear(); } catch { }
                        item.Selected = true;
                        item.Focused = true;
                        try { list.EnsureVisible(item.Index); } catch { }
                        break;
                    }
                }
            }
        }
        catch { }
    }
    /// <summary>
    /// Blank or missing folders are ignored; otherwise the state is updated and both the combo and
    /// the list are rebuilt.
    /// </summary>
    internal void NavigateTo(string newPath)
    {
        if (string.IsNullOrWhiteSpace(newPath)) return;
        if (!Directory.Exists(newPath)) return;
        browserState.CurrentPath = newPath;
        RefreshList();
    }
    /// <summary>
    /// Only entries after index 0 navigate, and a drive root that has gone away is dropped by
    /// NavigateTo's existence check.
    /// </summary>
    internal void PathComboSelectionChanged(object? s, EventArgs e)
    {
        if (pathCombo.SelectedIndex <= 0) return;
        var sel = pathCombo.SelectedItem?.ToString();
        if (string.IsNullOrWhiteSpace(sel)) return;
        NavigateTo(sel);
    }
    /// <summary>
    /// Records the folder being left under its parent before moving, so the parent's list reselects
    /// it; at a root nothing happens.
    /// </summary>
    internal void NavigateUp()
    {
        var cur = browserState.CurrentPath ?? "";
        if (string.IsNullOrWhiteSpace(cur)) return;
        string? parent = null;
        try { parent = Directory.GetParent(cur)?.FullName; } catch { parent = null; }
        if (string.IsNullOrWhiteSpace(parent)) return;
        if (Directory.Exists(parent))
        {
            try { browserState.LastSelectedChildByDirectory[parent] = cur; } catch { }
            NavigateTo(parent);
        }
    }
    internal void UpButtonClicked(object? s, EventArgs e) => NavigateUp();
    /// <summary>
    /// Recognises the up row by its third column matching the translated up word, ignoring case.
    /// Folder rows hold the folder word there and files their extension. Any failure yields false.
    /// </summary>
    internal bool IsUpRow(ListViewItem it)
    {
        try
        {
            return it.SubItems.Count > 2 && string.Equals(it.SubItems[2].Text, owner.T("Нагоре"), StringComparison.OrdinalIgnoreCase);
        }
        catch { return false; }
    }

    /// <summary>
    /// Same rules as the pane's single click: the up row always goes up, and other rows open only
    /// existing folders and only when single-click opening is on.
    /// </summary>
    internal void ListMouseClick(object? s, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left) return;
        if ((ModifierKeys & (Keys.Control | Keys.Shift)) != 0) return;
        var hit = list.HitTest(e.Location);
        if (hit.Item == null) return;

        if (IsUpRow(hit.Item)) { NavigateUp(); return; }
        if (!owner.fileBrowserSingleClickOpenEnabled) return;

        var tag = hit.Item.Tag as string;
        if (tag == null) return;
        if (!Directory.Exists(tag)) return;
        try
        {
            var currentDirKey = browserState.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(currentDirKey))
            {
                string? parent = null;
                try { parent = Directory.GetParent(currentDirKey)?.FullName; } catch { parent = null; }
                if (!string.IsNullOrWhiteSpace(parent) && tag.Equals(parent, StringComparison.OrdinalIgnoreCase))
                {
                    // Going up: remember which child we came from in the OLD folder.
                    browserState.LastSelectedChildByDirectory[tag] = currentDirKey;
                }
                else
                {
                    // Going down: remember last child navigated in CURRENT folder.
                    browserState.LastSelectedChildByDirectory[currentDirKey] = tag;
                }
            }
        }
        catch { }
        NavigateTo(tag);
    }

    /// <summary>
    /// Needs exactly one selected row and does not consult the single-click setting.
    /// </summary>
    internal void ListDoubleClick(object? s, EventArgs e)
    {
        if (list.SelectedItems.Count != 1) return;
        var it = list.SelectedItems[0];
        if (IsUpRow(it)) { NavigateUp(); return; }
        var tag = it.Tag as string;
        if (tag == null) return;
        if (!Directory.Exists(tag)) return;
        try
        {
            var currentDirKey = browserState.CurrentPath ?? "";
            if (!string.IsNullOrWhiteSpace(currentDirKey))
            {
                string? parent = null;
                try { parent = Directory.GetParent(currentDirKey)?.FullName; } catch { parent = null; }
                if (!string.IsNullOrWhiteSpace(parent) && tag.Equals(parent, StringComparison.OrdinalIgnoreCase))
                {
                    // Going up: remember which child we came from in the OLD folder.
                    browserState.LastSelectedChildByDirectory[tag] = currentDirKey;
                }
                else
                {
                    // Going down: remember last child navigated in CURRENT folder.
                    browserState.LastSelectedChildByDirectory[currentDirKey] = tag;
                }
            }
        }
        catch { }
        NavigateTo(tag);
    }
    /// <summary>
    /// Enter, Backspace and F5 are checked before Ctrl+A, and each handled key is marked handled
    /// with its key press suppressed.
    /// </summary>
    internal void ListKeyDown(object? s, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            if (list.SelectedItems.Count != 1) return;
            var it = list.SelectedItems[0];
            if (IsUpRow(it)) { NavigateUp(); e.Handled = true; e.SuppressKeyPress = true; return; }
            var tag = it.Tag as string;
            if (tag == null) return;
            if (!Directory.Exists(tag)) return;
            try
            {
                var currentDirKey = browserState.CurrentPath ?? "";
                if (!string.IsNullOrWhiteSpace(currentDirKey))
                {
                    string? parent = null;
                    try { parent = Directory.GetParent(currentDirKey)?.FullName; } catch { parent = null; }
                    if (!string.IsNullOrWhiteSpace(parent) && tag.Equals(parent, StringComparison.OrdinalIgnoreCase))
                    {
                        // Going up: remember which child we came from in the OLD folder.
                        browserState.LastSelectedChildByDirectory[tag] = currentDirKey;
                    }
                    else
                    {
                        // Going down: remember last child navigated in CURRENT folder.
                        browserState.LastSelectedChildByDirectory[currentDirKey] = tag;
                    }
                }
            }
            catch { }
            NavigateTo(tag);
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
        if (e.KeyCode == Keys.Back)
        {
            NavigateUp();
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
        if (e.KeyCode == Keys.F5)
        {
            RefreshList();
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
        // Ctrl+A select all (files + folders)
        if (e.Control && e.KeyCode == Keys.A)
        {
            try
            {
                list.BeginUpdate();
                // The up row is matched here by an exact, case-sensitive comparison of its type
                // column rather than through IsUpRow. Every other row is selected, and the up row
                // keeps whatever selection it already had.
                foreach (ListViewItem it in list.Items)
                {
                    try
                    {
                        if (it.SubItems.Count > 2 && it.SubItems[2].Text == owner.T("Нагоре")) continue;
                    }
                    catch { }
                    it.Selected = true;
                }
            }
            catch { }
            finally
            {
                try { list.EndUpdate(); } catch { }
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
    }
    internal void SelectAllClicked(object? s, EventArgs e)
    {
        // Select all visible rows (files + folders), skipping the ".. Нагоре" row
        // (same behavior as Ctrl+A).
        try
        {
            list.BeginUpdate();
            foreach (ListViewItem it in list.Items)
            {
                try
                {
                    if (it.SubItems.Count > 2 && it.SubItems[2].Text == owner.T("Нагоре")) continue;
                }
                catch { }
                it.Selected = true;
            }
        }
        catch { }
        finally
        {
            try { list.EndUpdate(); } catch { }
        }
    }

    /// <summary>
    /// Lets F5 refresh the list when the key event comes from the pane rather than the list; other
    /// keys are untouched.
    /// </summary>
    internal void PaneKeyDown(object? s, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F5)
        {
            RefreshList();
            e.Handled = true;
            e.SuppressKeyPress = true;
            return;
        }
    }
    /// <summary>
    /// All six date and time fields call the same owner method on every value change, so editing
    /// any one of them follows a single path.
    /// </summary>
    internal void MonthChanged(object? s, EventArgs e) => owner.SaveCustomFileDateSnapshotIfEnabled();
    internal void YearChanged(object? s, EventArgs e) => owner.SaveCustomFileDateSnapshotIfEnabled();
    internal void DayChanged(object? s, EventArgs e) => owner.SaveCustomFileDateSnapshotIfEnabled();
    internal void HourChanged(object? s, EventArgs e) => owner.SaveCustomFileDateSnapshotIfEnabled();
    internal void MinuteChanged(object? s, EventArgs e) => owner.SaveCustomFileDateSnapshotIfEnabled();
    internal void SecondChanged(object? s, EventArgs e) => owner.SaveCustomFileDateSnapshotIfEnabled();
}

}
}
