namespace MyMultiTool;

/// <summary>
/// The parts of the calculator's hh:mm:ss display in typing order; the value times three is the
/// part's first character in the text.
/// </summary>
internal enum TimeSegment
{
    Hours,
    Minutes,
    Seconds
}
