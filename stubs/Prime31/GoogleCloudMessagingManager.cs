// Stand-in for Prime31's push (GCM) event manager: the events through which registration answers.
using System;
using System.Collections.Generic;

namespace Prime31
{
#pragma warning disable CS0067 // the game subscribes; no push or unregistration comes here
	public static class GoogleCloudMessagingManager
	{
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;
		public static event Action<string> registrationSucceededEvent;
		/// <summary>
		/// Never raised here: registration always succeeds in this stub, unlike the plug-in.
		/// </summary>
		public static event Action<string> registrationFailedEvent;
		public static event Action unregistrationSucceededEvent;
		public static event Action<string> unregistrationFailedEvent;

		internal static void RegistrationSucceeded(string a_RegistrationId) { registrationSucceededEvent?.Invoke(a_RegistrationId); }
	}
}
