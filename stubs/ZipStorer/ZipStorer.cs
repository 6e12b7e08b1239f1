// Stand-in for ZipStorer, the zip library that PackageHelper calls and that NuGet does not serve.
// Only the members that PackageHelper calls. Reading, extracting and updating an archive are handed
// on to System.IO.Compression.ZipArchive. A new archive (Create) is written here, because ZipArchive
// on .NET Framework and Mono deflates every entry, and an EPUB's first entry, mimetype, must be stored.
using System.Collections.Generic;
using System.Text;

namespace System.IO.Compression
{
    public class ZipStorer
    {
        /// <summary>
        /// Only Store is defined here, where ZipStorer also offers Deflate.
        /// </summary>
        public enum Compression : ushort { Store = 0 }

        public class ZipFileEntry
        {
            public string FilenameInZip;
            internal ZipArchiveEntry Entry;
        }

        public bool EncodeUTF8 = false;

        private ZipArchive archive;

        // A new archive: its stream and the central directory records written at Close.
        private FileStream created;
        private MemoryStream centralDir = new MemoryStream();
        private ushort createdCount;

        /// <summary>
        /// The comment argument is ignored here, unlike ZipStorer, which writes it into the
        /// archive's end record.
        /// </summary>
        public static ZipStorer Create(string filename, string comment)
        {
            return new ZipStorer { created = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite) };
        }

        public static ZipStorer Open(string filename, FileAccess access)
        {
            bool read = access == FileAccess.Read;
            FileStream stream = new FileStream(filename, FileMode.Open, read ? FileAccess.Read : FileAccess.ReadWrite);
            return new ZipStorer { archive = new ZipArchive(stream, read ? ZipArchiveMode.Read : ZipArchiveMode.Update, false, Encoding.UTF8) };
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> entries = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entry in archive.Entries)
                entries.Add(new ZipFileEntry { FilenameInZip = entry.FullName, Entry = entry });
            return entries;
        }

        /// <summary>
        /// The comment argument is ignored on both paths, unlike ZipStorer, which keeps it with the
        /// entry; on an archive from Open, method is ignored as well and the entry is always
        /// stored.
        /// </summary>
        public void AddFile(Compression method, string pathname, string filenameInZip, string comment)
        {
            // Names in a zip always use forward slashes.
            filenameInZip = filenameInZip.Replace('\\', '/');
            if (created == null)
            {
                using (Stream target = archive.CreateEntry(filenameInZip, CompressionLevel.NoCompression).Open())
                using (FileStream source = File.OpenRead(pathname))
                    source.CopyTo(target);
                return;
            }

            byte[] data = File.ReadAllBytes(pathname);
            byte[] name = (EncodeUTF8 ? Encoding.UTF8 : Encoding.GetEncoding(437)).GetBytes(filenameInZip);
            uint offset = (uint)created.Position;
            uint crc = Crc32(data);
            DateTime now = DateTime.Now;
            ushort time = (ushort)(now.Hour << 11 | now.Minute << 5 | now.Second / 2);
            ushort date = (ushort)((now.Year - 1980) << 9 | now.Month << 5 | now.Day);
            ushort flags = (ushort)(EncodeUTF8 ? 0x0800 : 0);

            BinaryWriter local = new BinaryWriter(created);
            local.Write(0x04034b50u);
            WriteCommonHeader(local, flags, (ushort)method, time, date, crc, data.Length, name.Length);
            local.Write((ushort)0);
            local.Write(name);
            local.Write(data);

            BinaryWriter central = new BinaryWriter(centralDir);
            central.Write(0x02014b50u);
            central.Write((ushort)20);
            WriteCommonHeader(central, flags, (ushort)method, time, date, crc, data.Length, name.Length);
            central.Write((ushort)0); // extra field
            central.Write((ushort)0); // comment
            central.Write((ushort)0); // disk
            central.Write((ushort)0); // internal attributes
            central.Write(0u);        // external attributes
            central.Write(offset);
            central.Write(name);
            createdCount++;
        }

        // Stored entries: the compressed size is the size.
        private static void WriteCommonHeader(BinaryWriter w, ushort flags, ushort method, ushort time, ushort date, uint crc, int size, int nameLength)
        {
            w.Write((ushort)20);
            w.Write(flags);
            w.Write(method);
            w.Write(time);
            w.Write(date);
            w.Write(crc);
            w.Write((uint)size);
            w.Write((uint)size);
            w.Write((ushort)nameLength);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        public bool ExtractFile(ZipFileEntry zfe, string filename)
        {
            string folder = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            if (filename.EndsWith("/") || filename.EndsWith("\\"))
                return true;
            using (Stream source = zfe.Entry.Open())
            using (FileStream target = File.Create(filename))
                source.CopyTo(target);
            return true;
        }

        /// <summary>
        /// Always returns true and leaves zip in place, unlike ZipStorer, which rewrites the whole
        /// archive for a removal and returns false when that fails.
        /// </summary>
        public static bool RemoveEntries(ref ZipStorer zip, List<ZipFileEntry> zfes)
        {
            foreach (ZipFileEntry zfe in zfes)
                zfe.Entry.Delete();
            return true;
        }

        public void Close()
        {
            if (archive != null)
                archive.Dispose();
            archive = null;
            if (created == null)
                return;

            uint centralOffset = (uint)created.Position;
            centralDir.WriteTo(created);
            BinaryWriter end = new BinaryWriter(created);
            end.Write(0x06054b50u);
            end.Write((ushort)0);
            end.Write((ushort)0);
            end.Write(createdCount);
            end.Write(createdCount);
            end.Write((uint)centralDir.Length);
            end.Write(centralOffset);
            end.Write((ushort)0);
            end.Flush();
            created.Dispose();
            created = null;
        }
    }
}
