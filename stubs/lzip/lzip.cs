// Stands in for the lzip zip plug-in: lists a zip's entries and reads one into a buffer, handing
// on to System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

public class lzip
{
    /// <summary>Entry names of the last getFileInfo call, in archive order (folders left out).</summary>
    public static List<string> ninfo = new List<string>();

    /// <summary>Fills ninfo and returns the total unpacked size. tempDir is not needed here.</summary>
    public static ulong getFileInfo(string zipArchive, string tempDir)
    {
        ninfo.Clear();
        ulong size = 0;
        using (var zip = ZipFile.OpenRead(zipArchive))
        {
            foreach (var entry in zip.Entries)
            {
                if (entry.Name.Length == 0)
                    continue;
                ninfo.Add(entry.FullName);
                size += (ulong)entry.Length;
            }
        }
        return size;
    }

    /// <summary>Reads one entry into buffer; 1 on success, -1 when the entry is missing.</summary>
    public static int entry2Buffer(string zipArchive, string entry, ref byte[] buffer)
    {
        using (var zip = ZipFile.OpenRead(zipArchive))
        {
            var found = zip.GetEntry(entry);
            if (found == null)
                return -1;
            using (var stream = found.Open())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                buffer = memory.ToArray();
            }
        }
        return 1;
    }
}
