namespace MyMultiTool;

internal enum FileTransferStatus
{
    Pending,
    InProgress,
    Completed,
    Skipped,
    Error
}
