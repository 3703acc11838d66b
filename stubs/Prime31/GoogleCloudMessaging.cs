// Stand-in for Prime31's push (GCM) plug-in: keeps the notification keys it is given; register answers at once with a registration id of its own making, the same for the same sender, as a device would.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Prime31
{
	public static class GoogleCloudMessaging
	{
		public static readonly Dictionary<string, string> AlternateKeys = new Dictionary<string, string>();
		public static readonly Dictionary<string, string> DefaultValues = new Dictionary<string, string>();

		/// <summary>The sender last registered for, and the id it got.</summary>
		public static string SenderId { get; private set; }
		public static string RegistrationId { get; private set; }

		public static void setPushNotificationAlternateKey(string a_Key, string a_Alternate) { AlternateKeys[a_Key] = a_Alternate; }

		public static void setPushNotificationDefaultValueForKey(string a_Key, string a_Value) { DefaultValues[a_Key] = a_Value; }

		/// <summary>Answers through GoogleCloudMessagingManager.registrationSucceededEvent before it returns: the callers read the id on their next frame.</summary>
		public static void register(string a_SenderId)
		{
			SenderId = a_SenderId;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("device/" + a_SenderId));
			RegistrationId = "APA91b" + Convert.ToBase64String(hash).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			GoogleCloudMessagingManager.RegistrationSucceeded(RegistrationId);
		}
	}
}
