/*
 * Converts objects and strings leniently to numbers and dates, and formats second counts and Unix
 * timestamps. Each converter tries a Convert call first and, on any exception, falls back to
 * TryParse on the text. Null, empty or unparsable input gives 0, or DateTime.Now for dates, rather
 * than an exception. The timestamp helpers parse through ConvertStringTolong and count from the
 * Unix epoch converted to local time. execDateDiff formats its result through
 * SecondChangeHourMinuteString.
 */
namespace GarviTro.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using QuaviNex.Log;

    public static class DataExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ConvertObjectToInt(this object data)
		{
			int num = 0;
			if (data == null)
			{
				return num;
			}
			try
			{
				// Convert.ToInt32 rounds fractions to even and throws on overflow. For 3000000000L
				// both attempts fail, which leaves 0.
				num = Convert.ToInt32(data);
			}
			catch
			{
				int.TryParse(data.ToString(), out num);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long ConvertObjectToLong(this object data)
		{
			long num = (long)0;
			if (data == null)
			{
				return num;
			}
			try
			{
				// Int32 conversion is tried first, so a value beyond its range throws and reaches
				// long.TryParse on its text: 3000000000L comes back as 3000000000.
				num = (long)Convert.ToInt32(data);
			}
			catch
			{
				long.TryParse(data.ToString(), out num);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ConvertStringToInt(this string data)
		{
			int num = 0;
			if (string.IsNullOrEmpty(data))
			{
				return num;
			}
			try
			{
				// Both attempts parse with the current culture, so text that is not an integer,
				// such as "12.5", yields 0.
				num = Convert.ToInt32(data);
			}
			catch
			{
				int.TryParse(data.ToString(), out num);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long ConvertStringTolong(this string data)
		{
			long num = (long)0;
			if (string.IsNullOrEmpty(data))
			{
				return num;
			}
			try
			{
				// A 13-digit millisecond stamp exceeds Int32.MaxValue (2147483647), so it is read
				// by the long.TryParse fallback.
				num = (long)Convert.ToInt32(data);
			}
			catch
			{
				long.TryParse(data, out num);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal ConvertObjectToDecimal(this object data)
		{
			decimal num = new decimal(0);
			if (data == null)
			{
				return num;
			}
			try
			{
				num = Convert.ToDecimal(data);
			}
			catch
			{
				decimal.TryParse(data.ToString(), out num);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal ConvertStringToDecimal(this string data)
		{
			decimal num = new decimal(0);
			if (string.IsNullOrEmpty(data))
			{
				return num;
			}
			try
			{
				num = Convert.ToDecimal(data);
			}
			catch
			{
				decimal.TryParse(data, out num);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime ConvertStringToDateTime(this string data)
		{
			// Only the two exact layouts below are accepted, the full one first. Anything else
			// returns the current time, so a failure looks like now.
			DateTime now = DateTime.Now;
			if (string.IsNullOrEmpty(data))
			{
				return now;
			}
			try
			{
				now = DateTime.ParseExact(data, "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
			}
			catch
			{
				try
				{
					now = DateTime.ParseExact(data, "yyyy-MM-dd", CultureInfo.CurrentCulture);
				}
				catch
				{
				}
			}
			return now;
		}
        /// <summary>
		/// 秒转换成小时与分的字符串
		/// </summary>
		/// <param name="second"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static String SecondChangeHourMinuteToString(int second)
		{
			// The int cast truncates hours toward zero, and minutes are not padded: 3725 seconds
			// gives 1 hour and 125/60 = 2 minutes, so "1:2:00".
			decimal time = decimal.Parse((second * 1.0 / 3600).ToString());
			int minute = (second % 3600) / 60;

			return ((int)time).ToString() + ":" + minute + ":00";
		}


		/// <summary>
		/// 秒转换成小时与分的字符串，若不满10则在前面加0,便于正确排序
		/// </summary>
		/// <param name="second"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static String SecondChangeHourMinuteString(int second)
		{
			decimal time = decimal.Parse((second * 1.0 / 3600).ToString());
			int minute = (second % 3600) / 60;
			String houreStr = ((int)time).ToString();

			// Hours 0 to 9 get two digits, so 37800 seconds gives "10:30". Negative hours are left
			// unpadded.
			if ((int)time < 10 && (int)time >= 0)
			{
				houreStr = ((int)time).ToString("00");
			}
			// For a negative span under an hour the cast gives 0 and loses the sign, so the sign
			// is added back. -1500 seconds gives "00" and minute -25, so "-00:25"; -5400 seconds
			// gives "-1:30".
			if (second < 0 && (int)time == 0)
			{
				houreStr = "-" + houreStr;
			}

			if (minute < 0)
			{
				minute = -minute;
			}
			String minuteStr = minute.ToString();
			if (minute < 10 && minute >= 0)
			{
				minuteStr = minute.ToString("00");
			}

			return houreStr + ":" + minuteStr;
		}

        /// <summary>
        /// this function is a simulator of tsql's datediff function
        /// <param name="dateBegin">this begin date</param>
        /// <param name="dateEnd">this end date</param>
        /// <param name="isDuration">if return duration time</param>
        /// <returns>duration time</returns>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static String execDateDiff(DateTime dateBegin, DateTime dateEnd,bool isDuration=true)
		{
			TimeSpan dateDiff = new TimeSpan(dateBegin.Ticks);
			TimeSpan dateDiff2 = new TimeSpan(dateEnd.Ticks);
			// The result is begin minus end. With isDuration the sign is dropped; otherwise a
			// later begin is positive. Begin 08:00 and end 09:30 give "01:30", or "-1:30" without
			// isDuration. Fractional seconds are truncated.
			TimeSpan dateDiff_tmp = dateDiff.Subtract(dateDiff2).Duration();
			if (!isDuration)
			{
				dateDiff_tmp = dateDiff.Subtract(dateDiff2);
			}

			return SecondChangeHourMinuteString((int)dateDiff_tmp.TotalSeconds);
		}
		/// <summary>
		/// 从字典中获取键值
		/// </summary>
		/// <param name="indentDic"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static String getDicValue(Dictionary<String, Object> indentDic, String key)
		{
			if (indentDic == null || indentDic.Count == 0 || string.IsNullOrEmpty(key))
			{
				return null;
			}
			else if (!indentDic.ContainsKey(key))
			{
				return null;
			}
			else if (indentDic[key] == null)
			{
				return null;
			}
			else
			{
				return indentDic[key].ToString();
			}
		}
		/// <summary>
		/// 时间戳时间戳转换为datatime
		/// </summary>
		/// <param name="timeStamp">时间戳</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime StringTimeStampToDateTime(this String timeStamp)
		{
			if (string.IsNullOrEmpty(timeStamp))
			{
				return DateTime.Now;
			}
			DateTime dtResult = DateTime.Now;

			// Exactly 10 characters are read as seconds and any other length as milliseconds, so
			// "60" is 60 ms after the epoch. Unparsable text converts to 0 and gives the epoch
			// itself.
			if (timeStamp.Length == 10)
			{
				DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

				dtResult = dtStart.AddSeconds(timeStamp.ConvertStringTolong());

			}
			else
			{
				dtResult = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddMilliseconds(timeStamp.ConvertStringTolong());
			}
			return dtResult;
		}
		/// <summary>
		/// datetime转换为unixtime utc时间戳 
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UInt64 StringDateTimeToDateTime(this DateTime time)
		{
			DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
			// A tick is 100 ns, so dividing by 10,000,000 gives whole seconds, truncated.
			// time.Kind is ignored. A time before the epoch gives a negative number, which
			// Convert.ToUInt64 rejects with OverflowException.
			return Convert.ToUInt64(((time.Ticks - startTime.Ticks) / 10000000L).ToString());
		}
	}
}
