/*
 * Drives the file transfer tab: two browser panes feed a shared queue of copy items, a background
 * task copies them one after another, and several update methods show the progress on the UI
 * thread. The queue, its file counters and the current index are guarded by fileTransferLock; the
 * UI and save methods copy the list under the lock and work on that snapshot outside it.
 * StartFileTransfer loads the saved queue first and then starts ProcessFileTransferQueueAsync with
 * a fresh cancellation token, while pausing resets fileTransferPauseEvent, which the worker waits
 * on before each item and each chunk. The queue is written to a JSON file after each status change
 * and, inside a file's copy loop, at most once a second, so a later run of the program can pick it
 * up again.
 */
using System.Text.Json.Nodes;
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using DrawingIcon = System.Drawing.Icon;

namespace MyMultiTool
{
    public partial class MainForm
    {
        /// <summary>
        /// Counts distinct tasks in a snapshot of the queue and writes them, with the total and
        /// remaining file counters, into the status bar. The worker calls it too, so the inner
        /// UpdateText is posted to the UI thread whenever the caller is on another thread.
        /// </summary>
        private void UpdateFileTransferQueueStats()
        {
            void UpdateText()
            {
                List<FileTransferQueueItem> snap;
                int total, remaining;
                lock (fileTransferLock)
                {
                    snap = new List<FileTransferQueueItem>(fileTransferQueue);
                    total = fileTransferTotalFiles;
                    remaining = fileTransferRemainingFiles;
                }
                // Case-insensitive sets, so two items whose keys differ only in letter case count
                // as one task.
                var allTasks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var remainingTasks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var it in snap)
                {
                    // Folder items share their GroupId; an item without one falls back to
                    // GroupRoot, and a loose file to its source folder. Two single files picked
                    // from the same folder therefore make one task, and a folder of 300 files
                    // makes one task through its GroupId.
                    string taskKey = string.IsNullOrWhiteSpace(it.GroupId)
                        ? (string.IsNullOrWhiteSpace(it.GroupRoot) ? (Path.GetDirectoryName(it.SourcePath) ?? it.SourcePath) : it.GroupRoot)
                        : it.GroupId;
                    allTasks.Add(taskKey);
                    // A task stays remaining while any of its items is not Completed or Skipped,
                    // so Pending, InProgress and Error items all keep their task open.
                    if (it.Status != FileTransferStatus.Completed && it.Status != FileTransferStatus.Skipped)
                        remainingTasks.Add(taskKey);
                }
                // The first number is remainingTasks.Count, while total and remaining come from
                // the counters rather than the snapshot. Widths 5 and 6 right-align the numbers so
                // the text keeps its length as the counts change.
                if (fileTransferFilesValueLabel != null)
                    fileTransferFilesValueLabel.Text = TF("Папки: {0,5} Файлове: {1,6} Остават: {2,6}", remainingTasks.Count, total, remaining);
                // The folders label is emptied, since the combined text above already carries the
                // folder count.
                if (fileTransferFoldersValueLabel != null)
                    fileTransferFoldersValueLabel.Text = "";
                // The text just changed, so the right info panel is resized to fit it.
                UpdateFileTransferRightInfoWidth();
            }
            // BeginInvoke throws when the form has no window handle, so before the handle exists
            // the update runs on the calling thread instead.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(UpdateText));
            else
                UpdateText();
        }

        /// <summary>
        /// Switches between the browsing layout, with both panes above a 112 px queue strip, and
        /// the focus layout used during a run, where the panes are hidden and the queue panel fills
        /// the tab with its status bar and own scroll strip. It returns early when the controls are
        /// not built yet or the mode is already set, so repeated calls change nothing.
        /// </summary>
        private void SetFileTransferFocusMode(bool enabled)
        {
            if (fileTransferSplit == null || fileTransferQueuePanel == null)
                return;
            if (fileTransferFocusMode == enabled)
                return;
            fileTransferFocusMode = enabled;
            if (enabled)
            {
                fileTransferSplit.Visible = false;
                // With the split hidden, Fill lets the queue panel take the whole page.
                fileTransferQueuePanel.Dock = DockStyle.Fill;
                if (fileTransferStatusBar != null)
                {
                    fileTransferStatusBar.Visible = true;
                    // Both strips are made visible and raised in z-order within the queue panel.
                    fileTransferStatusBar.BringToFront();
                }
                if (fileTransferHScrollPanel != null)
                {
                    fileTransferHScrollPanel.Visible = true;
                    fileTransferHScrollPanel.BringToFront();
                }
                // The view is now wider, so the scroll range is recomputed at once.
                UpdateFileTransferHScrollBar();
            }
            else
            {
                fileTransferSplit.Visible = true;
                fileTransferQueuePanel.Dock = DockStyle.Bottom;
                // The height is set again because the Fill dock had stretched the panel to the
                // page height, and switching to Bottom keeps whatever height it has.
                fileTransferQueuePanel.Height = 112;
                if (fileTransferStatusBar != null)
                    fileTransferStatusBar.Visible = false;
                if (fileTransferHScrollPanel != null)
                    fileTransferHScrollPanel.Visible = false;
            }
        }

        /// <summary>
        /// Computes the overall percentage from bytes rather than from file counts, plus the time
        /// since the run started. It reposts itself to the UI thread when needed and is driven by
        /// the 500 ms timer and by the final refresh when that timer stops.
        /// </summary>
        private void UpdateFileTransferOverallProgressUI()
        {
            if (fileTransferOverallProgressBar == null || fileTransferElapsedLabel == null)
                return;
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new Action(UpdateFileTransferOverallProgressUI));
                return;
            }
            // The snapshot keeps the lock short; the file size lookups below touch the disk and
            // run outside it.
            List<FileTransferQueueItem> snapshot;
            lock (fileTransferLock)
            {
                snapshot = new List<FileTransferQueueItem>(fileTransferQueue);
            }
            long totalBytes = 0;
            long doneBytes = 0;
            double maxSpeed = 0d;
            foreach (var item in snapshot)
            {
                // TotalBytes is set by the worker when an item's copy begins, so a size of 0 makes
                // the source be measured on disk. A missing or unreadable source leaves it at 0,
                // and such an item adds nothing to either sum.
                long size = item.TotalBytes > 0 ? item.TotalBytes : 0;
                if (size == 0)
                {
                    try { if (File.Exists(item.SourcePath)) size = new FileInfo(item.SourcePath).Length; } catch { size = 0; }
                }
                long transferred = item.BytesTransferred > 0 ? item.BytesTransferred : 0;
                if (size > 0)
                {
                    totalBytes += size;
                    // Finished and skipped items count in full, the others count what they copied,
                    // capped at their size. Example: a done 100 MB file and a 300 MB file with 150
                    // MB copied give 250 of 400 MB.
                    if (item.Status == FileTransferStatus.Completed || item.Status == FileTransferStatus.Skipped)
                        doneBytes += size;
                    else
                        doneBytes += Math.Min(transferred, size);
                }
                if (item.Status == FileTransferStatus.InProgress && item.SpeedMBps > maxSpeed)
                    maxSpeed = item.SpeedMBps;
            }
            int overall = 0;
            if (totalBytes > 0)
            {
                // Continuing the example, 250 * 100.0 / 400 = 62.5, rounded away from zero to 63.
                // The clamp keeps the value inside the progress bar's 0..100 range, which setting
                // Value outside would throw on.
                overall = (int)Math.Round(doneBytes * 100.0 / totalBytes, MidpointRounding.AwayFromZero);
                overall = Math.Max(0, Math.Min(100, overall));
            }
            fileTransferOverallProgressBar.Value = overall;
            string elapsedText = "00:00:00";
            // DateTime.MinValue means no run has started since launch, so the label keeps
            // 00:00:00.
            if (fileTransferStartUtc != DateTime.MinValue)
            {
                var elapsed = DateTime.UtcNow - fileTransferStartUtc;
                // A clock set back during a run would give a negative span; it is shown as zero
                // instead.
                if (elapsed < TimeSpan.Zero) elapsed = TimeSpan.Zero;
                // TotalHours is used for the hours part, so a run longer than a day shows 26:05:00
                // rather than wrapping at 24.
                int hours = (int)elapsed.TotalHours;
                elapsedText = $"{hours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}";
            }
            fileTransferElapsedLabel.Text = elapsedText;
            UpdateFileTransferRightInfoWidth();
        }

        /// <summary>
        /// Mirrors the list view's horizontal scroll state on the separate HScrollBar shown in
        /// focus mode; the range is the sum of column widths minus the visible width.
        /// fileTransferHScrollUpdating is raised while the bar's values are set, so the Scroll
        /// handler ignores any event raised meanwhile and sends no message back to the view.
        /// </summary>
        private void UpdateFileTransferHScrollBar()
        {
            if (fileTransferQueueView == null || fileTransferHScrollBar == null || fileTransferHScrollPanel == null)
                return;
            // Handle is read below, and reading it before creation would create the window early.
            if (!fileTransferQueueView.IsHandleCreated)
                return;
            int totalWidth = 0;
            foreach (ColumnHeader col in fileTransferQueueView.Columns)
                totalWidth += col.Width;
            int clientWidth = Math.Max(0, fileTransferQueueView.ClientSize.Width);
            // Example: columns of 200 + 260 + 90 + 90 = 640 px in a 500 px client area give max
            // 140; a view wide enough for all columns gives 0, which disables the bar.
            int max = Math.Max(0, totalWidth - clientWidth);
            int pos = 0;
            try
            {
                pos = GetScrollPos(fileTransferQueueView.Handle, 0);
            }
            catch
            {
                // If the native call fails, the position this code last stored is used.
                pos = fileTransferHScrollPos;
            }
            // Clamped to 0..max, since the stored or reported position may lie outside the newly
            // computed range.
            pos = Math.Max(0, Math.Min(max, pos));
            fileTransferHScrollUpdating = true;
            try
            {
                // One page is the visible width, with a floor of 10 for a very narrow view.
                fileTransferHScrollBar.LargeChange = Math.Max(10, clientWidth);
                // A WinForms scroll bar's Value can reach only Maximum - LargeChange + 1, so
                // LargeChange - 1 is added to let the thumb reach max exactly: with max 140 and
                // LargeChange 500, Maximum is 639 and the highest Value is 140.
                fileTransferHScrollBar.Maximum = max > 0 ? max + (fileTransferHScrollBar.LargeChange - 1) : 0;
                fileTransferHScrollPos = pos;
                fileTransferHScrollBar.Value = fileTransferHScrollBar.Maximum > 0
                    ? Math.Min(fileTransferHScrollBar.Maximum, pos)
                    : 0;
                fileTransferHScrollBar.Enabled = max > 0;
                // Visibility follows the focus mode, so a resize while browsing does not show the
                // strip.
                fileTransferHScrollPanel.Visible = fileTransferFocusMode;
            }
            finally
            {
                fileTransferHScrollUpdating = false;
            }
        }

        /// <summary>
        /// Sizes the right-docked info panel to the wider of its two labels plus 6 px, so both the
        /// counts and the time fit while the folders label fills the space that remains. Measuring
        /// needs a handle, hence the early return; the panel's HandleCreated handler calls this
        /// again once one exists.
        /// </summary>
        private void UpdateFileTransferRightInfoWidth()
        {
            if (fileTransferRightInfoPanel == null || fileTransferFilesValueLabel == null || fileTransferElapsedLabel == null)
                return;
            if (!fileTransferRightInfoPanel.IsHandleCreated)
                return;
            int filesWidth = 0;
            int elapsedWidth = 0;
            try
            {
                // An unbounded proposed size with SingleLine measures the full one-line width;
                // NoPrefix keeps an ampersand from being read as a mnemonic marker, which would
                // shorten the measure.
                var filesSize = TextRenderer.MeasureText(
                    fileTransferFilesValueLabel.Text ?? "",
                    fileTransferFilesValueLabel.Font,
                    new Size(int.MaxValue, int.MaxValue),
                    TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
                filesWidth = filesSize.Width;
                var elapsedSize = TextRenderer.MeasureText(
                    fileTransferElapsedLabel.Text ?? "",
                    fileTransferElapsedLabel.Font,
                    new Size(int.MaxValue, int.MaxValue),
                    TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
                elapsedWidth = elapsedSize.Width;
            }
            catch { }
            int requiredWidth = Math.Max(filesWidth, elapsedWidth) + 6;
            if (requiredWidth < 1) requiredWidth = 1;
            if (fileTransferRightInfoPanel.Width != requiredWidth)
                fileTransferRightInfoPanel.Width = requiredWidth;
        }
        /// <summary>
        /// Called from the worker thread; Invoke blocks it until the user answers on the UI thread,
        /// so the copy waits for the choice. The nested call runs on the UI thread, where
        /// InvokeRequired is false and the dialog is shown.
        /// </summary>
        private FileResumeChoice AskResumeChoice(string sourcePath, string destinationPath, long existingBytes, long totalBytes)
        {
            if (InvokeRequired)
            {
                return (FileResumeChoice)Invoke(new Func<FileResumeChoice>(() =>
                    AskResumeChoice(sourcePath, destinationPath, existingBytes, totalBytes)));
            }

            return ShowResumeChoiceDialog(sourcePath, destinationPath, existingBytes, totalBytes);
        }


        /// <summary>
        /// Builds a fixed three-button dialog for one partly copied file and maps its result to a
        /// choice: Yes is Continue, No is Restart, and any other result, including closing the
        /// window, is Skip.
        /// </summary>
        private FileResumeChoice ShowResumeChoiceDialog(string sourcePath, string destinationPath, long existingBytes, long totalBytes)
        {
            var fileName = Path.GetFileName(destinationPath);
            using (var form = new Form())
            {
                form.Text = T("File Transfer");
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;

                form.BackColor = SystemColors.Control;
                form.ForeColor = SystemColors.ControlText;
                form.Font = SystemFonts.MessageBoxFont;

                // The label and the three 120 px buttons are placed by hand inside this fixed 420
                // x 170 client area.
                form.ClientSize = new System.Drawing.Size(420, 170);

                var lbl = new Label
                {
                    Text = TF("Файлът вече съществува частично:\n\n{0}\n\nИма: {1} байта\nОбщо: {2} байта",
                        fileName, existingBytes, totalBytes),
                    Location = new System.Drawing.Point(15, 15),
                    Size = new System.Drawing.Size(390, 100),

                    Font = form.Font,

                    ForeColor = form.ForeColor
                };

                var btnContinue = new Button { Text = T("Продължи"), DialogResult = DialogResult.Yes, Location = new System.Drawing.Point(15, 125), Size = new System.Drawing.Size(120, 28) };
                var btnRestart = new Button { Text = T("Отначало"), DialogResult = DialogResult.No, Location = new System.Drawing.Point(150, 125), Size = new System.Drawing.Size(120, 28) };
                var btnSkip = new Button { Text = T("Пропусни"), DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(285, 125), Size = new System.Drawing.Size(120, 28) };

                // Enter picks Continue and Esc picks Skip.
                form.AcceptButton = btnContinue;
                form.CancelButton = btnSkip;

                form.Controls.Add(lbl);
                form.Controls.Add(btnContinue);
                form.Controls.Add(btnRestart);
                form.Controls.Add(btnSkip);

                // Owned by the main form, so CenterParent places it over that window and it stays
                // modal to it.
                var dr = form.ShowDialog(this);
                if (dr == DialogResult.Yes) return FileResumeChoice.Continue;
                if (dr == DialogResult.No) return FileResumeChoice.Restart;
                return FileResumeChoice.Skip;
            }
        }

        /// <summary>
        /// Decides whether the partial destination is a prefix of the source by comparing two
        /// samples of the existing length: the first up to 64 KB and the last 64 KB. Only those
        /// ranges are read, so the check takes about the same time for any file size. A failure to
        /// open or read either file returns false, and the caller then restarts the copy from zero.
        /// </summary>
        private bool IsResumeSafe(string sourcePath, string destinationPath, long existingBytes)
        {
            try
            {
                // Both streams are disposed before the caller reopens the destination for writing
                // with FileShare.None.
                using (var src = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read, 64 * 1024, FileOptions.SequentialScan))
                using (var dst = new FileStream(destinationPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 64 * 1024, FileOptions.SequentialScan))
                {
                    if (existingBytes <= 0) return true;
                    // A file shorter than the claimed prefix cannot contain it.
                    if (dst.Length < existingBytes) return false;
                    if (src.Length < existingBytes) return false;

                    // prefix check (first up-to 64KB that exists in both)
                    long prefixLen = Math.Min(existingBytes, 64 * 1024);
                    if (!CompareFileRange(src, dst, offset: 0, length: prefixLen))
                        return false;

                    // suffix check (last 64KB of the existing bytes)
                    if (existingBytes > 64 * 1024)
                    {
                        // Example: 1,000,000 existing bytes give start 934,464, so bytes 934,464
                        // to 999,999 are compared; for 64 KB or less the prefix sample already
                        // covers every byte.
                        long start = existingBytes - (64 * 1024);
                        if (!CompareFileRange(src, dst, offset: start, length: 64 * 1024))
                            return false;
                    }

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares length bytes of two streams from the same offset in 32 KB chunks and moves both
        /// stream positions. Unequal reads or a read of 0 count as a mismatch, so a range that runs
        /// past the end of either file returns false.
        /// </summary>
        private static bool CompareFileRange(FileStream a, FileStream b, long offset, long length)
        {
            if (length <= 0) return true;

            a.Seek(offset, SeekOrigin.Begin);
            b.Seek(offset, SeekOrigin.Begin);

            const int bufSize = 32 * 1024;
            var bufA = new byte[bufSize];
            var bufB = new byte[bufSize];

            long remaining = length;
            while (remaining > 0)
            {
                // The value is bounded by bufSize, so the cast to int is lossless even for long
                // ranges.
                int toRead = (int)Math.Min(remaining, bufSize);
                int readA = a.Read(bufA, 0, toRead);
                int readB = b.Read(bufB, 0, toRead);
                if (readA != readB) return false;
                if (readA <= 0) return false;

                for (int i = 0; i < readA; i++)
                    if (bufA[i] != bufB[i]) return false;

                remaining -= readA;
            }

            return true;
        }

        /// <summary>
        /// Runs on the UI thread: loads the saved queue on first use, refuses an empty queue, then
        /// sets the run state and hands the work to a thread pool task. fileTransferRunning is
        /// checked and set here, on the UI thread, so a second start before the task begins is
        /// refused.
        /// </summary>
        private void StartFileTransfer()
        {
            if (fileTransferRunning)
                return;
            LoadFileTransferStateIfNeeded();
            lock (fileTransferLock)
            {
                if (fileTransferQueue.Count == 0)
                    return;
            }
            fileTransferRunning = true;
            // The start time feeds the elapsed label.
            fileTransferStartUtc = DateTime.UtcNow;
            // A new token source per run, because a cancelled source cannot be reset.
            fileTransferCts = new CancellationTokenSource();
            fileTransferPauseEvent.Set(); // не е паузирано
            if (fileTransferPauseMenuItem != null)
                fileTransferPauseMenuItem.Text = T("Пауза");
            // Start and Clear stay disabled until the worker's finally block turns them back on.
            SetFileTransferButtons(start: false, stop: true, pause: true, clear: false);
            SetFileTransferFocusMode(true);
            UpdateFileTransferQueueStats();
            EnsureFileTransferUiTimerRunning(true);
            // The returned task is not awaited; the worker's finally block restores the buttons
            // and UI when it ends.
            Task.Run(() => ProcessFileTransferQueueAsync(fileTransferCts.Token));
        }

        /// <summary>
        /// Only requests cancellation: the worker sees it at its next token check, pause wait or
        /// awaited read or write, and its finally block resets fileTransferRunning and the buttons.
        /// A paused worker is released too, as its Wait calls take the token. The layout and the
        /// timer are switched back at once.
        /// </summary>
        private void StopFileTransfer()
        {
            fileTransferCts?.Cancel();
            SetFileTransferFocusMode(false);
            EnsureFileTransferUiTimerRunning(false);
        }

        /// <summary>
        /// A pause takes effect at the worker's next wait, before the next item or after a chunk
        /// has been read; that chunk is held and written after resume.
        /// </summary>
        private void TogglePauseFileTransfer()
        {
            if (!fileTransferRunning)
                return;
            if (fileTransferPauseEvent.IsSet)
            {
                // Пауза: блокирай Event
                fileTransferPauseEvent.Reset();
                if (fileTransferPauseMenuItem != null)
                    fileTransferPauseMenuItem.Text = T("Продължи");
            }
            else
            {
                // Възобнови: отблокирай Event
                fileTransferPauseEvent.Set();
                if (fileTransferPauseMenuItem != null)
                    fileTransferPauseMenuItem.Text = T("Пауза");
            }
        }

        /// <summary>
        /// Walks the queue by index, rereading its length under the lock on each pass, so items
        /// added during a run are copied in that run and finished ones are passed over. Each item
        /// is copied from a byte offset, resumed or from zero, with its progress written back into
        /// the shared list under the lock, posted to the view and saved. A failing item is marked
        /// Error and the loop goes on; a stop ends the loop and leaves the statuses as they are.
        /// </summary>
        private async Task ProcessFileTransferQueueAsync(CancellationToken token)
        {
            bool shouldPlay = false;
            // Both throttle clocks live outside the item loop, so the 250 ms view and 1 s save
            // limits hold across file boundaries.
            DateTime lastSave = DateTime.UtcNow;
            DateTime lastUi = DateTime.UtcNow;
            try
            {
                for (int i = 0; ; i++)
                {
                    // Checked before each item, so a stop between files ends the loop without
                    // starting another.
                    token.ThrowIfCancellationRequested();
                    // Паузирай тук, преди да започнеш/продължиш работа
                    fileTransferPauseEvent.Wait(token);
                    FileTransferQueueItem item;
                    lock (fileTransferLock)
                    {
                        // The end of the queue is the normal way out of the loop.
                        if (i >= fileTransferQueue.Count)
                            break;
                        item = fileTransferQueue[i];
                    }

                    // Пропускай само completed или skipped
                    if (item.Status == FileTransferStatus.Completed || item.Status == FileTransferStatus.Skipped)
                        continue;

                    // An item left as Error, Pending or InProgress by an earlier run is tried
                    // again here.
                    item.Status = FileTransferStatus.InProgress;
                    item.LastError = "";
                    lock (fileTransferLock)
                    {
                        // The current index lets the view scroll to the running item.
                        fileTransferCurrentIndex = i;
                        if (i < fileTransferQueue.Count)
                            fileTransferQueue[i] = item;
                    }
                    // BeginInvoke posts the refresh without waiting for the UI thread.
                    BeginInvoke(new Action(UpdateFileTransferQueueView));
                    SaveFileTransferState();

                    try
                    {
                        // A missing source marks the item Error and the run goes on; the remaining
                        // counter is not lowered for errors.
                        if (!File.Exists(item.SourcePath))
                        {
                            item.Status = FileTransferStatus.Error;
                            item.LastError = "Липсващ източник";
                            lock (fileTransferLock)
                            {
                                if (i < fileTransferQueue.Count)
                                    fileTransferQueue[i] = item;
                            }
                            BeginInvoke(new Action(UpdateFileTransferQueueView));
                            continue;
                        }

                        // When GetDirectoryName returns null, Application.StartupPath is used.
                        // CreateDirectory does nothing for an existing folder and builds all
                        // missing parents otherwise.
                        var destDir = Path.GetDirectoryName(item.DestinationPath) ?? Application.StartupPath;
                        Directory.CreateDirectory(destDir);

                        // The size is read fresh from the source, so a file that changed after it
                        // was queued is copied at its current length.
                        var total = new FileInfo(item.SourcePath).Length;
                        item.TotalBytes = total;

                        long offset = 0;
                        FileMode mode = FileMode.Create;

                        // Three cases for an existing destination: non-empty and shorter asks for
                        // a choice; equal length is taken as done without comparing content; empty
                        // or longer is overwritten from zero.
                        if (File.Exists(item.DestinationPath))
                        {
                            var existing = new FileInfo(item.DestinationPath).Length;
                            if (existing > 0 && existing < total)
                            {
                                // A set fileTransferDefaultResumeChoice answers for every partial
                                // file without a dialog; otherwise the worker blocks on the UI
                                // dialog.
                                var choice = fileTransferDefaultResumeChoice ?? AskResumeChoice(item.SourcePath, item.DestinationPath, existing, total);
                                if (choice == FileResumeChoice.Skip)
                                {
                                    item.Status = FileTransferStatus.Skipped;
                                    lock (fileTransferLock)
                                    {
                                        // The status is read from the list, not from item, which
                                        // was already changed; the counter drops only if the
                                        // stored item was not yet finished, so one item lowers it
                                        // at most once.
                                        var currentStatus = fileTransferQueue[i].Status;
                                        if (currentStatus != FileTransferStatus.Completed && currentStatus != FileTransferStatus.Skipped)
                                            fileTransferRemainingFiles = Math.Max(0, fileTransferRemainingFiles - 1);
                                        if (i < fileTransferQueue.Count)
                                            fileTransferQueue[i] = item;
                                    }
                                    BeginInvoke(new Action(UpdateFileTransferQueueView));
                                    SaveFileTransferState();
                                    UpdateFileTransferQueueStats();
                                    RequestFileTransferBrowserRefresh();
                                    continue;
                                }

                                if (choice == FileResumeChoice.Restart)
                                {
                                    offset = 0;
                                    mode = FileMode.Create;
                                }
                                else
                                {
                                    // Continue is honoured only when the sampled bytes match; on a
                                    // mismatch the file is rewritten from zero without asking
                                    // again.
                                    if (IsResumeSafe(item.SourcePath, item.DestinationPath, existing))
                                    {
                                        offset = existing;
                                        // Open keeps the existing bytes, where Create would
                                        // truncate the file to zero.
                                        mode = FileMode.Open;
                                    }
                                    else
                                    {
                                        offset = 0;
                                        mode = FileMode.Create;
                                    }
                                }
                            }
                            else if (existing == total)
                            {
                                // An equal-length file is taken as already copied; with the
                                // same-time option on, the source times are still copied so the
                                // result looks like a fresh copy.
                                if (fileTransferSameDateTimeEnabled)
                                {
                                    try { CopyFileTransferFileTimes(item.SourcePath, item.DestinationPath); } catch { }
                                }
                                item.BytesTransferred = total;
                                item.Status = FileTransferStatus.Completed;
                                lock (fileTransferLock)
                                {
                                    var currentStatus = fileTransferQueue[i].Status;
                                    if (currentStatus != FileTransferStatus.Completed && currentStatus != FileTransferStatus.Skipped)
                                        fileTransferRemainingFiles = Math.Max(0, fileTransferRemainingFiles - 1);
                                    if (i < fileTransferQueue.Count)
                                        fileTransferQueue[i] = item;
                                }
                                BeginInvoke(new Action(UpdateFileTransferQueueView));
                                SaveFileTransferState();
                                UpdateFileTransferQueueStats();
                                RequestFileTransferBrowserRefresh();
                                continue;
                            }
                            else
                            {
                                offset = 0;
                                mode = FileMode.Create;
                            }
                        }

                        // Progress starts at the resume offset, so a resumed 1000 MB file with 400
                        // MB present shows 40% at once.
                        item.BytesTransferred = offset;
                        lock (fileTransferLock)
                        {
                            if (i < fileTransferQueue.Count)
                                fileTransferQueue[i] = item;
                        }
                        BeginInvoke(new Action(UpdateFileTransferQueueView));
                        SaveFileTransferState();

                        // --- ACTIVE SPEED: use bytes only during active transfer phase ---
                        DateTime speedLastTime = DateTime.UtcNow;
                        // Speed is measured from this point, so the resumed bytes do not inflate
                        // the first reading.
                        long speedLastBytes = item.BytesTransferred;

                        const int BufferSize = 1024 * 1024;
                        // Asynchronous 1 MB streams serve the ReadAsync and WriteAsync calls
                        // below; FileShare.None on the destination stops other opens while it is
                        // written.
                        using (var source = new FileStream(item.SourcePath, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize, FileOptions.Asynchronous | FileOptions.SequentialScan))
                        using (var dest = new FileStream(item.DestinationPath, mode, FileAccess.Write, FileShare.None, BufferSize, FileOptions.Asynchronous | FileOptions.SequentialScan))
                        {
                            // With Open, the length is set to the offset so the file ends exactly
                            // where the copy resumes, even if it grew after it was measured.
                            if (mode == FileMode.Open)
                                dest.SetLength(offset);

                            if (offset > 0)
                            {
                                // Both streams move to the offset, so the copy writes only the
                                // missing tail.
                                source.Seek(offset, SeekOrigin.Begin);
                                dest.Seek(offset, SeekOrigin.Begin);
                            }

                            var buffer = new byte[BufferSize];
                            int read;
                            // ReadAsync returns 0 at the end of the source; the token aborts a
                            // pending read or write on stop.
                            while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                // Pausing here holds the chunk already read until resume, so no
                                // read bytes are dropped.
                                fileTransferPauseEvent.Wait(token);
                                await dest.WriteAsync(buffer, 0, read, token);

                                item.BytesTransferred += read;

                                // --- Update speed and UI only every 0.5+ s using active bytes ---
                                var now = DateTime.UtcNow;
                                double elapsed = (now - speedLastTime).TotalSeconds;
                                if (elapsed >= 0.5)
                                {
                                    // Example: 60 MB copied in 0.6 s since the last sample gives
                                    // 60 / 0.6 = 100 MB/s. Between samples SpeedMBps keeps its
                                    // last value.
                                    long bytesSinceLast = item.BytesTransferred - speedLastBytes;
                                    item.SpeedMBps = elapsed > 0 ? (bytesSinceLast / 1024.0 / 1024.0) / elapsed : 0;
                                    speedLastTime = now;
                                    speedLastBytes = item.BytesTransferred;
                                }
                                // Written back after every chunk, so the overall bar, which reads
                                // the list, sees the live byte count.
                                lock (fileTransferLock)
                                {
                                    if (i < fileTransferQueue.Count)
                                        fileTransferQueue[i] = item;
                                }
                                // UI update at most every 250 ms
                                if ((now - lastUi).TotalMilliseconds >= 250)
                                {
                                    lastUi = now;
                                    BeginInvoke(new Action(UpdateFileTransferQueueView));
                                }
                                // throttle SaveFileTransferState
                                if ((now - lastSave).TotalMilliseconds >= 1000)
                                {
                                    lastSave = now;
                                    SaveFileTransferState();
                                }
                            }

                            // Flushed before measuring, so buffered bytes reach the file and count
                            // in the length check.
                            await dest.FlushAsync(token);

                            // Verify destination size matches source to ensure completion
                            long actualLen;
                            // An unreadable length becomes -1, which cannot equal total, so the
                            // check fails.
                            try { actualLen = new FileInfo(item.DestinationPath).Length; } catch { actualLen = -1; }
                            // The IOException lands in the inner catch, which marks the item Error
                            // with this message.
                            if (actualLen != total)
                                throw new IOException("Непълен запис на файла");

                            if (fileTransferSameDateTimeEnabled)
                            {
                                try { CopyFileTransferFileTimes(item.SourcePath, item.DestinationPath); } catch { }
                            }
                            item.Status = FileTransferStatus.Completed;
                            item.BytesTransferred = item.TotalBytes;
                            item.SpeedMBps = 0;
                            lock (fileTransferLock)
                            {
                                var currentStatus = fileTransferQueue[i].Status;
                                if (currentStatus != FileTransferStatus.Completed && currentStatus != FileTransferStatus.Skipped)
                                    fileTransferRemainingFiles = Math.Max(0, fileTransferRemainingFiles - 1);
                                if (i < fileTransferQueue.Count)
                                    fileTransferQueue[i] = item;
                            }
                            BeginInvoke(new Action(UpdateFileTransferQueueView));
                            SaveFileTransferState();
                            // This call marshals itself to the UI thread, unlike the view refresh,
                            // which is posted explicitly.
                            UpdateFileTransferQueueStats();
                            RequestFileTransferBrowserRefresh();
                        }
                    }
                    // A stop goes on to the outer catch, which leaves the statuses as they are.
                    catch (Exception ex) when (!(ex is OperationCanceledException))
                    {
                        // Other failures, such as I/O or access errors or the size check, mark
                        // only this item Error, and the loop moves on to the next index.
                        item.Status = FileTransferStatus.Error;
                        item.LastError = ex.Message;
                        lock (fileTransferLock)
                        {
                            if (i < fileTransferQueue.Count)
                                fileTransferQueue[i] = item;
                        }
                        BeginInvoke(new Action(UpdateFileTransferQueueView));
                        SaveFileTransferState();
                    }
                }
            }
            catch
            {
                // Cancel or error: do not change statuses, just fall to finally
            }
            finally
            {
                shouldPlay = false;
                bool postApplyTimes = false;
                // Звукът "Processing Complete" само когато е завършено реално (не при cancel)
                if (!token.IsCancellationRequested)
                {
                    // A real finish means no item is Pending, InProgress or Error; the sound also
                    // needs at least one Completed item, so a run where everything was skipped
                    // stays silent.
                    lock (fileTransferLock)
                    {
                        bool hasPending = false;
                        bool hasInProgress = false;
                        bool hasError = false;
                        bool hasCompleted = false;
                        foreach (var it in fileTransferQueue)
                        {
                            if (it.Status == FileTransferStatus.Pending) hasPending = true;
                            if (it.Status == FileTransferStatus.InProgress) hasInProgress = true;
                            if (it.Status == FileTransferStatus.Error) hasError = true;
                            if (it.Status == FileTransferStatus.Completed) hasCompleted = true;
                        }
                        if (!hasPending && !hasInProgress && !hasError && hasCompleted) {
                            shouldPlay = true;
                        }
                        // Folder times are applied only after a full run, because writing files
                        // into a folder changes its last write time again.
                        if (!hasPending && !hasInProgress && !hasError && fileTransferSameDateTimeEnabled) {
                            postApplyTimes = true;
                        }
                    }
                }
                if (postApplyTimes) {
                    // Runs on the worker thread; a failure here does not stop the cleanup below.
                    try { ApplyFileTransferDirectoryTimes(); } catch { }
                }
                // При прекъсване: НЕ пипай статуси на потенциални записи, само нулирай running и current index
                fileTransferRunning = false;
                // -1 means no item is current, so the view stops scrolling to one.
                lock (fileTransferLock) { fileTransferCurrentIndex = -1; }
                // Обновявай UI-то в main thread context
                BeginInvoke(new Action(() =>
                {
                    // Buttons and the Pause text are reset on the UI thread, whichever way the run
                    // ended.
                    SetFileTransferButtons(start: true, stop: false, pause: false, clear: true);
                    if (fileTransferPauseMenuItem != null)
                        fileTransferPauseMenuItem.Text = T("Пауза");
                    if (shouldPlay)
                        PlayTransferCompleteSound();
                    UpdateFileTransferQueueStats();
                    RequestFileTransferBrowserRefresh();
                    // Also covers a run that ended by itself, where StopFileTransfer was never
                    // called to stop the timer.
                    EnsureFileTransferUiTimerRunning(false);
                }));
            }
        }

        /// <summary>
        /// Copies the creation, write and access times from source to destination in local time;
        /// any failure throws to the caller, and every caller in this code ignores it.
        /// </summary>
        private void CopyFileTransferFileTimes(string sourcePath, string destinationPath)
        {
            var ct = File.GetCreationTime(sourcePath);
            var wt = File.GetLastWriteTime(sourcePath);
            var at = File.GetLastAccessTime(sourcePath);
            File.SetCreationTime(destinationPath, ct);
            File.SetLastWriteTime(destinationPath, wt);
            File.SetLastAccessTime(destinationPath, at);
        }

        /// <summary>
        /// True while the queue fills the tab; UpdateFileTransferHScrollBar reads it to decide
        /// whether the scroll strip shows.
        /// </summary>
        private bool fileTransferFocusMode;
        /// <summary>
        /// volatile because the worker's finally block writes it while the UI thread reads it in
        /// Start, the pause toggle and the browser refresh throttle.
        /// </summary>
        private volatile bool fileTransferRunning;
        private CancellationTokenSource? fileTransferCts;
        /// <summary>
        /// total counts every item added or loaded since launch, and remaining drops once for each
        /// item that becomes Completed or Skipped; in this code both change under fileTransferLock.
        /// </summary>
        private int fileTransferTotalFiles;
        private int fileTransferRemainingFiles;
        /// <summary>
        /// Null means the user is asked for each partly copied file; set from Качване, for this
        /// session only.
        /// </summary>
        private FileResumeChoice? fileTransferDefaultResumeChoice;
        /// <summary>
        /// Set before the read, so a failed or empty load is not tried again.
        /// </summary>
        private bool fileTransferStateLoaded;

        /// <summary>
        /// SetFileTransferButtons and the pause text refresher use these without a null check, so
        /// they must exist before a run starts or the language changes.
        /// </summary>
        private ToolStripMenuItem fileTransferStartMenuItem;
        private ToolStripMenuItem fileTransferPauseMenuItem;
        private ToolStripMenuItem fileTransferStopMenuItem;
        private ToolStripMenuItem fileTransferClearMenuItem;
        private ToolStripMenuItem fileTransferCloseMenuItem;
        private ToolStripMenuItem fileTransferUploadMenuItem;
        private ToolStripMenuItem fileTransferUploadContinueMenuItem;
        private ToolStripMenuItem fileTransferUploadRestartMenuItem;
        private ToolStripMenuItem fileTransferUploadSkipMenuItem;
        private ToolStripMenuItem fileTransferUploadSameDateTimeMenuItem;

        private SplitContainer? fileTransferSplit;
        private FilePaneContext? fileTransferLeftPane;
        private FilePaneContext? fileTransferRightPane;
        private Panel? fileTransferQueuePanel;
        private ListView? fileTransferQueueView;
        private Panel? fileTransferHScrollPanel;
        private HScrollBar? fileTransferHScrollBar;
        /// <summary>
        /// The scroll position this code last knew, in pixels; the Scroll handler turns the change
        /// from it into a scroll delta.
        /// </summary>
        private int fileTransferHScrollPos;
        /// <summary>
        /// True while UpdateFileTransferHScrollBar sets the bar's values.
        /// </summary>
        private bool fileTransferHScrollUpdating;
        private Panel? fileTransferStatusBar;
        private ProgressBar? fileTransferOverallProgressBar;
        private Label? fileTransferFoldersValueLabel;
        private Panel? fileTransferRightInfoPanel;
        private Label? fileTransferFilesValueLabel;
        private Label? fileTransferElapsedLabel;
        /// <summary>
        /// Created on first use by EnsureFileTransferUiTimerRunning.
        /// </summary>
        private System.Windows.Forms.Timer? fileTransferUiTimer;
        /// <summary>
        /// Stays null when the sound cannot be loaded; PlayTransferCompleteSound then does nothing.
        /// </summary>
        private System.Media.SoundPlayer? transferCompleteSound;

        /// <summary>
        /// Win32 SendMessage, used here to scroll the queue view by a pixel delta.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Builds the tab: a vertical split with two file panes, and under it the queue panel with
        /// the list view, the focus-mode scroll strip and the status bar. Each control is also
        /// stored in its field for the update methods, and refreshers are registered for the texts
        /// that change with the language.
        /// </summary>
        private TabPage CreateFileTransferTab()
        {
            var page = new TabPage(T("File Transfer")) { BackColor = Color.FromArgb(45, 45, 45), Name = "FileTransfer" };
            RegisterLocalizedText(page, "File Transfer");

            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Vertical, SplitterWidth = 6, BackColor = Color.FromArgb(45, 45, 45) };
            split.SizeChanged += (s, e) =>
            {
                // Keeps the splitter centred: a width of 806 gives (806 - 6) / 2 = 400.
                // SplitterDistance throws for a value outside the allowed range, which can happen
                // while the control is still very small, hence the try.
                try { split.SplitterDistance = Math.Max(split.Panel1MinSize, (split.Width - split.SplitterWidth) / 2); } catch { }
            };
            var left = CreateFilePane(split.Panel1);
            var right = CreateFilePane(split.Panel2);
            // Each pane copies into the folder the other one shows.
            left.otherPathGetter = () => right.state.CurrentPath;
            right.otherPathGetter = () => left.state.CurrentPath;
            fileTransferSplit = split;
            fileTransferLeftPane = left;
            fileTransferRightPane = right;
            // The rows' type texts ("Папка", "Нагоре") are written when a pane is listed, and
            // IsUpRow compares with the current language, so a language change relists both. The
            // first run of the refreshers at the end of construction fills the panes.
            localizationRefreshers.Add(() =>
            {
                left.RefreshList();
                right.RefreshList();
            });

            // Starts in the browsing layout, at the 112 px height SetFileTransferFocusMode
            // restores.
            var queuePanel = new Panel { Dock = DockStyle.Bottom, Height = 112, BackColor = Color.FromArgb(45, 45, 45) };
            var view = new DoubleBufferedListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                BackColor = Color.FromArgb(60, 60, 60),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle
            };
            // The four columns match, by index 0 to 3, the four texts UpdateFileTransferQueueView
            // sets on each row.
            RegisterLocalizedColumn(view.Columns.Add(T("Файл"), 200), "Файл");
            RegisterLocalizedColumn(view.Columns.Add(T("Към"), 260), "Към");
            RegisterLocalizedColumn(view.Columns.Add(T("Прогрес"), 90), "Прогрес");
            RegisterLocalizedColumn(view.Columns.Add(T("Скорост"), 90), "Скорост");
            // Any change in view width or column widths changes the scroll range.
            view.SizeChanged += (s, e) => UpdateFileTransferHScrollBar();
            view.ColumnWidthChanged += (s, e) => UpdateFileTransferHScrollBar();

            // Hidden until focus mode; its height follows the system scroll bar height.
            var hScrollPanel = new Panel { Dock = DockStyle.Bottom, Height = SystemInformation.HorizontalScrollBarHeight, Visible = false };
            var hScrollBar = new HScrollBar { Dock = DockStyle.Fill };
            hScrollBar.Scroll += (s, e) =>
            {
                // Ignores events raised while UpdateFileTransferHScrollBar sets the bar.
                if (fileTransferHScrollUpdating)
                    return;
                // LVM_SCROLL moves by a pixel delta, so the move is taken from the last position.
                int delta = e.NewValue - fileTransferHScrollPos;
                // Example: moving the thumb from 40 to 100 sends a delta of 60 px to the right and
                // stores 100.
                fileTransferHScrollPos = e.NewValue;
                try { SendMessage(view.Handle, 0x1014, (IntPtr)delta, IntPtr.Zero); } catch { }
            };
            hScrollPanel.Controls.Add(hScrollBar);

            var statusBar = new Panel { Dock = DockStyle.Bottom, Height = 40, BackColor = Color.FromArgb(45, 45, 45), Visible = false, Padding = new Padding(4) };
            var progressBar = new ProgressBar { Dock = DockStyle.Left, Width = 220, Minimum = 0, Maximum = 100 };
            var foldersLabel = new Label { Dock = DockStyle.Fill, Text = T("Предстоящи папки:"), ForeColor = Color.LawnGreen, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
            RegisterLocalizedText(foldersLabel, "Предстоящи папки:");
            // One pixel wide at first; UpdateFileTransferRightInfoWidth sizes it to its labels
            // once a handle exists.
            var rightInfo = new Panel { Dock = DockStyle.Right, Width = 1 };
            var filesLabel = new Label { Dock = DockStyle.Top, Height = 16, ForeColor = Color.LawnGreen, TextAlign = ContentAlignment.MiddleRight };
            var elapsedLabel = new Label { Dock = DockStyle.Fill, Text = "00:00:00", ForeColor = Color.LawnGreen, TextAlign = ContentAlignment.MiddleRight };
            rightInfo.Controls.Add(elapsedLabel);
            // filesLabel, added last, docks Top first, so the file counts sit above the time,
            // which fills the rest.
            rightInfo.Controls.Add(filesLabel);
            statusBar.Controls.Add(foldersLabel);
            statusBar.Controls.Add(progressBar);
            // The info panel docks right and the progress bar left before the folders label fills
            // the middle.
            statusBar.Controls.Add(rightInfo);

            queuePanel.Controls.Add(view);
            queuePanel.Controls.Add(hScrollPanel);
            // statusBar takes the very bottom, the scroll strip sits above it, and the view fills
            // the rest.
            queuePanel.Controls.Add(statusBar);

            fileTransferQueuePanel = queuePanel;
            fileTransferQueueView = view;
            fileTransferHScrollPanel = hScrollPanel;
            fileTransferHScrollBar = hScrollBar;
            fileTransferStatusBar = statusBar;
            fileTransferOverallProgressBar = progressBar;
            fileTransferFoldersValueLabel = foldersLabel;
            fileTransferRightInfoPanel = rightInfo;
            fileTransferFilesValueLabel = filesLabel;
            fileTransferElapsedLabel = elapsedLabel;
            // Measuring text needs a handle, so the width is fitted once the panel gets one.
            rightInfo.HandleCreated += (s, e) => UpdateFileTransferRightInfoWidth();
            // The stats text is rebuilt when the language changes.
            localizationRefreshers.Add(UpdateFileTransferQueueStats);
            // The Pause item is not registered with the menu texts: its text follows the pause state.
            localizationRefreshers.Add(() =>
                fileTransferPauseMenuItem.Text = T(fileTransferRunning && !fileTransferPauseEvent.IsSet ? "Продължи" : "Пауза"));

            // Docking runs from the last added control backwards, so the queue takes its bottom
            // strip before the panes fill the rest.
            page.Controls.Add(split);
            page.Controls.Add(queuePanel);
            return page;
        }

        /// <summary>
        /// Builds one pane: a path row with a drop-down and an up button, the file list with a ".."
        /// label over it as its up row, and a button bar. All event handlers live on the
        /// FilePaneContext, which also holds the pane's browser state, created here with the root
        /// of the drive the program runs from.
        /// </summary>
        private FilePaneContext CreateFilePane(Control host)
        {
            var pane = new FilePaneContext();
            pane.state = new FileBrowserState(Path.GetPathRoot(AppContext.BaseDirectory) ?? AppContext.BaseDirectory);
            pane.panel = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(45, 45, 45) };

            var pathPanel = new Panel { Dock = DockStyle.Top, Height = 30, Padding = new Padding(2, 4, 2, 2) };
            // Owner-drawn with fixed rows, so PathComboDrawItem paints every entry.
            pane.pathCombo = new ComboBox
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                DrawMode = DrawMode.OwnerDrawFixed,
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(60, 60, 60),
                ForeColor = Color.White
            };
            var upBtn = new Button { Text = "▲", Dock = DockStyle.Left, Width = 30, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White };
            pathPanel.Controls.Add(pane.pathCombo);
            // The up button, added last, docks Left first and the combo fills the rest.
            pathPanel.Controls.Add(upBtn);

            var buttonBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, Padding = new Padding(0, 3, 0, 0) };
            var transferBtn = new Button { Text = T("Transfer"), Size = new Size(100, 28), FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(52, 152, 219) };
            var addBtn = new Button { Text = T("Добави"), Size = new Size(100, 28), FlatStyle = FlatStyle.Flat, BackColor = Color.DarkSlateBlue };
            var selectAllBtn = new Button { Text = T("Избери всички"), Size = new Size(120, 28), FlatStyle = FlatStyle.Flat, BackColor = Color.DarkSlateBlue };
            RegisterLocalizedText(transferBtn, "Transfer");
            RegisterLocalizedText(addBtn, "Добави");
            RegisterLocalizedText(selectAllBtn, "Избери всички");
            buttonBar.Controls.AddRange(new Control[] { transferBtn, addBtn, selectAllBtn });

            var list = new DoubleBufferedListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = true,
                HideSelection = false,
                BackColor = Color.FromArgb(60, 60, 60),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                // A 1 px wide image list fixes the row height, so the up overlay matches row 0.
                SmallImageList = new ImageList { ImageSize = new Size(1, 20) }
            };
            RegisterLocalizedColumn(list.Columns.Add(T("Име"), 80), "Име");
            RegisterLocalizedColumn(list.Columns.Add(T("Размер"), 80), "Размер");
            RegisterLocalizedColumn(list.Columns.Add(T("Тип"), 80), "Тип");
            RegisterLocalizedColumn(list.Columns.Add(T("Date modified"), 120), "Date modified");
            pane.list = list;
            pane.upOverlay = new Label
            {
                Height = 20,
                Text = "..",
                BackColor = list.BackColor,
                ForeColor = list.ForeColor,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                Padding = new Padding(4, 0, 0, 0)
            };
            // The overlay is a child control of the list, drawn over its rows; clicking it acts
            // like the up button.
            list.Controls.Add(pane.upOverlay);
            pane.listContext = new FileDatesTabContext { owner = this, list = list, upOverlay = pane.upOverlay };
            // IsUpRow is passed so the sorter can tell the up row apart from file rows.
            pane.sortController = AttachFileBrowserTriStateSorting(list, pane.listContext.IsUpRow);

            pane.pathCombo.DrawItem += pane.PathComboDrawItem;
            pane.pathCombo.DropDown += pane.PathComboDropDown;
            pane.pathCombo.SelectedIndexChanged += pane.PathComboSelectionChanged;
            upBtn.Click += pane.UpButtonClicked;
            pane.upOverlay.Click += pane.UpButtonClicked;
            transferBtn.Click += pane.CopyAndStartClicked;
            addBtn.Click += pane.AddToQueueClicked;
            selectAllBtn.Click += pane.SelectAllClicked;
            list.MouseClick += pane.ListMouseClick;
            list.MouseDown += pane.ListMouseDown;
            list.DoubleClick += pane.ListDoubleClick;
            list.KeyDown += pane.ListKeyDown;
            list.Resize += pane.ListResized;
            // ListResized also runs on HandleCreated, so the layout is set once before any resize.
            list.HandleCreated += pane.ListResized;
            list.ColumnWidthChanged += pane.ListColumnWidthChanged;

            pane.panel.Controls.Add(list);
            pane.panel.Controls.Add(buttonBar);
            // Added in reverse of docking: the path row goes on top, the button bar at the bottom,
            // and the list fills the middle.
            pane.panel.Controls.Add(pathPanel);
            host.Controls.Add(pane.panel);
            return pane;
        }

        /// <summary>
        /// A file becomes one item into the destination folder. A folder becomes one item per file
        /// below it, its tree recreated under destination\folder name, all sharing a GroupId with
        /// GroupRoot the source folder.
        /// </summary>
        private List<FileTransferQueueItem> BuildQueueItems(List<string> sources, string destinationFolder)
        {
            var items = new List<FileTransferQueueItem>();
            foreach (var source in sources)
            {
                // A path that is neither a file nor a folder, for example one deleted after it was
                // selected, is dropped without notice.
                if (File.Exists(source))
                {
                    items.Add(NewQueueItem(source, Path.Combine(destinationFolder, Path.GetFileName(source)), "", ""));
                }
                else if (Directory.Exists(source))
                {
                    // Trailing separators are removed so GetFileName yields the folder name:
                    // C:\Photos\ becomes C:\Photos, whose copy goes to D:\Backup\Photos.
                    var root = source.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    var destRoot = Path.Combine(destinationFolder, Path.GetFileName(root));
                    // A fresh id per added folder, so adding the same folder twice makes two tasks
                    // in the stats.
                    var groupId = Guid.NewGuid().ToString("N");
                    foreach (var file in EnumerateFilesRecursive(root))
                    {
                        // Example: root C:\Photos and file C:\Photos\Trip\a.jpg give relative
                        // Trip\a.jpg and destination D:\Backup\Photos\Trip\a.jpg.
                        var relative = file.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        items.Add(NewQueueItem(file, Path.Combine(destRoot, relative), groupId, root));
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Every new item starts Pending with no error; size and progress keep their defaults until
        /// the worker sets them.
        /// </summary>
        private static FileTransferQueueItem NewQueueItem(string source, string destination, string groupId, string groupRoot)
        {
            return new FileTransferQueueItem
            {
                SourcePath = source,
                DestinationPath = destination,
                GroupId = groupId,
                GroupRoot = groupRoot,
                Status = FileTransferStatus.Pending,
                LastError = ""
            };
        }

        /// <summary>
        /// Appends the items and raises both counters by their count under one lock, so the stats
        /// do not see a half-done update; then refreshes the view and stats and saves.
        /// UpdateFileTransferQueueView is called directly, so this must run on the UI thread.
        /// </summary>
        private void AddToFileTransferQueue(List<FileTransferQueueItem> items)
        {
            lock (fileTransferLock)
            {
                fileTransferQueue.AddRange(items);
                fileTransferTotalFiles += items.Count;
                fileTransferRemainingFiles += items.Count;
            }
            UpdateFileTransferQueueView();
            UpdateFileTransferQueueStats();
            SaveFileTransferState();
        }

        private string GetFileTransferStatePath()
        {
            // The state file sits beside the program, named by fileTransferStateFile.
            return Path.Combine(AppContext.BaseDirectory, fileTransferStateFile);
        }

        /// <summary>
        /// Runs on the worker thread as well as the UI thread; a write that collides with another
        /// is dropped, as the next save writes the whole queue again.
        /// </summary>
        private void SaveFileTransferState()
        {
            try
            {
                List<FileTransferQueueItem> snapshot;
                lock (fileTransferLock)
                {
                    snapshot = new List<FileTransferQueueItem>(fileTransferQueue);
                }
                // The whole queue is written each time, replacing the file's previous content.
                File.WriteAllText(GetFileTransferStatePath(), JsonSerializer.Serialize(snapshot));
            }
            catch { }
        }

        /// <summary>
        /// Reads the saved queue once per run of the program; after that the queue in memory is
        /// the truth, so a cleared queue is not read back.
        /// </summary>
        private void LoadFileTransferStateIfNeeded()
        {
            if (fileTransferStateLoaded)
                return;
            fileTransferStateLoaded = true;
            try
            {
                var path = GetFileTransferStatePath();
                if (!File.Exists(path))
                    return;
                // A malformed file throws into the catch, and the queue stays as it was.
                var items = JsonSerializer.Deserialize<List<FileTransferQueueItem>>(File.ReadAllText(path));
                if (items == null)
                    return;
                int remaining = 0;
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    // An item caught mid-copy when the program closed starts again as Pending;
                    // the resume check then decides what its partial file is worth.
                    if (item.Status == FileTransferStatus.InProgress)
                    {
                        item.Status = FileTransferStatus.Pending;
                        item.SpeedMBps = 0;
                        items[i] = item;
                    }
                    // Error and Pending items count as remaining, the same rule the worker uses
                    // when it lowers the counter.
                    if (item.Status != FileTransferStatus.Completed && item.Status != FileTransferStatus.Skipped)
                        remaining++;
                }
                lock (fileTransferLock)
                {
                    // Items added before the load stay after the saved ones.
                    fileTransferQueue.InsertRange(0, items);
                    fileTransferTotalFiles += items.Count;
                    fileTransferRemainingFiles += remaining;
                }
            }
            catch { }
            // Reached after a successful load or a caught failure; the early returns above skip
            // it.
            UpdateFileTransferQueueView();
            UpdateFileTransferQueueStats();
        }

        /// <summary>
        /// Rewrites the four texts of each row from a snapshot and scrolls the current item into
        /// view when it changes. Runs on the UI thread; the worker posts it with BeginInvoke.
        /// </summary>
        private void UpdateFileTransferQueueView()
        {
            var view = fileTransferQueueView;
            if (view == null || view.IsDisposed)
                return;
            List<FileTransferQueueItem> snapshot;
            int current;
            lock (fileTransferLock)
            {
                snapshot = new List<FileTransferQueueItem>(fileTransferQueue);
                current = fileTransferCurrentIndex;
            }
            view.BeginUpdate();
            try
            {
                // Rows are kept while their count matches, so the refresh every 250 ms neither
                // rebuilds the list nor loses its scroll position.
                if (view.Items.Count != snapshot.Count)
                {
                    // A count change rebuilds every row as blanks, which the loop below fills.
                    view.Items.Clear();
                    foreach (var unused in snapshot)
                        view.Items.Add(new ListViewItem(new[] { "", "", "", "" }));
                }
                for (int i = 0; i < snapshot.Count; i++)
                {
                    var item = snapshot[i];
                    string progress;
                    // Error rows show the error message in place of a percentage.
                    if (item.Status == FileTransferStatus.Error)
                        progress = item.LastError ?? "";
                    else if (item.Status == FileTransferStatus.Completed)
                        progress = "100%";
                    else
                        progress = item.TotalBytes > 0 ? $"{Math.Min(100, item.BytesTransferred * 100 / item.TotalBytes)}%" : "0%";
                    // Speed is shown only for the running item, with one decimal.
                    var speed = item.Status == FileTransferStatus.InProgress ? $"{item.SpeedMBps:F1} MB/s" : "";
                    var row = view.Items[i];
                    // Unchanged texts are not set again, which would repaint every row.
                    void Set(int column, string text)
                    {
                        if (row.SubItems[column].Text != text)
                            row.SubItems[column].Text = text;
                    }
                    Set(0, Path.GetFileName(item.SourcePath ?? ""));
                    Set(1, Path.GetDirectoryName(item.DestinationPath ?? "") ?? "");
                    Set(2, progress);
                    Set(3, speed);
                }
            }
            finally
            {
                view.EndUpdate();
            }
            // fileTransferLastUiIndex stops repeated EnsureVisible calls for the same item, so the
            // user can scroll away while it runs.
            if (current >= 0 && current < view.Items.Count && current != fileTransferLastUiIndex)
            {
                fileTransferLastUiIndex = current;
                try { view.EnsureVisible(current); } catch { }
            }
        }

        /// <summary>
        /// Expects all four menu items to exist.
        /// </summary>
        private void SetFileTransferButtons(bool start, bool stop, bool pause, bool clear)
        {
            fileTransferStartMenuItem.Enabled = start;
            fileTransferStopMenuItem.Enabled = stop;
            fileTransferPauseMenuItem.Enabled = pause;
            fileTransferClearMenuItem.Enabled = clear;
        }

        /// <summary>
        /// Creates on first use a 500 ms UI-thread timer that refreshes the overall bar and elapsed
        /// time, then starts or stops it.
        /// </summary>
        private void EnsureFileTransferUiTimerRunning(bool running)
        {
            if (fileTransferUiTimer == null)
            {
                fileTransferUiTimer = new System.Windows.Forms.Timer { Interval = 500 };
                fileTransferUiTimer.Tick += (s, e) => UpdateFileTransferOverallProgressUI();
            }
            if (running)
            {
                fileTransferUiTimer.Start();
            }
            else
            {
                fileTransferUiTimer.Stop();
                // One last refresh, so the bar shows where the run ended rather than the last tick.
                UpdateFileTransferOverallProgressUI();
            }
        }

        private void RequestFileTransferBrowserRefresh()
        {
            // While a run lasts, relisting both folders after every small file would cost more
            // than the copy; the call after the run (running already false) always passes.
            var now = DateTime.UtcNow;
            if (fileTransferRunning && (now - fileTransferLastBrowserRefreshUtc).TotalMilliseconds < 1000)
                return;
            // The time is recorded outside a run too, so the one-second window restarts from the
            // latest refresh.
            fileTransferLastBrowserRefreshUtc = now;
            // Both panes are asked, since either may show the source or the destination.
            fileTransferLeftPane?.RequestRefresh();
            fileTransferRightPane?.RequestRefresh();
        }

        /// <summary>
        /// Gives every copied folder, from each file's folder up to its group's root, the times of
        /// the source folder it was copied from. Directory.* is used, as File.SetCreationTime
        /// cannot open a folder on Windows.
        /// </summary>
        private void ApplyFileTransferDirectoryTimes()
        {
            List<FileTransferQueueItem> snapshot;
            lock (fileTransferLock)
            {
                snapshot = new List<FileTransferQueueItem>(fileTransferQueue);
            }
            var done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in snapshot)
            {
                // Only folder items have a GroupRoot; loose files leave folder times as they are.
                if (string.IsNullOrWhiteSpace(item.GroupRoot))
                    continue;
                var source = Path.GetDirectoryName(item.SourcePath);
                var dest = Path.GetDirectoryName(item.DestinationPath);
                // Walks source and destination up together, one level per pass, stopping at the
                // group root. Example: C:\Photos\Trip\a.jpg copied to D:\Backup\Photos\Trip\a.jpg
                // first sets D:\Backup\Photos\Trip from C:\Photos\Trip, then D:\Backup\Photos from
                // C:\Photos, and stops.
                while (source != null && dest != null && source.Length >= item.GroupRoot.Length)
                {
                    // done skips a folder already set through an earlier item of the same tree.
                    if (done.Add(dest))
                    {
                        try
                        {
                            Directory.SetCreationTime(dest, Directory.GetCreationTime(source));
                            Directory.SetLastWriteTime(dest, Directory.GetLastWriteTime(source));
                            Directory.SetLastAccessTime(dest, Directory.GetLastAccessTime(source));
                        }
                        catch { }
                    }
                    if (string.Equals(source, item.GroupRoot, StringComparison.OrdinalIgnoreCase))
                        break;
                    source = Path.GetDirectoryName(source);
                    dest = Path.GetDirectoryName(dest);
                }
            }
        }

        /// <summary>
        /// Windows' own "tada" sound, loaded once here so the end of a run does not wait for the
        /// file. Where it is missing (Mono has no Windows folder) there is simply no sound.
        /// </summary>
        private void InitializeTransferCompleteSound()
        {
            try
            {
                var player = new System.Media.SoundPlayer(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Media", "tada.wav"));
                // Load reads the file now, so Play later need not wait for it; a missing file
                // throws and the field stays null.
                player.Load();
                transferCompleteSound = player;
            }
            catch { }
        }

        private void PlayTransferCompleteSound()
        {
            // Play returns without waiting for the sound to end, and any failure is ignored.
            try { transferCompleteSound?.Play(); } catch { }
        }

    }
}
