using System;
using System.IO;
using System.Security.Cryptography;

namespace BelmeZa
{
	public static class FilesUtils
	{
		/// <summary>
		/// Whether the file's MD5 is a_MD5 (hexadecimal, either case); false when the file is missing.
		/// </summary>
		public static bool CompareMD5WithFile(string a_MD5, string a_Path)
		{
			if(!AllalorTools.IO.File.Exists(a_Path))
			{
				return false;
			}
			
			using(Stream stream = AllalorTools.IO.File.OpenRead(a_Path))
			{
				return string.Equals(Convert.ToHexString(MD5.HashData(stream)), a_MD5, StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
