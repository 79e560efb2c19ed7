// Stand-in for the engine maker's SharpZipLib package (Unity.SharpZipLib.Utils.ZipUtility),
// handed on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace Unity.SharpZipLib.Utils
{
    /// <summary>Zip helpers.</summary>
    public static partial class ZipUtility
    {
        /// <summary>Extracts every entry of a zip file into a folder; a password is not supported.</summary>
        public static void UncompressFromZip(string archivePath, string password, string outFolder)
        {
            Directory.CreateDirectory(outFolder);
            ZipFile.ExtractToDirectory(archivePath, outFolder, true);
        }
    }
}
