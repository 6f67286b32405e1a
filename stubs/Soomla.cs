// Stand-in for the Soomla Profile plug-in (Soomla.Profile): Twitter sign-in and posting. Nothing
// goes online: a login succeeds at once, and a status update is printed when logged in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile
{
	public enum Provider { TWITTER }

	public enum SocialActionType { UPDATE_STATUS }

	public class UserProfile
	{
		public Provider Provider;
		public override string ToString() { return "UserProfile(" + Provider + ")"; }
	}

	public static class ProfileEvents
	{
		public static Action<Provider, string, string> OnLoginFailed;
		public static Action<UserProfile, string> OnLoginFinished;
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed;
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished;
	}

	public static class SoomlaProfile
	{
		static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

		internal static void Reset() { loggedIn.Clear(); }

		public static void Initialize() { }

		public static bool IsLoggedIn(Provider provider) { return loggedIn.Contains(provider); }

		/// <summary>
		/// Here login succeeds at once and calls OnLoginFinished before returning, with the reward
		/// ignored. The real plug-in goes through the provider's sign-in first.
		/// </summary>
		public static void Login(Provider provider, string payload, object reward)
		{
			loggedIn.Add(provider);
			if (ProfileEvents.OnLoginFinished != null)
				ProfileEvents.OnLoginFinished(new UserProfile { Provider = provider }, payload);
		}

		public static void UpdateStatus(Provider provider, string status, string payload, object reward)
		{
			if (!IsLoggedIn(provider)) {
				if (ProfileEvents.OnSocialActionFailed != null)
					ProfileEvents.OnSocialActionFailed(provider, SocialActionType.UPDATE_STATUS, "not logged in", payload);
				return;
			}
			Debug.Log("Soomla: " + provider + " status posted: " + status);
			if (ProfileEvents.OnSocialActionFinished != null)
				ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPDATE_STATUS, payload);
		}
	}
}
