using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Streams a download straight into a file, through the caller's buffer, instead of holding it in
/// memory. The file is created when the first bytes arrive (the folder must already exist), or
/// appended to when append is set. Cancel stops writing and, when deleteOnCancel is set, removes
/// the partial file so a retry starts clean.
/// </summary>
public class ToFileDownloadHandler : DownloadHandlerScript
{
    private readonly string path;
    private readonly string exerciseId;
    private readonly bool deleteOnCancel;
    private readonly bool append;
    private readonly string url;
    private FileStream fileStream;
    private bool canceled;
    private ulong expected;
    private ulong received;

    public ToFileDownloadHandler(byte[] buffer, string path, string exerciseId, bool deleteOnCancel, bool append, string url)
        : base(buffer)
    {
        this.path = path;
        this.exerciseId = exerciseId;
        this.deleteOnCancel = deleteOnCancel;
        this.append = append;
        this.url = url;
    }

    protected override void ReceiveContentLengthHeader(ulong contentLength)
    {
        expected = contentLength;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (canceled || data == null)
        {
            return false;
        }

        if (fileStream == null)
        {
            fileStream = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }

        fileStream.Write(data, 0, dataLength);
        received += (ulong)dataLength;
        return true;
    }

    protected override void CompleteContent()
    {
        CloseFile();
        Debug.Log("[dl] saved " + url + " (exercise " + exerciseId + ") to " + path);
    }

    protected override float GetProgress()
    {
        return expected == 0 ? 0f : (float)received / expected;
    }

    public void Cancel()
    {
        canceled = true;
        CloseFile();
        if (deleteOnCancel && File.Exists(path))
        {
            File.Delete(path);
        }
    }

    private void CloseFile()
    {
        if (fileStream != null)
        {
            fileStream.Dispose();
            fileStream = null;
        }
    }
}
