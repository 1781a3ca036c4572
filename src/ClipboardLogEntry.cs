using System;

namespace MyMultiTool;

/// <summary>
/// One clipboard text written to the day's log, with the time it was first seen.
/// </summary>
internal sealed class ClipboardLogEntry
{
    public ClipboardLogEntry(DateTime timestamp, string text)
    {
        Timestamp = timestamp;
        Text = text;
    }

    public DateTime Timestamp { get; }
    public string Text { get; }
}
