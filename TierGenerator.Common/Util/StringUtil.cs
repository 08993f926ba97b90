/*
 * String helpers for picking one word by index and for shortening text with an ellipsis.
 */
using System;
using System.Text;

namespace TierGenerator.Common.Util
{
	public static class StringUtil
	{
		/// <summary>
		/// Words are split on spaces and newlines only and counted from zero; GetWord("a  b\nc", 2)
		/// gives c, and an index past the end gives an empty string.
		/// </summary>
		public static String GetWord(String str, int wordIndex)
		{
			str = str.Trim().Replace("  ", " ");
			String[] words = str.Split(new Char[] { '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (wordIndex >= words.Length)
			{
				return String.Empty;
			}
			return words[wordIndex];
		}

		/// <summary>
		/// A longer string keeps count minus 3 characters plus ..., so the result is count long;
		/// abcdefgh with 5 gives ab....
		/// </summary>
		public static string TruncateString(string str, int count)
		{
			if (str.Length > count)
			{
				return new StringBuilder().Append(str.Substring(0, count - 3)).Append("...").ToString();
			}

			return str;
		}
	}
}
