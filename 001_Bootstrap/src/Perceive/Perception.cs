/*
 * The machine id of the installer's Perceive assembly (which the tree lacks; built into Bootstrap):
 * BootstrapPlugin.invoke_Perceive_Initialize gathers the board serial and MAC addresses and
 * Affinity.LongDetermine turns them into the 64-bit id kept in Perception.UserID.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Perceive
{
    public class Perception
    {
        public Int64 UserID;
    }

    public class Affinity
    {
        private readonly bool _allowNegative;

        /// <summary>allowNegative false keeps every id at zero or above.</summary>
        public Affinity(bool allowNegative)
        {
            _allowNegative = allowNegative;
        }

        /// <summary>The same text always gives the same id: the first 8 bytes of its SHA-256.</summary>
        public Int64 LongDetermine(string raw)
        {
            using (SHA256 sha = SHA256.Create())
            {
                Int64 id = BitConverter.ToInt64(sha.ComputeHash(Encoding.UTF8.GetBytes(raw)), 0);
                return _allowNegative ? id : id & Int64.MaxValue;
            }
        }
    }
}
