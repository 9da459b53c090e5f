/*
 * Packs a string into Base64 text and back. Compress gzips the string's UTF-8 bytes and puts their
 * uncompressed length in four bytes in front. Decompress reads that length back to size its output
 * buffer before unzipping. Output of one is meant only as input for the other.
 */
using System;
using System.Text;

namespace CompressionUtils
{
	internal static class StringCompressor
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string Compress(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return "";
			}
			byte[] bytes = global::System.Text.Encoding.UTF8.GetBytes(text);
			System.IO.MemoryStream memoryStream;
			using (memoryStream = new System.IO.MemoryStream())
			{
				// leaveOpen is true so that disposing the gzip stream, which flushes its final
				// block, leaves memoryStream open for the copy below.
				using (System.IO.Compression.GZipStream gzipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Compress, true))
				{
					gzipStream.Write(bytes, 0, bytes.Length);
				}
				memoryStream.Position = 0L;
				byte[] array = new byte[memoryStream.Length];
				memoryStream.Read(array, 0, array.Length);
				// The layout is four length bytes from BitConverter, in the machine's byte order,
				// followed by the gzip data; for example "héllo" gives 6 UTF-8 bytes, so the
				// prefix holds 6.
				byte[] array2 = new byte[array.Length + 4];
				global::System.Buffer.BlockCopy(array, 0, array2, 4, array.Length);
				global::System.Buffer.BlockCopy(global::System.BitConverter.GetBytes(bytes.Length), 0, array2, 0, 4);
				return global::System.Convert.ToBase64String(array2);
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string Decompress(string compressedText)
		{
			if (string.IsNullOrEmpty(compressedText))
			{
				return "";
			}
			byte[] array = global::System.Convert.FromBase64String(compressedText);
			string result;
			using (global::System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				// This throws if the decoded array has fewer than four bytes. The loop below stops
				// once the buffer is full or the gzip stream ends.
				int num = global::System.BitConverter.ToInt32(array, 0);
				memoryStream.Write(array, 4, array.Length - 4);
				byte[] array2 = new byte[num];
				memoryStream.Position = 0L;
				using (System.IO.Compression.GZipStream gzipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress))
				{
					int offset = 0;
					int read;
					while (offset < array2.Length && (read = gzipStream.Read(array2, offset, array2.Length - offset)) > 0)
					{
						offset += read;
					}
				}
				result = global::System.Text.Encoding.UTF8.GetString(array2);
			}
			return result;
		}
	}
}
