/*
 * Runs a small file browser inside MainForm: a folder tree and a details ListView in a
 * SplitContainer, filled with icons, type names and display names from Windows shell calls. Shell
 * lookups go through SHGetFileInfo and are cached in dictionaries keyed by prefixed strings such
 * as "<ext>", "<path>" and "<shell>", and the cached icon indices point into one ImageList that
 * RefreshView clears together with those caches. Navigation passes through NavigateTo, which
 * normalizes the path, saves the state of the folder being left, updates history, refills the list
 * through PopulateList and then selects the matching tree node. suppressTreeSelect is raised
 * during that selection so the tree's AfterSelect handler does not navigate again. Tree nodes load
 * their children only when expanded, replacing a "__dummy" placeholder child, and most steps
 * swallow exceptions so a failing shell or disk call leaves the view partly filled instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MyMultiTool
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Attribute passed with SHGFI_USEFILEATTRIBUTES when asking about an ordinary file that
        /// need not exist, so the shell answers from the name and this attribute alone.
        /// </summary>
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        // MAX_PATH and 80 are the fixed buffer sizes of the native SHFILEINFOW.
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            /// <summary>
            /// Icon handle filled in only when SHGFI_ICON is requested; the caller owns it, which
            /// is why each icon lookup below ends with DestroyIcon once the image has been copied.
            /// </summary>
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// ByValTStr with a fixed SizeConst makes the marshaller copy an inline character
            /// array, so the managed struct size reported by Marshal.SizeOf matches the native
            /// layout passed as cbFileInfo.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        /// <summary>
        /// Sequential layout with four ints mirrors the native RECT, so GetWindowRect can fill it
        /// directly through its out parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Path form of SHGetFileInfo; the return value is ignored by every caller here, which
        /// instead check the filled struct for a non-zero icon or a non-blank name.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        // The PIDL form: with SHGFI_PIDL the first argument is an item ID list, not a path.
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// Turns a parsing name into a PIDL; a non-zero HRESULT means failure, and a PIDL obtained
        /// here must be released with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHParseDisplayName(string pszName, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);

        /// <summary>
        /// LPStruct marshalling passes the Guid by pointer, as the native REFKNOWNFOLDERID expects;
        /// the returned PIDL is also released with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderIDList([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppidl);

        /// <summary>
        /// Returns a COM-allocated string through ppszPath, which the caller must read into a
        /// managed string and then free with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath(ref Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

        /// <summary>
        /// Releases an HICON returned by SHGetFileInfo; Icon.FromHandle does not take ownership, so
        /// disposing the Icon alone would not free the handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Frees memory the shell allocated with the COM task allocator, here the PIDLs from
        /// SHParseDisplayName and SHGetKnownFolderIDList.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);

        [DllImport("user32.dll")]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string? lpszClass, string? lpszWindow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        private sealed partial class ExplorerTab
        {
            /// <summary>
            /// SHGetFileInfo flag bits; USEFILEATTRIBUTES tells the shell to answer from the name
            /// and the given attributes without touching the disk, while PIDL switches the first
            /// argument to an item ID list.
            /// </summary>
            private const uint SHGFI_SMALLICON = 0x1;
            private const uint SHGFI_PIDL = 0x8;
            private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
            private const uint SHGFI_ICON = 0x100;
            private const uint SHGFI_DISPLAYNAME = 0x200;
            private const uint SHGFI_TYPENAME = 0x400;
            private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;

            /// <summary>
            /// Image store behind the ImageIndex values given to list items and tree nodes; every
            /// index handed out by the Get...IconIndex methods is a position in this list.
            /// </summary>
            public ImageList icons = null!;
            /// <summary>
            /// Cache from lookup key to image index in icons; a stored -1 marks a lookup that
            /// failed, so later calls return -1 without asking the shell again.
            /// </summary>
            public Dictionary<string, int> iconIndexByKey = null!;
            /// <summary>
            /// Cache of shell type names per extension, plus "&lt;dir&gt;" for folders; it can hold
            /// translated fallback text, so a language change must clear it.
            /// </summary>
            public Dictionary<string, string> typeNameByKey = null!;
            public MainForm owner = null!;
            public SplitContainer split = null!;
            /// <summary>
            /// Lower bounds for the two split panels, enforced by ApplySplitterDistance alongside
            /// desiredLeftPanelWidth.
            /// </summary>
            public int minLeftPanelWidth;
            public int minRightPanelWidth;
            public int desiredLeftPanelWidth;
            /// <summary>
            /// Shell display names collected as a side effect of the icon lookups, under the same
            /// keys as iconIndexByKey, and read back through GetDisplayName.
            /// </summary>
            public Dictionary<string, string> displayNameByKey = null!;
            /// <summary>
            /// Folder shown in the list; null or blank until the first successful NavigateTo, and
            /// many methods return early in that state.
            /// </summary>
            public string? currentPath;

            /// <summary>
            /// Copies a shell HICON into the ImageList and returns its new index, which is Count -
            /// 1 right after the append. The caller keeps ownership of hIcon and must still call
            /// DestroyIcon. The clone is what is added, because bmp is disposed when the using
            /// block ends.
            /// </summary>
            internal int AddIconFromHandle(IntPtr hIcon)
            {
                using (Icon ico = Icon.FromHandle(hIcon))
                using (Bitmap bmp = ico.ToBitmap())
                {
                    Bitmap clone = (Bitmap)bmp.Clone();
                    icons.Images.Add(clone);
                    return icons.Images.Count - 1;
                }
            }

            /// <summary>
            /// Returns a per-type icon index: every folder shares the key "&lt;dir&gt;", and files
            /// share one key per lower-cased extension, so ".TXT" and ".txt" both map to
            /// "&lt;ext&gt;.txt" and a null extension maps to "&lt;ext&gt;". Lookups fall through
            /// three stages: the shell icon, then a generic folder icon for directories, then a
            /// stock system icon. Only the last stage caches -1 on failure.
            /// </summary>
            internal int GetTypeIconIndex(string? ext, bool isDirectory)
            {
                string key = isDirectory ? "<dir>" : ("<ext>" + (ext ?? "").ToLowerInvariant());
                int existing;
                if (iconIndexByKey.TryGetValue(key, out existing))
                {
                    return existing;
                }

                SHFILEINFO info;
                uint attrs;
                uint flags;
                string probe;

                if (isDirectory)
                {
                    // Folder icons are taken from a real directory, the Windows folder, then the
                    // desktop, then the drive root, because this first request goes without
                    // SHGFI_USEFILEATTRIBUTES and the shell reads the actual item.
                    string fallbackDir = TryGetSpecialFolderPath(Environment.SpecialFolder.Windows) ??
                                         TryGetSpecialFolderPath(Environment.SpecialFolder.DesktopDirectory) ??
                                         "C:\\";
                    attrs = 0;
                    flags = SHGFI_ICON | SHGFI_SMALLICON;
                    // Guards against a blank or missing result from the special-folder lookups by
                    // falling back to the drive root.
                    probe = (!string.IsNullOrWhiteSpace(fallbackDir) && Directory.Exists(fallbackDir)) ? fallbackDir : "C:\\";
                }
                else
                {
                    attrs = FILE_ATTRIBUTE_NORMAL;
                    flags = SHGFI_USEFILEATTRIBUTES | SHGFI_ICON | SHGFI_SMALLICON;
                    // With USEFILEATTRIBUTES no file of this name has to exist: for ext ".pdf" the
                    // probe is "dummy.pdf", and the shell picks the icon registered for that
                    // extension.
                    probe = "dummy" + (string.IsNullOrWhiteSpace(ext) ? "" : ext);
                }

                SHGetFileInfo(
                    probe,
                    attrs,
                    out info,
                    (uint)Marshal.SizeOf<SHFILEINFO>(),
                    flags);

                if (info.hIcon != IntPtr.Zero)
                {
                    int idx;
                    try
                    {
                        idx = AddIconFromHandle(info.hIcon);
                        iconIndexByKey[key] = idx;
                        return idx;
                    }
                    catch
                    {
                        // A failure while copying the icon returns -1 without caching it, so the
                        // next call for this key tries the shell again; the finally block still
                        // destroys the handle.
                        return -1;
                    }
                    finally
                    {
                        try { DestroyIcon(info.hIcon); } catch { }
                    }
                }

                // Fallback to system icon so UI never stays icon-less.
                if (isDirectory)
                {
                    // Reached only when the real-folder request returned no icon; a second request
                    // by attribute alone asks for the generic folder icon.
                    try
                    {
                        // Attribute-only request for a generic folder icon.
                        attrs = FILE_ATTRIBUTE_DIRECTORY;
                        flags = SHGFI_USEFILEATTRIBUTES | SHGFI_ICON | SHGFI_SMALLICON;
                        probe = "C:\\";
                        SHGetFileInfo(
                            probe,
                            attrs,
                            out info,
                            (uint)Marshal.SizeOf<SHFILEINFO>(),
                            flags);

                        if (info.hIcon != IntPtr.Zero)
                        {
                            int idx = AddIconFromHandle(info.hIcon);
                            iconIndexByKey[key] = idx;
                            return idx;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // info was overwritten by the second call, so this destroys only the
                        // handle that call returned, if any.
                        try { if (info.hIcon != IntPtr.Zero) DestroyIcon(info.hIcon); } catch { }
                    }
                }

                try
                {
                    // Final stage: a stock system icon, WinLogo for folders and Application for
                    // files, so the row still gets an image.
                    using (Bitmap bmp = (isDirectory ? SystemIcons.WinLogo : SystemIcons.Application).ToBitmap())
                    {
                        Bitmap clone = (Bitmap)bmp.Clone();
                        icons.Images.Add(clone);
                        int idx = icons.Images.Count - 1;
                        iconIndexByKey[key] = idx;
                        return idx;
                    }
                }
                catch
                {
                    iconIndexByKey[key] = -1;
                    return -1;
                }
            }

            /// <summary>
            /// Returns the shell's type description, such as the name shown in Explorer's Type
            /// column, for an extension or for folders. Keys use the "&lt;type&gt;" prefix for
            /// files and "&lt;dir&gt;" for folders, which cannot clash with icon keys because the
            /// two live in separate dictionaries. A blank answer is replaced with translated
            /// fallback text, and that text is cached too.
            /// </summary>
            internal string GetTypeName(string? ext, bool isDirectory)
            {
                string key = isDirectory ? "<dir>" : ("<type>" + (ext ?? "").ToLowerInvariant());
                string cached;
                if (typeNameByKey.TryGetValue(key, out cached))
                {
                    return cached;
                }

                uint attrs = isDirectory ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
                uint flags = SHGFI_USEFILEATTRIBUTES | SHGFI_TYPENAME;

                SHFILEINFO info;
                // Folders are probed with the name "folder" and the directory attribute, files
                // with "dummy" plus the extension; USEFILEATTRIBUTES means neither has to exist on
                // disk.
                SHGetFileInfo(
                    isDirectory ? "folder" : ("dummy" + (string.IsNullOrWhiteSpace(ext) ? "" : ext)),
                    attrs,
                    out info,
                    (uint)Marshal.SizeOf<SHFILEINFO>(),
                    flags);

                string t = info.szTypeName ?? "";
                if (string.IsNullOrWhiteSpace(t))
                {
                    t = isDirectory ? owner.T("Папка") : owner.T("Файл");
                }

                typeNameByKey[key] = t;
                return t;
            }

            /// <summary>
            /// Places the splitter at desiredLeftPanelWidth, clamped so the left panel keeps
            /// minLeftPanelWidth and the right keeps minRightPanelWidth. Example: width 800,
            /// splitter 4, minimums 150 and 200, desired 700 gives maxDistance 800 - 4 - 200 = 596,
            /// so the distance becomes 596. With width 300, maxDistance is 96, below 150, so the
            /// method returns and leaves the splitter where it is.
            /// </summary>
            internal void ApplySplitterDistance()
            {
                try
                {
                    int totalWidth = split.ClientSize.Width;
                    // A zero width occurs while the control is still being laid out or is
                    // minimized; any distance computed then would be meaningless.
                    if (totalWidth <= 0)
                    {
                        return;
                    }

                    int min1 = minLeftPanelWidth;
                    int min2 = minRightPanelWidth;

                    int desired = Math.Max(min1, Math.Min(desiredLeftPanelWidth, totalWidth - split.SplitterWidth - min2));
                    int maxDistance = totalWidth - split.SplitterWidth - min2;
                    if (maxDistance < min1)
                    {
                        return;
                    }

                    int distance = Math.Max(min1, Math.Min(desired, maxDistance));
                    // The property is only written when the value differs, which avoids setting it
                    // again when nothing changed.
                    if (split.SplitterDistance != distance)
                    {
                        split.SplitterDistance = distance;
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Defers the clamp through BeginInvoke so it runs from the message queue after the
            /// current resize handling returns. BeginInvoke throws if the control has no window
            /// handle yet, and that case is swallowed.
            /// </summary>
            internal void Split_ResizeDeferred(object? s, EventArgs e)
            {
                try
                {
                    split.BeginInvoke(new Action(ApplySplitterDistance));
                }
                catch
                {
                }
            }

            internal void Split_Resize(object? s, EventArgs e)
            {
                ApplySplitterDistance();
            }

            /// <summary>
            /// Icon index for a shell namespace item given by parsing name, cached under
            /// "&lt;shell&gt;" plus the name. The item's display name is stored under the same key,
            /// so the caller can read it with GetDisplayName after this call. A failed parse caches
            /// -1.
            /// </summary>
            internal int GetShellIconIndex(string shellPath)
            {
                string key = "<shell>" + shellPath;
                int existing;
                if (iconIndexByKey.TryGetValue(key, out existing))
                {
                    return existing;
                }

                IntPtr pidl = IntPtr.Zero;
                try
                {
                    uint sfgao;
                    if (SHParseDisplayName(shellPath, IntPtr.Zero, out pidl, 0, out sfgao) != 0 || pidl == IntPtr.Zero)
                    {
                        iconIndexByKey[key] = -1;
                        return -1;
                    }

                    SHFILEINFO info;
                    // Uses the PIDL overload with SHGFI_PIDL, so the shell resolves virtual items
                    // that have no file-system path.
                    SHGetFileInfo(
                        pidl,
                        0,
                        out info,
                        (uint)Marshal.SizeOf<SHFILEINFO>(),
                        SHGFI_PIDL | SHGFI_ICON | SHGFI_DISPLAYNAME | SHGFI_SMALLICON);

                    if (!string.IsNullOrWhiteSpace(info.szDisplayName))
                    {
                        displayNameByKey[key] = info.szDisplayName;
                    }

                    if (info.hIcon != IntPtr.Zero)
                    {
                        int idx;
                        try
                        {
                            try
                            {
                                idx = AddIconFromHandle(info.hIcon);
                                iconIndexByKey[key] = idx;
                            }
                            catch
                            {
                                // A copy failure returns -1 without caching, so a later call can
                                // retry; only a parse failure or an empty icon caches -1.
                                idx = -1;
                            }
                        }
                        finally
                        {
                            try { DestroyIcon(info.hIcon); } catch { }
                        }
                        return idx;
                    }
                }
                catch
                {
                }
                finally
                {
                    // The PIDL from SHParseDisplayName is freed on every exit path, including the
                    // early returns inside the try.
                    try { if (pidl != IntPtr.Zero) CoTaskMemFree(pidl); } catch { }
                }

                iconIndexByKey[key] = -1;
                return -1;
            }

            /// <summary>
            /// Same pattern as GetShellIconIndex, keyed by the token from GetKnownFolderGuidToken:
            /// it resolves the known folder to a PIDL, asks for its small icon and display name,
            /// and caches both under that key. A failing ID-list call caches -1.
            /// </summary>
            internal int GetKnownFolderIconIndex(Guid id)
            {
                string key = GetKnownFolderGuidToken(id);
                int existing;
                if (iconIndexByKey.TryGetValue(key, out existing))
                {
                    return existing;
                }

                IntPtr pidl = IntPtr.Zero;
                try
                {
                    if (SHGetKnownFolderIDList(id, 0, IntPtr.Zero, out pidl) != 0 || pidl == IntPtr.Zero)
                    {
                        iconIndexByKey[key] = -1;
                        return -1;
                    }

                    SHFILEINFO info;
                    SHGetFileInfo(
                        pidl,
                        0,
                        out info,
                        (uint)Marshal.SizeOf<SHFILEINFO>(),
                        SHGFI_PIDL | SHGFI_ICON | SHGFI_DISPLAYNAME | SHGFI_SMALLICON);

                    if (!string.IsNullOrWhiteSpace(info.szDisplayName))
                    {
                        displayNameByKey[key] = info.szDisplayName;
                    }

                    if (info.hIcon != IntPtr.Zero)
                    {
                        try
                        {
                            int idx = AddIconFromHandle(info.hIcon);
                            iconIndexByKey[key] = idx;
                            return idx;
                        }
                        catch
                        {
                            iconIndexByKey[key] = -1;
                            return -1;
                        }
                        finally
                        {
                            try { DestroyIcon(info.hIcon); } catch { }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    try { if (pidl != IntPtr.Zero) CoTaskMemFree(pidl); } catch { }
                }

                iconIndexByKey[key] = -1;
                return -1;
            }

            /// <summary>
            /// Reloads the tree and the list for currentPath. With clearIconCache set, the image
            /// list and all three caches are emptied together, because a cached index would
            /// otherwise point past the end of the cleared ImageList. The view state is saved
            /// first, while the old rows still exist, so PopulateList can restore selection and
            /// scroll position. Each step sits in its own try, so one failure still lets the later
            /// steps run.
            /// </summary>
            internal void RefreshView(bool clearIconCache)
            {
                try { RememberViewState(); } catch { }

                // currentPath is copied before the rebuild so the same folder is reloaded
                // afterwards.
                string? path = currentPath;
                if (clearIconCache)
                {
                    try { icons.Images.Clear(); } catch { }
                    try { iconIndexByKey.Clear(); } catch { }
                    try { typeNameByKey.Clear(); } catch { }
                    try { displayNameByKey.Clear(); } catch { }
                }

                // BuildTree fills the icon caches again before the list, so tree nodes get the
                // first indices in the emptied ImageList.
                try { BuildTree(); } catch { }

                try
                {
                    if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                    {
                        PopulateList(path);
                        SelectTreePath(path);
                    }
                    else
                    {
                        // With no folder open (Този компютър) PopulateList's status for no folder
                        // is written again, in the current language.
                        itemsStatusLabel.Text = owner.T("0 items");
                    }
                }
                catch
                {
                }

                // Runs last so the selection text matches the rows that RestoreViewState
                // reselected.
                try { UpdateSelectionStatus(); } catch { }
            }

            /// <summary>
            /// Icon index for one real item, cached under "&lt;path&gt;" plus the exact path, so
            /// each file, drive or folder asked about gets its own entry. Without USEFILEATTRIBUTES
            /// the shell reads the item itself, which is why it is used where the icon can differ
            /// per item. The display name is stored under the same key. On failure the stock
            /// Application icon is added.
            /// </summary>
            internal int GetPathIconIndex(string fsPath)
            {
                string key = "<path>" + fsPath;
                int existing;
                if (iconIndexByKey.TryGetValue(key, out existing))
                {
                    return existing;
                }

                SHFILEINFO info;
                SHGetFileInfo(
                    fsPath,
                    0,
                    out info,
                    (uint)Marshal.SizeOf<SHFILEINFO>(),
                    SHGFI_ICON | SHGFI_DISPLAYNAME | SHGFI_SMALLICON);

                if (!string.IsNullOrWhiteSpace(info.szDisplayName))
                {
                    displayNameByKey[key] = info.szDisplayName;
                }

                if (info.hIcon != IntPtr.Zero)
                {
                    int idx;
                    try
                    {
                        idx = AddIconFromHandle(info.hIcon);
                        iconIndexByKey[key] = idx;
                    }
                    catch
                    {
                        // As in the other lookups, a copy failure returns -1 uncached, while the
                        // handle is still destroyed in finally.
                        idx = -1;
                    }
                    finally
                    {
                        try { DestroyIcon(info.hIcon); } catch { }
                    }
                    return idx;
                }

                try
                {
                    using (Bitmap bmp = SystemIcons.Application.ToBitmap())
                    {
                        Bitmap clone = (Bitmap)bmp.Clone();
                        icons.Images.Add(clone);
                        int idx = icons.Images.Count - 1;
                        iconIndexByKey[key] = idx;
                        return idx;
                    }
                }
                catch
                {
                    iconIndexByKey[key] = -1;
                    return -1;
                }
            }

            /// <summary>
            /// Details list; each row's Tag holds the item's full path, which selection, clipboard,
            /// open and view-state code all read back.
            /// </summary>
            public DoubleBufferedListView list = null!;
            /// <summary>
            /// Per-folder memory of the row to reselect, from folder path to the full path of an
            /// item; besides RememberViewState, NavigateTo and GoUp write into it.
            /// </summary>
            public Dictionary<string, string> selectedItemByDirectory = null!;
            /// <summary>
            /// Per-folder memory of the first visible row, so returning to a folder restores its
            /// scroll position.
            /// </summary>
            public Dictionary<string, string> topItemByDirectory = null!;
            public Button backBtn = null!;
            /// <summary>
            /// Position in history of the folder shown; the checks below treat a negative value as
            /// no position.
            /// </summary>
            public int historyIndex;
            public Button forwardBtn = null!;
            public List<string> history = null!;
            public Button upBtn = null!;
            public Label selectionStatusLabel = null!;
            public Label itemsStatusLabel = null!;
            public TriStateListViewSortController miniSortController = null!;

            public TreeView tree = null!;
            /// <summary>
            /// Raised only while the code itself sets tree.SelectedNode, so Tree_AfterSelect
            /// ignores that change instead of navigating again.
            /// </summary>
            public bool suppressTreeSelect;

            public TextBox pathBox = null!;

            /// <summary>
            /// Returns a cached shell display name, treating a blank cached value the same as a
            /// missing one so callers fall back to their own text.
            /// </summary>
            internal string? GetDisplayName(string key)
            {
                string name;
                if (displayNameByKey.TryGetValue(key, out name) && !string.IsNullOrWhiteSpace(name))
                {
                    return name;
                }
                return null;
            }

            /// <summary>
            /// Linear scan of the rows comparing Tag paths without regard to case; returns the
            /// first match, or null if none matches.
            /// </summary>
            internal ListViewItem? FindItemByTag(string tag)
            {
                foreach (ListViewItem it in list.Items)
                {
                    string? t = it.Tag as string;
                    if (t != null && t.Equals(tag, StringComparison.OrdinalIgnoreCase))
                    {
                        return it;
                    }
                }
                return null;
            }

            /// <summary>
            /// Saves, for currentPath, the Tag of the first selected row and of the top visible
            /// row. Rows without a string Tag are skipped, and an existing entry is kept when
            /// nothing is selected, so an empty selection does not erase what was remembered
            /// earlier.
            /// </summary>
            internal void RememberViewState()
            {
                if (string.IsNullOrWhiteSpace(currentPath))
                {
                    return;
                }

                try
                {
                    if (list.SelectedItems.Count > 0)
                    {
                        string? selTag = list.SelectedItems[0].Tag as string;
                        if (selTag != null)
                        {
                            selectedItemByDirectory[currentPath] = selTag;
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    ListViewItem? top = list.TopItem;
                    if (top != null)
                    {
                        string? topTag = top.Tag as string;
                        if (topTag != null)
                        {
                            topItemByDirectory[currentPath] = topTag;
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Restores scroll position first and selection second, so EnsureVisible only scrolls
            /// further when the remembered selection lies outside the restored view. A remembered
            /// item that is gone from the folder is skipped without error.
            /// </summary>
            internal void RestoreViewState(string dir)
            {
                try
                {
                    string restoreTop;
                    if (topItemByDirectory.TryGetValue(dir, out restoreTop))
                    {
                        ListViewItem? restoreTopItem = FindItemByTag(restoreTop);
                        if (restoreTopItem != null)
                        {
                            try { list.TopItem = restoreTopItem; } catch { }
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    string restore;
                    if (selectedItemByDirectory.TryGetValue(dir, out restore))
                    {
                        ListViewItem? restoreItem = FindItemByTag(restore);
                        if (restoreItem != null)
                        {
                            // Clearing first keeps exactly one row selected, the restored one,
                            // even if others were selected by default.
                            try { list.SelectedItems.Clear(); } catch { }
                            restoreItem.Selected = true;
                            restoreItem.Focused = true;
                            try { list.EnsureVisible(restoreItem.Index); } catch { }
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Back is enabled when there is an earlier history entry, Forward when the index is
            /// before the last entry. Up requires the current folder to exist and to have a parent,
            /// so at a drive root such as "C:\" it is disabled.
            /// </summary>
            internal void UpdateNavButtons()
            {
                backBtn.Enabled = (historyIndex > 0);
                forwardBtn.Enabled = (historyIndex >= 0 && historyIndex < history.Count - 1);
                bool canUp = false;
                try
                {
                    canUp = !string.IsNullOrWhiteSpace(currentPath) && Directory.Exists(currentPath) && Directory.GetParent(currentPath) != null;
                }
                catch
                {
                    canUp = false;
                }
                upBtn.Enabled = canUp;
            }

            /// <summary>
            /// The count includes folders while the byte total sums only files, so selecting just
            /// folders, or only empty files, shows the count without a size.
            /// </summary>
            internal void UpdateSelectionStatus()
            {
                int count = 0;
                long bytes = 0;
                try
                {
                    count = list.SelectedItems.Count;
                    foreach (ListViewItem item in list.SelectedItems)
                    {
                        string? path = item.Tag as string;
                        if (path == null) continue;
                        try
                        {
                            if (!File.Exists(path)) continue; // dirs don't have a file size; keep purely file-based
                            bytes += new FileInfo(path).Length;
                        }
                        catch
                        {
                            // ignore access/IO errors
                        }
                    }
                }
                catch
                {
                }

                if (count <= 0)
                {
                    selectionStatusLabel.Text = "";
                    return;
                }

                if (bytes > 0)
                {
                    selectionStatusLabel.Text = owner.TF("{0} items selected   {1}", new object[] { count, FormatBytesUpToTerabytes(bytes) });
                }
                else
                {
                    selectionStatusLabel.Text = owner.TF("{0} items selected", new object[] { count });
                }
            }

            /// <summary>
            /// Rebuilds every row for path: folders first, then files, each group sorted by name
            /// without regard to case in the current culture. Columns are name, modified time, type
            /// and size, with size left empty for folders. BeginUpdate and EndUpdate bracket the
            /// work, and EndUpdate sits in finally so drawing resumes even after the early return
            /// for a missing folder. After the rows are rebuilt, the sort baseline is reset and the
            /// remembered view state is restored.
            /// </summary>
            internal void PopulateList(string path)
            {
                list.BeginUpdate();
                int dirsCount = 0;
                int filesCount = 0;
                try
                {
                    list.Items.Clear();
                    // A blank or missing path leaves an empty list with the zero-items status; the
                    // early return skips the view-state restore further down.
                    if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                    {
                        itemsStatusLabel.Text = owner.T("0 items");
                        selectionStatusLabel.Text = "";
                        return;
                    }

                    var dirs = new List<(string name, string full)>();
                    var files = new List<(string name, string full)>();

                    try
                    {
                        // Directory listing failures, such as access denied, leave that group
                        // empty but still show the other group; per-entry failures skip just that
                        // entry.
                        string[] dirPaths = Directory.GetDirectories(path);
                        foreach (string dp in dirPaths)
                        {
                            try
                            {
                                DirectoryInfo di = new DirectoryInfo(dp);
                                if (IsHiddenOrSystem(di.Attributes)) continue;
                                dirs.Add((di.Name, di.FullName));
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        string[] filePaths = Directory.GetFiles(path);
                        foreach (string fp in filePaths)
                        {
                            try
                            {
                                FileInfo fi = new FileInfo(fp);
                                if (IsHiddenOrSystem(fi.Attributes)) continue;
                                files.Add((fi.Name, fi.FullName));
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                    dirs.Sort(static (a, b) => string.Compare(a.name, b.name, StringComparison.CurrentCultureIgnoreCase));
                    files.Sort(static (a, b) => string.Compare(a.name, b.name, StringComparison.CurrentCultureIgnoreCase));

                    // Folder icon and type name are looked up once for all folder rows, since
                    // every folder shares the "<dir>" keys.
                    int dirIcon = GetTypeIconIndex(null, true);
                    string dirType = GetTypeName(null, true);

                    foreach (var d in dirs)
                    {
                        var li = new ListViewItem(d.name);
                        li.ImageIndex = (dirIcon >= 0) ? dirIcon : -1;
                        string dt = "";
                        try { dt = Directory.GetLastWriteTime(d.full).ToString("g", CultureInfo.CurrentCulture); } catch { dt = ""; }
                        li.SubItems.Add(dt);
                        li.SubItems.Add(dirType);
                        li.SubItems.Add("");
                        li.Tag = d.full;
                        list.Items.Add(li);
                    }

                    foreach (var f in files)
                    {
                        string ext = "";
                        try { ext = Path.GetExtension(f.full) ?? ""; } catch { ext = ""; }

                        int iconIndex;
                        // Shortcuts, internet shortcuts and programs can each carry their own
                        // icon, so they use the per-path lookup; all other files share one icon
                        // per extension.
                        if (ext.Equals(".lnk", StringComparison.OrdinalIgnoreCase) ||
                            ext.Equals(".url", StringComparison.OrdinalIgnoreCase) ||
                            ext.Equals(".exe", StringComparison.OrdinalIgnoreCase))
                        {
                            iconIndex = GetPathIconIndex(f.full);
                        }
                        else
                        {
                            iconIndex = GetTypeIconIndex(ext, false);
                        }
                        // If even the fallback stages failed, the icon for a file with no
                        // extension is tried instead; a row still at -1 is shown without an image.
                        if (iconIndex < 0)
                        {
                            iconIndex = GetTypeIconIndex("", false);
                        }
                        string type = GetTypeName(ext, false);

                        var li = new ListViewItem(f.name);
                        li.ImageIndex = (iconIndex >= 0) ? iconIndex : -1;
                        string dt = "";
                        try { dt = File.GetLastWriteTime(f.full).ToString("g", CultureInfo.CurrentCulture); } catch { dt = ""; }
                        li.SubItems.Add(dt);
                        li.SubItems.Add(type);
                        string sz = "";
                        try { sz = FormatBytesUpToTerabytes(new FileInfo(f.full).Length); } catch { sz = ""; }
                        li.SubItems.Add(sz);
                        li.Tag = f.full;
                        list.Items.Add(li);
                    }

                    dirsCount = dirs.Count;
                    filesCount = files.Count;
                    // Example: 3 folders and 5 files give the text for 8 items, 5 files and 3
                    // folders, as the format lists the total, then files, then folders.
                    itemsStatusLabel.Text = owner.TF("{0} items ({1} files, {2} folders)", new object[] { dirsCount + filesCount, filesCount, dirsCount });
                    selectionStatusLabel.Text = "";
                }
                finally
                {
                    list.EndUpdate();
                }

                // Called once the new rows exist, so the sort controller starts from this
                // listing's order.
                try { miniSortController.ResetBaseline(); } catch { }

                // Restore scroll position and selection remembered for this folder.
                RestoreViewState(path);
                UpdateSelectionStatus();
            }

            /// <summary>
            /// Every folder node uses the shared "&lt;dir&gt;" icon; the node itself comes from
            /// CreateLazyTreeNode.
            /// </summary>
            internal TreeNode CreateTreeNode(string text, string path)
            {
                int iconIndex = GetTypeIconIndex("", true);
                return CreateLazyTreeNode(text, path, iconIndex);
            }

            /// <summary>
            /// Replaces a node's placeholder with its real subfolders the first time it is
            /// expanded. It acts only when the node has exactly one child tagged "__dummy", so a
            /// second expansion, or a node already filled, is left alone. Each new child keeps its
            /// own placeholder only if it has at least one subdirectory, so empty folders show no
            /// expand glyph.
            /// </summary>
            internal void ExpandTreeNode(TreeNode? node)
            {
                if (node == null)
                {
                    return;
                }

                string? path = node.Tag as string;
                if (path == null)
                {
                    return;
                }

                // Already loaded children?
                if (node.Nodes.Count != 1)
                {
                    return;
                }

                string? phTag = node.Nodes[0].Tag as string;
                if (phTag == null || !string.Equals(phTag, "__dummy", StringComparison.Ordinal))
                {
                    return;
                }

                // The placeholder is removed before listing, so a folder that cannot be read ends
                // with no children rather than the dummy.
                node.Nodes.Clear();
                try
                {
                    foreach (string di in Directory.GetDirectories(path))
                    {
                        try
                        {
                            DirectoryInfo info = new DirectoryInfo(di);
                            if (IsHiddenOrSystem(info.Attributes)) { continue; }
                            TreeNode child = CreateTreeNode(info.Name, info.FullName);
                            // Drop the placeholder child when this folder has no subdirectories.
                            bool hasSub = false;
                            try
                            {
                                // Only the first entry is read before breaking, which avoids
                                // listing every subfolder just to decide whether an expand glyph
                                // is needed; an unreadable folder counts as having none.
                                foreach (string _ in Directory.EnumerateDirectories(info.FullName))
                                {
                                    hasSub = true;
                                    break;
                                }
                            }
                            catch { hasSub = false; }
                            if (!hasSub) { child.Nodes.Clear(); }
                            node.Nodes.Add(child);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Selects the tree node for a folder, loading the tree down to it if needed, and
            /// returns that node or null. It searches under the node named "ThisPC" and first
            /// checks nodes already loaded. Otherwise it starts from the drive node and walks one
            /// path part at a time, expanding each level. Example: "D:\Work\Src" has root "D:\" and
            /// parts "Work" and "Src", giving "D:\Work" and then "D:\Work\Src".
            /// </summary>
            internal TreeNode? SelectTreePath(string path)
            {
                if (string.IsNullOrWhiteSpace(path)) return null;
                if (!Directory.Exists(path)) return null;

                // Find This PC -> root
                TreeNode? thisPc = null;
                foreach (TreeNode n in tree.Nodes)
                {
                    if (string.Equals(n.Name, "ThisPC", StringComparison.OrdinalIgnoreCase))
                    {
                        thisPc = n;
                        break;
                    }
                }
                if (thisPc == null) return null;

                // Already loaded?
                TreeNode? existing = FindExistingTreeNodeByPath(thisPc.Nodes, path);
                if (existing != null)
                {
                    try
                    {
                        suppressTreeSelect = true;
                        tree.SelectedNode = existing;
                        existing.EnsureVisible();
                    }
                    finally
                    {
                        suppressTreeSelect = false;
                    }
                    return existing;
                }

                string? root = null;
                try { root = Path.GetPathRoot(path); } catch { root = null; }
                // A relative path has an empty root, so it cannot be placed in the tree.
                if (string.IsNullOrWhiteSpace(root)) return null;

                // Without a node for the drive, for example one added after BuildTree ran, the
                // walk has no starting point and the method gives up.
                TreeNode? rootNode = FindExistingTreeNodeByPath(thisPc.Nodes, root);
                if (rootNode == null) return null;

                TreeNode cur = rootNode;

                string[] parts = path.Substring(root.Length).Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                string acc = root;
                foreach (string part in parts)
                {
                    acc = Path.Combine(acc, part);
                    // Expand current so children exist
                    ExpandTreeNode(cur);
                    TreeNode? found = FindExistingTreeNodeByPath(cur.Nodes, acc);
                    // A folder that ExpandTreeNode skipped, such as a hidden one, gets a node
                    // created here so the walk can still reach the target.
                    if (found == null)
                    {
                        // Create temp node (shallow).
                        found = CreateTreeNode(part, acc);
                        cur.Nodes.Add(found);
                    }
                    cur = found;
                }

                try
                {
                    // Selecting programmatically raises AfterSelect; the flag makes
                    // Tree_AfterSelect ignore it so NavigateTo is not entered again and history is
                    // not extended twice.
                    suppressTreeSelect = true;
                    tree.SelectedNode = cur;
                    cur.EnsureVisible();
                }
                finally
                {
                    suppressTreeSelect = false;
                }
                return cur;
            }

            /// <summary>
            /// Central navigation step used by the tree, the buttons, the list and the path box.
            /// The path is made absolute and must exist, otherwise nothing changes. State is saved
            /// for the folder being left before currentPath moves, because RememberViewState keys
            /// by currentPath. With addHistory set, entries after the current position are dropped
            /// before the new one is appended.
            /// </summary>
            internal void NavigateTo(string path, bool addHistory)
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    return;
                }

                string fp = path;
                try { fp = Path.GetFullPath(path); } catch { fp = path; }
                if (!Directory.Exists(fp))
                {
                    return;
                }

                string? prev = currentPath;
                if (!string.IsNullOrWhiteSpace(prev) && Directory.Exists(prev))
                {
                    RememberViewState();
                    try
                    {
                        string? parentFp = Directory.GetParent(fp)?.FullName;
                        // When the new folder is a direct child of the old one, such as moving
                        // from "C:\Data" into "C:\Data\Logs", the child is recorded as the old
                        // folder's selection, so going back lands on it.
                        if (!string.IsNullOrWhiteSpace(parentFp) && parentFp.Equals(prev, StringComparison.OrdinalIgnoreCase))
                        {
                            selectedItemByDirectory[prev] = fp;
                        }
                    }
                    catch
                    {
                    }
                }
                currentPath = fp;
                pathBox.Text = fp;

                if (addHistory)
                {
                    // Navigating after Back discards the forward entries: with history A, B, C at
                    // index 0, going to D leaves A, D at index 1.
                    if (historyIndex >= 0 && historyIndex < history.Count - 1)
                    {
                        history.RemoveRange(historyIndex + 1, history.Count - (historyIndex + 1));
                    }
                    // A repeat of the last entry is not appended again (case-insensitive), but the
                    // index still moves to the end.
                    if (history.Count == 0 || !string.Equals(history[history.Count - 1], fp, StringComparison.OrdinalIgnoreCase))
                    {
                        history.Add(fp);
                        historyIndex = history.Count - 1;
                    }
                    else
                    {
                        historyIndex = history.Count - 1;
                    }
                }

                // Filled after currentPath is set, since UpdateNavButtons reads currentPath to
                // decide whether Up is possible.
                PopulateList(fp);
                UpdateNavButtons();

                // Navigate the tree to the same folder.
                SelectTreePath(fp);
            }

            /// <summary>
            /// Rebuilds the whole tree under one "This PC" root: the root uses the shell's own icon
            /// and name when available, then known folders, then one lazily loaded node per drive.
            /// The root's Name is "ThisPC", which is what SelectTreePath searches for. Clearing the
            /// tree drops every loaded child, so folders expanded before are collapsed and unloaded
            /// afterwards.
            /// </summary>
            internal void BuildTree()
            {
                tree.BeginUpdate();
                try
                {
                    tree.Nodes.Clear();

                    // Root: This PC
                    TreeNode thisPc;
                    string cpPath = GetShellDisplayStringFromClsid(CLSID_ThisPC);
                    // GetShellIconIndex also stores the shell display name under "<shell>" plus
                    // the same string, which the next line reads back.
                    int pcIcon = GetShellIconIndex(cpPath);
                    string? pcName = GetDisplayName("<shell>" + cpPath);
                    thisPc = new TreeNode(string.IsNullOrWhiteSpace(pcName) ? owner.T("This PC") : pcName) { Name = "ThisPC" };
                    if (pcIcon >= 0) { thisPc.ImageIndex = pcIcon; thisPc.SelectedImageIndex = pcIcon; }

                    // Quick access: use actual known folder locations (handles OneDrive and custom paths).
                    string desktopFs = TryGetKnownFolderPath(FOLDERID_Desktop) ?? TryGetSpecialFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    string documentsFs = TryGetKnownFolderPath(FOLDERID_Documents) ?? TryGetSpecialFolderPath(Environment.SpecialFolder.MyDocuments);
                    string downloadsFs = GetDownloads();
                    string picturesFs = TryGetKnownFolderPath(FOLDERID_Pictures) ?? TryGetSpecialFolderPath(Environment.SpecialFolder.MyPictures);
                    string musicFs = TryGetKnownFolderPath(FOLDERID_Music) ?? TryGetSpecialFolderPath(Environment.SpecialFolder.MyMusic);
                    string videosFs = TryGetKnownFolderPath(FOLDERID_Videos) ?? TryGetSpecialFolderPath(Environment.SpecialFolder.MyVideos);

                    // Each known folder node is added only if its folder exists; the order of
                    // these calls is the order of the nodes under the root.
                    AddKnownFolderNode(FOLDERID_Desktop, desktopFs, owner.T("Desktop"), ref thisPc);
                    AddKnownFolderNode(FOLDERID_Documents, documentsFs, owner.T("Documents"), ref thisPc);
                    AddKnownFolderNode(FOLDERID_Downloads, downloadsFs, owner.T("Downloads"), ref thisPc);
                    AddKnownFolderNode(FOLDERID_Pictures, picturesFs, owner.T("Pictures"), ref thisPc);
                    AddKnownFolderNode(FOLDERID_Music, musicFs, owner.T("Music"), ref thisPc);
                    AddKnownFolderNode(FOLDERID_Videos, videosFs, owner.T("Videos"), ref thisPc);

                    // Drives
                    try
                    {
                        foreach (DriveInfo d in DriveInfo.GetDrives())
                        {
                            string dfs = d.Name;
                            string label = "";
                            // VolumeLabel is read only from ready drives; an empty optical drive
                            // has no label and would throw.
                            try { label = d.IsReady ? d.VolumeLabel : ""; } catch { label = ""; }
                            // Example: a drive named "D:\" with label "Data" is shown as "Data
                            // (D:)"; with no label it is shown as "D:".
                            string display = string.IsNullOrWhiteSpace(label) ? dfs.TrimEnd('\\') : (label + " (" + dfs.TrimEnd('\\') + ")");
                            int driveIcon = GetPathIconIndex(dfs);
                            string? driveName = GetDisplayName("<path>" + dfs);
                            // A drive with no shell icon gets the generic folder icon; its Tag
                            // stays the drive root such as "D:\", which later navigation uses.
                            if (driveIcon < 0) driveIcon = GetTypeIconIndex("", true);
                            thisPc.Nodes.Add(CreateLazyTreeNode(string.IsNullOrWhiteSpace(driveName) ? display : driveName, dfs, driveIcon));
                        }
                    }
                    catch
                    {
                    }

                    tree.Nodes.Add(thisPc);
                    thisPc.Expand();
                }
                finally
                {
                    tree.EndUpdate();
                }
            }

            /// <summary>
            /// Adds one known-folder node under the root, skipping folders that are blank or
            /// missing. The icon comes from the known-folder lookup, then the path lookup, then the
            /// generic folder icon. The label is the shell's display name when there is one,
            /// otherwise the translated fallbackText.
            /// </summary>
            internal void AddKnownFolderNode(Guid folderId, string fsPath, string fallbackText, ref TreeNode thisPc)
            {
                if (string.IsNullOrWhiteSpace(fsPath)) return;
                if (!Directory.Exists(fsPath)) return;

                int gIcon = GetKnownFolderIconIndex(folderId);
                if (gIcon < 0)
                {
                    gIcon = GetPathIconIndex(fsPath);
                }
                string? gName = GetDisplayName(GetKnownFolderGuidToken(folderId));
                int icon = (gIcon >= 0) ? gIcon : GetTypeIconIndex("", true);
                thisPc.Nodes.Add(CreateLazyTreeNode(string.IsNullOrWhiteSpace(gName) ? fallbackText : gName, fsPath, icon));
            }

            /// <summary>
            /// Moves to the parent folder and marks the folder just left as the parent's selection,
            /// so it is highlighted after the move. Nothing happens at a root or when the parent no
            /// longer exists.
            /// </summary>
            internal void GoUp()
            {
                if (string.IsNullOrWhiteSpace(currentPath))
                {
                    return;
                }

                try
                {
                    string oldPath = currentPath;
                    DirectoryInfo? parent = Directory.GetParent(currentPath);
                    if (parent == null)
                    {
                        return;
                    }

                    string parentPath = parent.FullName;
                    if (!Directory.Exists(parentPath))
                    {
                        return;
                    }

                    selectedItemByDirectory[parentPath] = oldPath;
                    NavigateTo(parentPath, true);
                }
                catch
                {
                }
            }

            /// <summary>
            /// Steps the history index back and shows that folder without adding history. If the
            /// folder no longer exists, NavigateTo returns early after the index has already moved,
            /// and the call below still updates the buttons.
            /// </summary>
            internal void GoBack()
            {
                if (historyIndex <= 0) return;
                historyIndex--;
                string p = history[historyIndex];
                NavigateTo(p, false);
                UpdateNavButtons();
            }

            /// <summary>
            /// Mirror of GoBack for the next history entry; it returns when the index is already at
            /// the last entry or has no position.
            /// </summary>
            internal void GoForward()
            {
                if (historyIndex < 0 || historyIndex >= history.Count - 1) return;
                historyIndex++;
                string p = history[historyIndex];
                NavigateTo(p, false);
                UpdateNavButtons();
            }

            /// <summary>
            /// Loads the node's children just before it opens, so the placeholder is replaced by
            /// real folders before they are drawn.
            /// </summary>
            internal void Tree_BeforeExpand(object? s, TreeViewCancelEventArgs e)
            {
                if (e.Node != null)
                {
                    ExpandTreeNode(e.Node);
                }
            }

            /// <summary>
            /// Clicking a node navigates and adds history; selections made by SelectTreePath are
            /// ignored through suppressTreeSelect.
            /// </summary>
            internal void Tree_AfterSelect(object? s, TreeViewEventArgs e)
            {
                if (suppressTreeSelect) return;
                if (e.Node != null)
                {
                    string? p = e.Node.Tag as string;
                    if (p != null)
                    {
                        NavigateTo(p, true);
                    }
                }
            }

            /// <summary>
            /// F5 refreshes with all caches cleared, and Backspace goes back. SuppressKeyPress
            /// keeps the key from also being handled as typed input by the focused control.
            /// </summary>
            internal void OnNavigationKeyDown(object? s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.F5)
                {
                    RefreshView(true);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (e.KeyCode == Keys.Back)
                {
                    GoBack();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }

            internal void OpenInExplorer_Click(object? s, EventArgs e)
            {
                string p = currentPath ?? "";
                if (string.IsNullOrWhiteSpace(p)) { return; }
                if (!Directory.Exists(p)) { return; }
                try
                {
                    // The path is quoted so a folder name with spaces reaches Explorer as one
                    // argument.
                    Process.Start(new ProcessStartInfo("explorer.exe", "\"" + p + "\"") { UseShellExecute = true });
                }
                catch
                {
                }
            }

            public ToolStripMenuItem? openFolderMenuItem;
            public ToolStripSeparator? openFolderSeparator;
            public string? desktopFsPathForMenu;

            public ToolStripMenuItem? copyToClipboard;
            public ToolStripMenuItem? copyName;
            public ToolStripMenuItem? copyPathName;
            public ToolStripMenuItem? selectAllMenuItem;
            public TabPage page = null!;

            /// <summary>
            /// Puts the selected rows on the clipboard, one per line, either as full paths or as
            /// bare names. Separators are trimmed before taking the name, so a folder tag such as
            /// "C:\Data\Logs\" still yields "Logs". Nothing is copied when no name is found.
            /// Clipboard.SetText can throw when another process holds the clipboard, and that case
            /// is ignored.
            /// </summary>
            internal void CopySelectedToClipboard(bool includePath)
            {
                List<string> names = new List<string>();
                foreach (ListViewItem item in list.SelectedItems)
                {
                    string? p = item.Tag as string;
                    if (p == null)
                        continue;

                    if (includePath)
                    {
                        names.Add(p);
                    }
                    else
                    {
                        try
                        {
                            string n = Path.GetFileName(p.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                            if (!string.IsNullOrWhiteSpace(n))
                                names.Add(n);
                        }
                        catch
                        {
                        }
                    }
                }

                if (names.Count == 0)
                    return;

                string txt = string.Join(Environment.NewLine, names);
                try
                {
                    Clipboard.SetText(txt);
                }
                catch
                {
                }
            }

            internal void CopyName_Click(object? s, EventArgs e)
            {
                CopySelectedToClipboard(false);
            }

            internal void CopyPathName_Click(object? s, EventArgs e)
            {
                CopySelectedToClipboard(true);
            }

            /// <summary>
            /// Acts on the first selected row only: folders open in this browser, and existing
            /// files are started through the shell.
            /// </summary>
            internal void OpenSelectedFolderOrFile()
            {
                if (list.SelectedItems.Count == 0) return;
                string? p = list.SelectedItems[0].Tag as string;
                if (string.IsNullOrWhiteSpace(p)) return;
                if (Directory.Exists(p))
                {
                    NavigateTo(p, true);
                    return;
                }
                try
                {
                    // UseShellExecute hands the file to the program registered for its type.
                    if (File.Exists(p))
                        Process.Start(new ProcessStartInfo(p) { UseShellExecute = true });
                }
                catch
                {
                }
            }

            /// <summary>
            /// Opens, in Explorer, the folder that contains the first selected item. Example:
            /// "C:\Data\Logs\" is trimmed to "C:\Data\Logs", and its directory name "C:\Data" is
            /// opened.
            /// </summary>
            internal void OpenParentFolderForSelection()
            {
                if (list.SelectedItems.Count == 0) return;
                string? p = list.SelectedItems[0].Tag as string;
                if (string.IsNullOrWhiteSpace(p)) return;
                try
                {
                    string? folder = Path.GetDirectoryName(p.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                    if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)) return;
                    Process.Start(new ProcessStartInfo("explorer.exe", "\"" + folder + "\"") { UseShellExecute = true });
                }
                catch
                {
                }
            }

            internal void UpdateOpenFolderMenu(bool hasSelection)
            {
                // Without a selection there is no folder to show, so the item and its separator
                // are hidden rather than left as a dead entry.
                if (openFolderMenuItem != null) openFolderMenuItem.Visible = hasSelection;
                if (openFolderSeparator != null) openFolderSeparator.Visible = hasSelection;
            }

            internal void RefreshCurrentListing()
            {
                // The selection is remembered first, so PopulateList puts it back on the reloaded
                // rows.
                RememberViewState();
                PopulateList(currentPath ?? "");
            }

            internal void RefreshMiniExplorerLocalization()
            {
                try
                {
                    // Cached type names may be the translated fallbacks ("Папка", "Файл"), so they
                    // are dropped; RefreshView then rebuilds the tree names and the status texts.
                    typeNameByKey.Clear();
                    RefreshView(false);
                }
                catch
                {
                }
            }

            internal void OnGlobalMouseWheel(object? sender, MouseEventArgs e)
            {
                // Nothing subscribes this handler: the ListView scrolls on the wheel by itself,
                // and the page's Disposed handler only makes sure it is detached.
            }
        }
    }
}
