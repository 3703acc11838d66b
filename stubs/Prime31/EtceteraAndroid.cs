// Stand-in for Prime31's Etcetera plug-in, local notifications only: keeps what is scheduled under the id it hands back until it is cancelled.
using System.Collections.Generic;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;

		public AndroidNotificationConfiguration(long a_SecondsFromNow, string a_Title, string a_Subtitle, string a_TickerText)
		{
			secondsFromNow = a_SecondsFromNow;
			title = a_Title;
			subtitle = a_Subtitle;
			tickerText = a_TickerText;
		}
	}

	public static class EtceteraAndroid
	{
		/// <summary>The scheduled notifications by id.</summary>
		public static readonly Dictionary<int, AndroidNotificationConfiguration> Scheduled = new Dictionary<int, AndroidNotificationConfiguration>();
		static int s_LastId;

		public static int scheduleNotification(AndroidNotificationConfiguration a_Config)
		{
			Scheduled[++s_LastId] = a_Config;
			return s_LastId;
		}

		public static void cancelNotification(int a_Id) { Scheduled.Remove(a_Id); }

		public static void cancelAllNotifications() { Scheduled.Clear(); }
	}
}
