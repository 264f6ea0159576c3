using System.IO;

namespace SimpleFramework
{
    /// <summary>
    /// A readable file, on disk or embedded in the assembly.
    /// </summary>
    public interface IFile
    {
        string FileName { get; }

        bool OnDisk { get; }

        string DirectoryName { get; }

        bool Exists();

        StreamReader CreateStreamReader();
    }
}
