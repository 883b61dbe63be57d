/*
 * Reads and writes a whole text file at path + "/" + name, either as plain UTF-8 or encrypted with
 * Rijndael. The encrypted methods derive the key and IV from a secret string through
 * Rfc2898DeriveBytes with a fixed salt, so the same secret gives the same key and IV on every
 * call, which lets Read(secret) undo Write(secret, content). The static Read overloads decrypt
 * data already in memory in the same way.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TelneDor.Core
{
    public class SaveFile
    {
        private string _name;
        private string _path;

        public string FullPath
        {
            get { return _path + "/" + _name; }
        }

        public bool Exists
        {
            get
            {
                // A null or empty name reports false without touching the disk.
                return !string.IsNullOrEmpty(_name) && File.Exists(FullPath);
            }
        }

        public SaveFile(string name, string path)
        {
            _name = name;
            _path = path;
        }

        public void Delete()
        {
            // File.Delete does nothing when the file is absent, but it throws when the directory
            // does not exist.
            File.Delete(FullPath);
        }

        public void Write(string content)
        {
            // File.Create truncates an existing file, so every write replaces the whole content.
            using (Stream file = File.Create(FullPath))
            {
                using (StreamWriter writer = new StreamWriter(file, Encoding.UTF8))
                {
                    writer.Write(content);
                    writer.Flush();
                    writer.Close();
                }

                file.Close();
            }
        }

        public void Write(string secret, string content)
        {
            using (var cryptography = new RijndaelManaged())
            {
                var salt = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
                var bytes = new Rfc2898DeriveBytes(secret, salt);
                // Key and IV are successive outputs of one derivation: the first 32 bytes become
                // the 256-bit key and the next 16 the IV, which matches Rijndael's default 128-bit
                // block.
                cryptography.Key = bytes.GetBytes(32);
                cryptography.IV = bytes.GetBytes(16);
                var encryptor = cryptography.CreateEncryptor(cryptography.Key, cryptography.IV);
                using (Stream file = File.Create(FullPath))
                {
                    // Disposing the CryptoStream writes the final padded block, and it is disposed
                    // before the file so that block reaches the file.
                    using (CryptoStream stream = new CryptoStream(file, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                        {
                            writer.Write(content);
                            writer.Flush();
                            writer.Close();
                        }
                        stream.Close();
                    }
                    file.Close();
                }
            }
        }

        /// <summary>
        /// Needs the same secret that Write used, since decryption derives the same key and IV in
        /// the same order.
        /// </summary>
        public string Read(string secret)
        {
            string content = string.Empty;
            using (var cryptography = new RijndaelManaged())
            {
                var salt = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
                var bytes = new Rfc2898DeriveBytes(secret, salt);
                cryptography.Key = bytes.GetBytes(32);
                cryptography.IV = bytes.GetBytes(16);
                var decryptor = cryptography.CreateDecryptor(cryptography.Key, cryptography.IV);

                using (Stream stream = File.OpenRead(FullPath))
                {
                    using (CryptoStream cryStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cryStream, Encoding.UTF8))
                        {
                            content = reader.ReadToEnd();
                            reader.Close();
                        }

                        cryStream.Close();
                    }

                    stream.Close();
                }
            }
            return content;
        }

        public string Read()
        {
            string content = string.Empty;

            using (Stream stream = File.OpenRead(FullPath))
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    content = reader.ReadToEnd();
                    reader.Close();
                }

                stream.Close();
            }

            return content;
        }

        public static string Read(string secret, string content)
        {
            // The string is turned back into bytes with Encoding.Default before decryption, so it
            // has to hold the ciphertext in that encoding.
            var bytes = Encoding.Default.GetBytes(content);
            return Read(secret, bytes);
        }

        public static string Read(string secret, byte[] bytes)
        {
            var content = "";
            using (var cryptography = new RijndaelManaged())
            {
                var salt = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
                var keyBytes = new Rfc2898DeriveBytes(secret, salt);
                cryptography.Key = keyBytes.GetBytes(32);
                cryptography.IV = keyBytes.GetBytes(16);
                var decryptor = cryptography.CreateDecryptor(cryptography.Key, cryptography.IV);

                using (Stream stream = new MemoryStream(bytes))
                {
                    using (CryptoStream cryStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cryStream, Encoding.UTF8))
                        {
                            content = reader.ReadToEnd();
                            reader.Close();
                        }

                        cryStream.Close();
                    }

                    stream.Close();
                }
            }
            return content;
        }
    }
}
