/*
 * Reads a file embedded as a manifest resource in the assembly that holds this code, so it
 * presents as an IFile that is never on disk.
 */
using System.IO;
using System.Reflection;

namespace SimpleFramework
{
    public class ResourceFile : IFile
    {
        public ResourceFile(string resourcePath, string fileName)
        {
            // The resource name joins the path and the file name with a dot. For example, "Assets"
            // and "a.txt" give "Assets.a.txt".
            ResourceName = resourcePath + "." + fileName;
            FileName = fileName;
        }

        public string ResourceName { get; }

        public string FileName { get; }

        public bool OnDisk => false;

        public string DirectoryName => "";

        public StreamReader CreateStreamReader()
        {
            // GetExecutingAssembly gives the assembly containing this class, so only resources
            // embedded there are found.
            var assembly = Assembly.GetExecutingAssembly();
            Stream stream = null;
            try
            {
                stream = assembly.GetManifestResourceStream(ResourceName);
                var reader = new StreamReader(stream);
                stream = null; // don't dispose now that ownership has been passed to the StreamReader
                return reader;
            }
            finally
            {
                // This disposes the stream only if the StreamReader constructor threw, since in
                // that case no reader took ownership of it.
                stream?.Dispose();
            }
        }

        /// <summary>
        /// Assume files exist
        /// </summary>
        public bool Exists()
        {
            // No lookup is made, so a missing resource only shows up when CreateStreamReader is
            // called.
            return true;
        }
    }
}
