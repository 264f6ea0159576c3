/*
 * Wraps a path on the local disk, checks that it exists and opens it read-only as a text reader,
 * which the caller must dispose.
 */
using System.IO;

namespace SimpleFramework;

public class DiskFile : IFile
{
    public string FileName { get; }

    public bool OnDisk => true;

    public string DirectoryName => Path.GetDirectoryName(FileName);

    public DiskFile(string fileName)
    {
        FileName = fileName;
    }

    public bool Exists()
    {
        return File.Exists(FileName);
    }

    public StreamReader CreateStreamReader()
    {
        FileStream fileStream = null;
        try
        {
            fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader result = new StreamReader(fileStream);
            // Clearing the local hands the stream to the reader, so the finally block disposes it
            // only when the reader's constructor threw.
            fileStream = null;
            return result;
        }
        finally
        {
            fileStream?.Dispose();
        }
    }
}
