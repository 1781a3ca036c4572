namespace MyMultiTool;

/// <summary>
/// The answer for a destination file that is shorter than its source.
/// </summary>
internal enum FileResumeChoice
{
    Continue,
    Restart,
    Skip
}
