using System;
using System.Collections.Generic;

namespace MyMultiTool;

/// <summary>
/// One file browser's place: its folder, whether it has been listed yet, its name column width,
/// the entries of its path box, and the child last selected in each folder.
/// </summary>
internal sealed class FileBrowserState
{
    public FileBrowserState(string initialPath)
    {
        CurrentPath = initialPath;
    }

    public string CurrentPath { get; set; }
    public bool Loaded { get; set; }
    public int NameColumnWidth { get; set; }
    /// <summary>
    /// Kept in the order of the path box's items, so an index of one is an index of the other.
    /// </summary>
    public List<PathEntry> PathEntries { get; } = new List<PathEntry>();
    public Dictionary<string, string> LastSelectedChildByDirectory { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    internal sealed class PathEntry
    {
        public PathEntry(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
