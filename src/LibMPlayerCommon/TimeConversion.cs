/*
 * Converts between seconds and colon-separated time text. The int overload formats HH:MM:SS and
 * rejects negatives, and the string overload parses up to three trailing fields back into seconds.
 */
using System;
using System.Globalization;

namespace LibMPlayerCommon
{
	public class TimeConversion
	{
		public static string ConvertTimeHHMMSS(int timeInSeconds)
		{
			if(timeInSeconds < 0)
			{
				throw new Exception("Invalid time.  Seconds must be greated then >= 0.  Seconds passed in was: " + timeInSeconds);
			}
		
			int iHour = 0;
			int iMinute = 0;
			int iSecond = 0;
			string strHHMMSS = "";
			
			// For 3725, iHour is 1 and 125 remains, then iMinute is 2 and iSecond is 5, giving
			// 01:02:05. Hours of 100 or more keep all their digits because PadLeft only widens.
			if(timeInSeconds >= 3600)
			{
				iHour = timeInSeconds/3600;
				timeInSeconds = timeInSeconds - (iHour * 3600);
			}

			if(timeInSeconds >= 60)
			{
				iMinute = timeInSeconds/60;
				timeInSeconds = timeInSeconds - (iMinute * 60);
			}

			iSecond = timeInSeconds;

			strHHMMSS += iHour.ToString().PadLeft(2, '0') + ":" + 
						iMinute.ToString().PadLeft(2, '0') + ":" + 
						iSecond.ToString().PadLeft(2, '0');

			return strHHMMSS;
		}

		/// <param name="strTime">your time</param>
		/// <returns>total seconds</returns>
		public static double ConvertTimeHHMMSS(string strTime)
		{
			// Fields are read from the right as seconds, then minutes, then hours, and any earlier
			// fields are ignored. "1:30" gives 90 and "01:02:03.5" gives 3723.5.
			string[] subs = strTime.Split(':');
			double dSeconds = 0;

			int nLength = subs.Length;
			if (nLength > 0)
			{
				try
				{
					// An empty or unparsable field leaves nLength unchanged, so the next block
					// retries that same field with a larger multiplier instead of moving on.
					if (!string.IsNullOrEmpty(subs[nLength - 1]))
					{
						dSeconds += Convert.ToDouble(subs[nLength - 1], CultureInfo.InvariantCulture);
						--nLength;
					}
				}
				catch { }

			}

			if (nLength > 0)
			{
				try
				{
					if (!string.IsNullOrEmpty(subs[nLength - 1]))
					{
						// Unlike the seconds field, the minutes and hours fields are parsed with
						// the current culture.
						dSeconds += Convert.ToDouble(subs[nLength - 1]) * 60;
						--nLength;
					}
				}
				catch { }
			}

			if (nLength > 0)
			{
				try
				{
					if (!string.IsNullOrEmpty(subs[nLength - 1]))
					{
						dSeconds += Convert.ToDouble(subs[nLength - 1]) * 60 * 60;
						--nLength;
					}
				}
				catch { }

			}

			return dSeconds;

		}
	}
}
