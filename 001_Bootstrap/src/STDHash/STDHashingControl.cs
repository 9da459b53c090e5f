/*
 * File hashing of the installer's STDHash assembly (which the tree lacks; built into Bootstrap),
 * used by the --testhashing switch.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace STDHash
{
    public static class STDHashingControl
    {
        /// <summary>The file's hash as upper-case hex; hashType is an algorithm name such as SHA1, SHA256 or MD5.</summary>
        public static string HashOfFile(string path, string hashType)
        {
            using (HashAlgorithm algorithm = HashAlgorithm.Create(hashType))
            using (FileStream stream = File.OpenRead(path))
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in algorithm.ComputeHash(stream))
                    sb.AppendFormat("{0:X2}", b);
                return sb.ToString();
            }
        }
    }
}
