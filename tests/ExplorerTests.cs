using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MyMultiTool.Tests;

public class ExplorerTests
{
    private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;


    /// <summary>The Mini Explorer opened on a temp folder of two folders and three files.</summary>
    private sealed class Ex
    {
        public MainForm Form = null!;
        public TabPage Page = null!;
        public ListView List = null!;
        public TreeView Tree = null!;
        public TextBox PathBox = null!;
        public string Dir = "";

        public string[] Names => List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        public string ItemsStatus => Ui.Find<Label>(Page, l => l.TextAlign == System.Drawing.ContentAlignment.MiddleLeft).Text;
        public string SelectionStatus => Ui.Find<Label>(Page, l => l.TextAlign == System.Drawing.ContentAlignment.MiddleRight).Text;
        public void Key(Control c, Keys keys) => Ui.Raise(c, "OnKeyDown", new KeyEventArgs(keys));
        public Button Btn(string text) => Ui.Button(Page, text);

        public void Go(string path)
        {
            PathBox.Text = path;
            Btn(Localization.Translate("Go")).PerformClick();
        }

        public void Select(params string[] names)
        {
            List.SelectedItems.Clear();
            foreach (ListViewItem it in List.Items)
                it.Selected = names.Contains(it.Text);
        }

        public ToolStripMenuItem Menu(string key) =>
            Ui.MenuItems(List.ContextMenuStrip!.Items).First(i => i.Text == Localization.Translate(key));
    }

    private static void WithExplorer(Action<Ex> body)
    {
        var dir = Ui.NewTempDir();
        try
        {
            Directory.CreateDirectory(Path.Combine(dir, "a_dir"));
            Directory.CreateDirectory(Path.Combine(dir, "b_dir"));
            File.WriteAllBytes(Path.Combine(dir, "a.log"), new byte[3000]);
            File.WriteAllBytes(Path.Combine(dir, "b.txt"), new byte[10]);
            File.WriteAllBytes(Path.Combine(dir, "c.txt"), new byte[500]);
            Ui.WithMainForm(form =>
            {
                var page = Ui.Tab(form, "MiniExplorer");
                var ex = new Ex
                {
                    Form = form,
                    Page = page,
                    List = Ui.Find<ListView>(page, _ => true),
                    Tree = Ui.Find<TreeView>(page, _ => true),
                    PathBox = Ui.Find<TextBox>(page, _ => true),
                    Dir = dir
                };
                ex.Go(dir);
                body(ex);
            });
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void Starts_at_the_desktop_with_This_PC_its_existing_known_folders_and_the_drives()
    {
        var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        bool made = !Directory.Exists(desktop);
        Directory.CreateDirectory(desktop);
        try
        {
            Ui.WithMainForm(form =>
            {
                var page = Ui.Tab(form, "MiniExplorer");
                Assert.Equal(desktop, Ui.Find<TextBox>(page, _ => true).Text);
                var root = Ui.Find<TreeView>(page, _ => true).Nodes.Cast<TreeNode>().Single(n => n.Name == "ThisPC");
                Assert.Equal(Localization.Translate("This PC"), root.Text);
                string? Known(Environment.SpecialFolder f) => MainForm.TryGetSpecialFolderPath(f);
                var known = new[]
                {
                    Known(Environment.SpecialFolder.DesktopDirectory), Known(Environment.SpecialFolder.MyDocuments), MainForm.GetDownloads(),
                    Known(Environment.SpecialFolder.MyPictures), Known(Environment.SpecialFolder.MyMusic), Known(Environment.SpecialFolder.MyVideos)
                }.Where(p => p != null).ToList();
                var drives = DriveInfo.GetDrives().Select(d => d.Name).ToList();
                var tags = root.Nodes.Cast<TreeNode>().Select(n => (string)n.Tag).ToList();
                Assert.Equal(known.Concat(drives), tags);
            });
        }
        finally
        {
            if (made)
                Directory.Delete(desktop);
        }
    }

    [Fact]
    public void Navigates_by_path_box_tree_list_buttons_keys_and_mouse_and_shows_the_status()
    {
        WithExplorer(ex =>
        {
            Assert.Equal(new[] { "a_dir", "b_dir", "a.log", "b.txt", "c.txt" }, ex.Names);
            Assert.Equal(Localization.Format("{0} items ({1} files, {2} folders)", 5, 3, 2), ex.ItemsStatus);
            var file = ex.List.Items[4];
            Assert.Equal(File.GetLastWriteTime(Path.Combine(ex.Dir, "c.txt")).ToString("g"), file.SubItems[1].Text);
            Assert.NotEqual("", file.SubItems[2].Text);
            Assert.Equal("500 B", file.SubItems[3].Text);
            Assert.Equal("", ex.List.Items[0].SubItems[3].Text);
            ex.Select("a.log", "c.txt", "a_dir");
            Assert.Equal(Localization.Format("{0} items selected   {1}", 3, MainForm.FormatBytesUpToTerabytes(3500)), ex.SelectionStatus);

            string a = Path.Combine(ex.Dir, "a_dir"), b = Path.Combine(ex.Dir, "b_dir");
            void Step(Action act, string expected)
            {
                act();
                Assert.Equal(expected, ex.PathBox.Text);
            }
            Step(() => { ex.Select("a_dir"); Ui.Raise(ex.List, "OnDoubleClick", EventArgs.Empty); }, a);
            Assert.Empty(ex.Names);
            Step(() => ex.Btn("◀").PerformClick(), ex.Dir);
            Step(() => ex.Btn("▶").PerformClick(), a);
            Step(() => ex.Key(ex.List, Keys.Alt | Keys.Left), ex.Dir);
            Step(() => ex.Key(ex.List, Keys.Alt | Keys.Right), a);
            Step(() => Ui.Raise(ex.List, "OnMouseDown", new MouseEventArgs(MouseButtons.XButton1, 1, 5, 5, 0)), ex.Dir);
            Step(() => Ui.Raise(ex.List, "OnMouseDown", new MouseEventArgs(MouseButtons.XButton2, 1, 5, 5, 0)), a);
            Step(() => ex.Btn("▲").PerformClick(), ex.Dir);
            // Up selects the folder just left.
            Assert.Equal(new[] { "a_dir" }, ex.List.SelectedItems.Cast<ListViewItem>().Select(i => i.Text));
            Step(() => { ex.Select("b_dir"); ex.Key(ex.List, Keys.Enter); }, b);
            Step(() => ex.Tree.SelectedNode = ex.Tree.SelectedNode.Parent, ex.Dir);
            Step(() => { ex.PathBox.Text = a; ex.Key(ex.PathBox, Keys.Enter); }, a);
            // A side button's press and release make one step.
            var side = new MouseEventArgs(MouseButtons.XButton1, 1, 5, 5, 0);
            Step(() => { Ui.Raise(ex.List, "OnMouseDown", side); Ui.Raise(ex.List, "OnMouseUp", side); }, ex.Dir);
        });
    }

    [Fact]
    public void A_path_that_does_not_exist_changes_nothing()
    {
        WithExplorer(ex =>
        {
            var status = ex.ItemsStatus;
            ex.Go(Path.Combine(ex.Dir, "missing"));
            Assert.Equal(5, ex.List.Items.Count);
            Assert.Equal(status, ex.ItemsStatus);
            Assert.False(ex.Btn("◀").Enabled);
            Assert.Equal(ex.Dir, (string)ex.Tree.SelectedNode.Tag);
        });
    }

    [Fact]
    public void Column_clicks_cycle_ascending_descending_and_original_with_folders_first()
    {
        WithExplorer(ex =>
        {
            void Click(int col, params string[] expected)
            {
                Ui.Raise(ex.List, "OnColumnClick", new ColumnClickEventArgs(col));
                Assert.Equal(expected, ex.Names);
            }
            Click(3, "a_dir", "b_dir", "b.txt", "c.txt", "a.log");
            Click(3, "a_dir", "b_dir", "a.log", "c.txt", "b.txt");
            Click(3, "a_dir", "b_dir", "a.log", "b.txt", "c.txt");
            Click(0, "a_dir", "b_dir", "a.log", "b.txt", "c.txt");
            Click(0, "b_dir", "a_dir", "c.txt", "b.txt", "a.log");
        });
    }

    [Fact]
    public void File_browser_sorting_keeps_the_up_row_first_and_folders_above_files()
    {
        var dir = Ui.NewTempDir();
        try
        {
            Ui.WithMainForm(form =>
            {
                var list = new ListView();
                ListViewItem Row(string name, string size, string? tag) => new ListViewItem(new[] { name, size, "", "" }) { Tag = tag };
                Directory.CreateDirectory(Path.Combine(dir, "y_dir"));
                Directory.CreateDirectory(Path.Combine(dir, "z_dir"));
                list.Items.AddRange(new[]
                {
                    Row("..", "", dir), Row("b.txt", MainForm.FormatBytes(100), null), Row("z_dir", "", Path.Combine(dir, "z_dir")),
                    Row("a.txt", MainForm.FormatBytes(2048), null), Row("y_dir", "", Path.Combine(dir, "y_dir"))
                });
                var attach = typeof(MainForm).GetMethod("AttachFileBrowserTriStateSorting", Hidden)!;
                var sorter = attach.Invoke(form, new object[] { list, (Func<ListViewItem, bool>)(i => i.Text == "..") })!;
                sorter.GetType().GetMethod("ResetBaseline")!.Invoke(sorter, null);
                void Click(int col, string order)
                {
                    Ui.Raise(list, "OnColumnClick", new ColumnClickEventArgs(col));
                    Assert.Equal(order, string.Join(" ", list.Items.Cast<ListViewItem>().Select(i => i.Text)));
                }
                Click(0, ".. y_dir z_dir a.txt b.txt");
                Click(0, ".. z_dir y_dir b.txt a.txt");
                Click(0, ".. b.txt z_dir a.txt y_dir");
                Click(1, ".. z_dir y_dir b.txt a.txt");
                Click(1, ".. z_dir y_dir a.txt b.txt");
            });
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void Size_sort_keys_read_the_current_cultures_decimal_mark_and_the_invariant_one()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        IComparable Key(string size) => MainForm.GetListViewSortKey(1, new ListViewItem(new[] { "f", size }));
        try
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(1536L, Key("1,5 KB"));
            Assert.Equal(1536L, Key("1.5 KB"));
            Assert.Equal(1L << 40, Key("1,0 TB"));
            Assert.Equal(-1L, Key(""));
            Assert.Equal(-1L, Key("12 XB"));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Copy_to_clipboard_puts_names_or_full_paths_one_a_line()
    {
        WithExplorer(ex =>
        {
            ex.Select("a_dir", "c.txt");
            ex.Menu("Name").PerformClick();
            Assert.Equal("a_dir" + Environment.NewLine + "c.txt", Clipboard.GetText());
            ex.Menu("Path + Name").PerformClick();
            Assert.Equal(Path.Combine(ex.Dir, "a_dir") + Environment.NewLine + Path.Combine(ex.Dir, "c.txt"), Clipboard.GetText());
        });
    }

    [Fact]
    public void Select_all_menu_and_ctrl_a_select_every_row()
    {
        WithExplorer(ex =>
        {
            ex.Menu("Select All").PerformClick();
            Assert.Equal(5, ex.List.SelectedItems.Count);
            Assert.Equal(Localization.Format("{0} items selected   {1}", 5, MainForm.FormatBytesUpToTerabytes(3510)), ex.SelectionStatus);
            ex.Select();
            ex.Key(ex.List, Keys.Control | Keys.A);
            Assert.Equal(5, ex.List.SelectedItems.Count);
        });
    }

    [Fact]
    public void Open_folder_hands_the_selections_folder_to_explorer_and_hides_without_selection()
    {
        var bin = Ui.NewTempDir();
        var path = Environment.GetEnvironmentVariable("PATH");
        try
        {
            var output = Path.Combine(bin, "out.txt");
            File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\necho \"$*\" > '" + output + "'\n");
            Process("chmod", "+x " + Path.Combine(bin, "explorer.exe"));
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            WithExplorer(ex =>
            {
                var menu = ex.List.ContextMenuStrip!;
                var open = ex.Menu("Open Folder");
                Ui.Raise(menu, "OnOpening", new CancelEventArgs());
                Assert.False(open.Available);
                ex.Select("b.txt");
                Ui.Raise(menu, "OnOpening", new CancelEventArgs());
                Assert.True(open.Available);
                open.PerformClick();
                Assert.True(Ui.PumpUntil(() => File.Exists(output) && File.ReadAllText(output).Trim() == ex.Dir));
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            Directory.Delete(bin, true);
        }
    }

    private static void Process(string file, string args) =>
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file, args) { UseShellExecute = false })!.WaitForExit();

    [Fact]
    public void F5_reloads_the_folder_and_keeps_the_selection()
    {
        WithExplorer(ex =>
        {
            ex.Select("c.txt");
            File.WriteAllText(Path.Combine(ex.Dir, "d.txt"), "");
            ex.Key(ex.List, Keys.F5);
            Assert.Contains("d.txt", ex.Names);
            Assert.Equal(new[] { "c.txt" }, ex.List.SelectedItems.Cast<ListViewItem>().Select(i => i.Text));
            File.WriteAllText(Path.Combine(ex.Dir, "e.txt"), "");
            ex.Key(ex.Tree, Keys.F5);
            Assert.Contains("e.txt", ex.Names);
        });
    }

    [Fact]
    public void Status_texts_and_tree_names_follow_the_language()
    {
        WithExplorer(ex =>
        {
            Ui.FindMenuItem(ex.Form, "English")!.PerformClick();
            try
            {
                Assert.Equal("5 items (3 files, 2 folders)", ex.ItemsStatus);
                Assert.Equal("This PC", ex.Tree.Nodes[0].Text);
                Assert.Equal("Folder", ex.List.Items[0].SubItems[2].Text);
            }
            finally
            {
                Ui.FindMenuItem(ex.Form, "Български")!.PerformClick();
            }
        });
    }
}
