/*
 * Hashes a string with MD5 and returns uppercase hex. On any error it logs and returns an empty
 * string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using QuaviNex.Log;

namespace VeltaVia.Modules.Common
{
	public class MD5Helper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string MD5ToString(string argString)
		{
			try
			{
				MD5 mD = new MD5CryptoServiceProvider();
				byte[] bytes = Encoding.Default.GetBytes(argString);
				byte[] array = mD.ComputeHash(bytes);
				string text = string.Empty;
				for (int i = 0; i < array.Length; i++)
					text += array[i].ToString("X").PadLeft(2, '0');
				return text;
			}
			catch (Exception ex)
			{
				LogHelper.WriteErrorLog(typeof(MD5Helper), "MD5????" + ex.Message + "?????????????????????????????????", ex);
				return "";
			}
		}
	}
}
