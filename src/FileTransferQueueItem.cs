namespace MyMultiTool;

/// <summary>
/// A struct, because the worker copies an item out of the queue, changes the copy and stores it
/// back by index under the lock; readers of the queue never see a half-changed item. Properties
/// (not fields) so System.Text.Json writes them to the saved queue.
/// </summary>
internal struct FileTransferQueueItem
{
    public string SourcePath { get; set; }
    public string DestinationPath { get; set; }
    /// <summary>
    /// Shared by all files that came from one selected folder; empty for a single file.
    /// </summary>
    public string GroupId { get; set; }
    public string GroupRoot { get; set; }
    public FileTransferStatus Status { get; set; }
    public long TotalBytes { get; set; }
    public long BytesTransferred { get; set; }
    public double SpeedMBps { get; set; }
    public string LastError { get; set; }
}
