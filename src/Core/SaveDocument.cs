/*
 * Wraps a versioned SaveObject tree and stores it as a binary file, a raw byte array or a gzip
 * Base64 string. The file form is a four-byte tag, a four-byte checksum and an encryption flag
 * byte, followed by the version and root written through SaveStream. The checksum is SaveStream's
 * CRC masked with the key's first four bytes. Saving goes through a temporary file and keeps the
 * previous file as a backup, and loading falls back to that backup when the main file is missing,
 * unreadable or fails its checks.
 */
using System;
using System.IO;
using System.Linq;
using System.IO.Compression;
using UnityEngine;

namespace TelneDor.Core
{
    public class SaveDocument
    {
        /// <summary>
        /// Version given to documents built without one and to the empty documents FormRawBytes
        /// returns.
        /// </summary>
        public const int UndefinedVersion = 0;

        private static readonly byte[] BinaryTag = new byte[] { 70, 83, 68, 49 }; //FSD1

        private static readonly string BackupExtension = ".bkp";

        public SaveObject Root { get; set; }
        public int Version { get; set; }

        public SaveDocument()
        {
            Version = UndefinedVersion;
            Root = new SaveObject();
        }

        public SaveDocument(int version)
        {
            Version = version;
            Root = new SaveObject();
        }


        public SaveDocument(int version, SaveObject root)
        {
            Version = version;
            Root = root;
        }

        public SaveDocument(SaveObject root)
        {
            Version = UndefinedVersion;
            Root = root;
        }

        /// <summary>
        /// Writes the version first, then the root, which is the order ReadBinary reads them in.
        /// Each side uses its own new KeyStore, so "$n" references resolve only against keys seen
        /// in this body.
        /// </summary>
        void WriteBinary(BinaryWriter writer)
        {
            writer.Write(Version);
            Root.WriteBinary(writer, new KeyStore());
        }

        void ReadBinary(BinaryReader reader)
        {
            Version = reader.ReadInt32();
            Root.ReadBinary(reader, new KeyStore());
        }

        #region LoadSave

        /// <summary>
        /// Appends ".bin", so "slot1" is written to slot1.bin; Load adds the same suffix.
        /// </summary>
        public bool Save(string savePath, byte[] encryptionKey)
        {
            return SaveToBinary(savePath + ".bin", encryptionKey);
        }

        /// <summary>
        /// The write order keeps one good copy on disk. The new data goes to slot1.bin.tmp, the old
        /// slot1.bin becomes slot1.bin.bkp (replacing any older backup), and only then is the temp
        /// file renamed into place. Any exception is logged and reported as false.
        /// </summary>
        bool SaveToBinary(string savePath, byte[] encryptionKey)
        {
            var tempPath = savePath + ".tmp";
            var backupPath = savePath + BackupExtension;

            bool result = false;
            try
            {
                using (var stream = File.Create(tempPath))
                {
                    if (!SaveToBinary(stream, encryptionKey))
                    {
                        // Turns a failed write into the catch path before any rename, so the
                        // existing file and its backup stay as they were.
                        throw new IOException();
                    }
                }

                if (File.Exists(savePath))
                {
                    if (File.Exists(backupPath))
                    {
                        File.Delete(backupPath);
                    }
                    File.Move(savePath, backupPath);
                }

                File.Move(tempPath, savePath);

                result = true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Error writing savegame:" + ex.Message);
                result = false;
            }

            return result;
        }

        bool SaveToBinary(FileStream stream, byte[] encryptionKey)
        {
            stream.Write(BinaryTag, 0, 4);
            // Placeholder that reserves the checksum slot; it is overwritten once the body's CRC
            // is known.
            var checkSum = new byte[4] { 0, 0, 0, 0 };
            stream.Write(checkSum, 0, checkSum.Length);
            // The flag byte tells the reader whether a key is needed. A non-null key must hold at
            // least four bytes, because its first four mask the checksum.
            stream.WriteByte(encryptionKey != null ? (byte)1 : (byte)0);
            using (var saveStream = new SaveStream(stream, encryptionKey))
            {
                using (var writer = new BinaryWriter(saveStream))
                {
                    WriteBinary(writer);
                }
                // The writer has already been closed here, so every body byte has passed through
                // SaveStream before its Crc is read.
                var rawChecksum = encryptionKey != null ? BitConverter.ToUInt32(encryptionKey, 0) : 0;
                checkSum = BitConverter.GetBytes(saveStream.Crc ^ rawChecksum);
            }
            // Offset 4 is just past the tag, where the placeholder sits; this requires a seekable
            // stream.
            stream.Seek(4, SeekOrigin.Begin);
            stream.Write(checkSum, 0, checkSum.Length);
            return true;
        }

        public static SaveDocument LoadFromBinary(string savePath, byte[] encryptionKey)
        {
            // A path ending in .bkp never falls back again, which ends the recursion. For example,
            // if slot1.bin is missing the call moves to slot1.bin.bkp; if that is missing too,
            // File.OpenRead throws and the catch returns null.
            var isBackup = Path.GetExtension(savePath) == BackupExtension;
            if (!File.Exists(savePath) && !isBackup)
            {
                return LoadFromBinary(savePath + BackupExtension, encryptionKey);
            }

            SaveDocument doc = null;

            try
            {
                using (var stream = File.OpenRead(savePath))
                {
                    var result = LoadFromBinary(stream, encryptionKey);
                    // A null result means a wrong tag, a missing key or a checksum mismatch, and
                    // each of these also sends the load to the backup.
                    if (result == null && !isBackup)
                    {
                        return LoadFromBinary(savePath + BackupExtension, encryptionKey);
                    }
                    return result;
                }
            }
            catch (Exception)
            {
                // A file that breaks off partway is as damaged as one whose check fails.
                if (!isBackup)
                {
                    doc = LoadFromBinary(savePath + BackupExtension, encryptionKey);
                }
            }
            return doc;
        }

        static SaveDocument LoadFromBinary(FileStream stream, byte[] encryptionKey)
        {
            var doc = new SaveDocument();

            var binaryTag = new byte[4];
            stream.Read(binaryTag, 0, 4);

            if (!binaryTag.SequenceEqual(BinaryTag))
            {
                return null;
            }

            var rawChecksum = new byte[4];
            stream.Read(rawChecksum, 0, 4);
            // A file saved without encryption ignores any key passed in, so one key can be given
            // for both kinds of file. An encrypted file read without a key returns null.
            var hasEncrypt = stream.ReadByte() == 1;
            if (hasEncrypt)
            {
                if (encryptionKey == null)
                {
                    return null;
                }
            }
            else
            {
                encryptionKey = null;
            }

            // Reverses the masking done on save: the stored value XOR the key mask must equal what
            // SaveStream.GetCrc returns for the stream.
            var checkSum = encryptionKey == null ? 0 : BitConverter.ToUInt32(encryptionKey, 0);
            var checkSumResult = BitConverter.ToUInt32(rawChecksum, 0) ^ checkSum;
            if (checkSumResult != SaveStream.GetCrc(stream))
            {
                return null;
            }

            // The body is decoded only after the checksum has passed.
            using (var saveStream = new SaveStream(stream, encryptionKey))
            {
                using (var reader = new BinaryReader(saveStream))
                {
                    doc.ReadBinary(reader);
                }
            }

            return doc;
        }

        /// <summary>
        /// Without a key, an encrypted main file and its backup both come back null.
        /// </summary>
        public static SaveDocument Load(string savePath)
        {
            return Load(savePath, null);
        }

        public static SaveDocument Load(string savePath, byte[] encryptionKey)
        {
            return LoadFromBinary(savePath + ".bin", encryptionKey);
        }

        /// <summary>
        /// For a missing file, File.GetCreationTimeUtc returns a fixed placeholder time instead of
        /// throwing; the static overload below returns defaultDate in that case.
        /// </summary>
        public DateTime GetCreationDateUtc(string savePath)
        {
            return File.GetCreationTimeUtc(savePath + ".bin");
        }

        public static DateTime GetCreationDateUtc(string savePath, DateTime defaultDate = default(DateTime))
        {
            if (File.Exists(savePath + ".bin"))
            {
                return File.GetCreationTimeUtc(savePath + ".bin");
            }
            return defaultDate;
        }

        /// <summary>
        /// Body only, with no tag, checksum, flag or encryption, which matches what FormRawBytes
        /// reads.
        /// </summary>
        public byte[] ToRawBytes()
        {
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    WriteBinary(writer);
                }
                bytes = stream.ToArray();
                stream.Close();
            }
            return bytes;
        }

        public static SaveDocument FormRawBytes(byte[] data)
        {
            // Null or empty input gives an empty document at UndefinedVersion instead of an error.
            if (data == null || data.Length == 0)
            {
                return new SaveDocument();
            }

            SaveDocument doc = null;
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(stream))
                {
                    doc = new SaveDocument();
                    doc.ReadBinary(reader);
                    reader.Close();
                }
                stream.Close();
            }
            return doc;
        }
        #endregion

        /// <summary>
        /// The gzip stream has to be closed before ToArray so its final block gets written, and
        /// MemoryStream.ToArray still works after Close. Any failure is swallowed and gives an
        /// empty string.
        /// </summary>
        public string ToCompressedBase64String()
        {
            string result = string.Empty;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (var compressStream = new GZipStream(stream, CompressionMode.Compress))
                    {
                        using (var writer = new BinaryWriter(compressStream))
                        {
                            WriteBinary(writer);
                            writer.Flush();
                            compressStream.Flush();

                            writer.Close();
                            compressStream.Close();
                            stream.Close();

                            byte[] bytes = stream.ToArray();
                            result = Convert.ToBase64String(bytes);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public static SaveDocument FromCompressedBase64String(string base64String)
        {
            // Returns null for null or empty input and for any decode or read failure, which is
            // also logged as a warning.
            if (string.IsNullOrEmpty(base64String))
            {
                return null;
            }

            SaveDocument result = new SaveDocument();
            try
            {
                using (MemoryStream inputStream = new MemoryStream(Convert.FromBase64String(base64String)))
                {
                    using (var compressStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        using (var reader = new BinaryReader(compressStream))
                        {
                            result.ReadBinary(reader);
                            reader.Close();
                            compressStream.Close();
                            inputStream.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = null;
                Debug.LogWarning("Reading data from compress exception:" + ex.Message);
            }
            return result;
        }
    }
}
