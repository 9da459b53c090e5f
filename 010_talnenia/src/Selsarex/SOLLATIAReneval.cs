/*
 * Produces a signed authorization value from a serial number and an activation code.
 * GenerateAuthorizationString draws a random salt from getSalt and hashes the activation code
 * joined to that salt with getHashSha256. It then Base64-encodes the hex digest and signs it with
 * CalcHMACSHA256Hash, keyed by a shared secret. The result is stored in AuthorizationString and
 * returned, so that property stays null until the method runs, and each call yields a new salt and
 * therefore a new string.
 */
namespace Selsarex
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// Identifies the request parameters required for SOLLATIA Renewal
	/// </summary>
	public class SOLLATIAReneval
	{
		/// <summary>
		/// Gets Product Serial Number associated with the SOLLATIA Subscruption Account
		/// </summary>
		public string PSN { get; set; }

		/// <summary>
		/// Gets Activation code assigned to the Product
		/// </summary>
		public string ActivationCode { get; set; }

		/// <summary>
		/// Gets the authorization string which has all the required parameters needed by LIMS for renewal
		/// </summary>
		public string AuthorizationString { get; set; }

		public SOLLATIAReneval(string pSN,string activationCode)
		{
			this.PSN = pSN;
			this.ActivationCode = activationCode;
		}

		/// <summary>
		/// return Authorization String as per the format [PSN].[hash_with_salt].[salt] 
		/// </summary>
		public string GenerateAuthorizationString()
		{
			// generate salt
			string base64_salt = Convert.ToBase64String(getSalt());

			// compute the hash with ActivationCode.salt
			string sha2_hash = getHashSha256(this.ActivationCode + base64_salt);

			// convert the hash to base64
			string base64_sha2_hash = Convert.ToBase64String(Encoding.ASCII.GetBytes(sha2_hash));

			//credential for HMAC
			byte[] credentialByteArray = Encoding.Default.GetBytes("YOUR_SHARED_SECRET");
			string credential = System.Text.Encoding.UTF8.GetString(credentialByteArray);

			// Calc HMAC SHA 256 hash of hash_with_salt with credential(shared secret)
			string signature_hash = CalcHMACSHA256Hash(base64_sha2_hash, credential);

			// A 5-byte salt gives 8 Base64 characters, and the 32-byte HMAC gives 64 hex digits.
			// For a PSN of ABC the result is "NVC ABC.", then the 64 hex digits, a dot, and the
			// 8-character salt.
			this.AuthorizationString = "NVC " + this.PSN + "." + signature_hash + "." + base64_salt;

			return this.AuthorizationString;
		}

		/// <summary>
		/// compute HMAC SHA256 hash“ - HMAC algorithm introduces shared secret (credentials) that is used during hash calculation to increase security.
		/// </summary>
		private static string CalcHMACSHA256Hash(string plaintext, string salt)
		{
			Encoding encoding = Encoding.Default;

			byte[] messageBytes = encoding.GetBytes(plaintext);
			byte[] keyBytes = encoding.GetBytes(salt);
			HMACSHA256 hash = new HMACSHA256(keyBytes);

			byte[] messageHash = hash.ComputeHash(messageBytes);

			// Each of the 32 digest bytes becomes two lowercase hex digits, giving a 64-character
			// string.
			return string.Join("", messageHash.ToList().Select(b => b.ToString("x2")).ToArray());
		}

		/// <summary>
		/// generates a SHA256 hash based on the input string
		/// </summary>
		private static string getHashSha256(string text)
		{
			// Encoding.Unicode turns each character into two UTF-16 bytes, so the digest, and
			// every signature built on it, depends on this choice.
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			SHA256Managed hashMachine256 = new SHA256Managed();
			byte[] hash256 = hashMachine256.ComputeHash(bytes);
			string hashString = string.Empty;

			foreach (byte x in hash256)
			{
				hashString += String.Format("{0:x2}", x);
			}

			return hashString;
		}

		/// <summary>
		/// Converts a string to stream object
		/// </summary>
		private static Stream GenerateStreamFromString(string s)
		{
			// The writer is not disposed because disposing it would close the stream, and
			// rewinding to position 0 lets a reader start at the written text.
			MemoryStream stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);

			writer.Write(s);
			writer.Flush();
			stream.Position = 0;

			return stream;
		}

		/// <summary>
		/// Generates a Salt to be used during hash calculation
		/// </summary>
		private static byte[] getSalt()
		{
			var rnd = new RNGCryptoServiceProvider();
			byte[] randombits = new byte[5];

			// GetNonZeroBytes gives every byte a value from 1 to 255, so the salt never contains a
			// zero byte.
			rnd.GetNonZeroBytes(randombits);

			return randombits;
		}
	}
}
