using System;
using System.Collections.Generic;
using UnityEngine;
using Ixdalor.UnitySDK;
using Calnevan.Utils;

namespace Calnevan.Social.Ixdalor
{
	/// <summary>
	/// The game's single access point to the Ixdalor SDK: login and logout (reported as events),
	/// profiles, leaderboard scores and the share, enquiry and community dialogs. The SDK answers on
	/// a later frame, so every result comes through a callback, never before the call returns.
	/// </summary>
	public class CalneVanIxdalorAPI : Calnevan.Events.EventDispatcher
	{
		private static CalneVanIxdalorAPI s_Instance;

		private bool m_IsInitialized;

		private string m_MyUserID = String.Empty;

		/// <summary>Dispatched once the SDK login succeeded; MyUserID is set by then.</summary>
		public event Calnevan.Events.EventDispatcher.EventHandler OnLoginCompleteEvent;

		/// <summary>Dispatched after the user logged out in the logout dialog; MyUserID is empty by then.</summary>
		public event Calnevan.Events.EventDispatcher.EventHandler OnLogoutSuccessEvent;

		/// <summary>
		/// Returns the instance, made on first use on its own GameObject kept across scene loads
		/// (and made again if that object was destroyed).
		/// </summary>
		public static CalneVanIxdalorAPI GetInstance()
		{
			if (!s_Instance)
			{
				GameObject apiObject = new GameObject("CalneVanIxdalorAPI");
				DontDestroyOnLoad(apiObject);
				s_Instance = apiObject.AddComponent<CalneVanIxdalorAPI>();
			}
			return s_Instance;
		}

		/// <summary>True once Initialize was called, whether or not the login succeeded.</summary>
		public bool IsInitialized
		{
			get { return m_IsInitialized; }
		}

		/// <summary>The logged-in user's id, String.Empty while nobody is logged in.</summary>
		public string MyUserID
		{
			get { return m_MyUserID; }
		}

		/// <summary>
		/// Sets up the SDK and logs in. A failed login is only logged and the user stays signed out.
		/// </summary>
		public void Initialize()
		{
			m_IsInitialized = true;
			IxdalorPlatform.Initialize(IxdalorConfiguration.APPLICATION_ID,
				IxdalorConfiguration.AndroidConsumerKey,
				IxdalorConfiguration.AndroidConsumerSecret,
				IxdalorConfiguration.IS_SANDBOX);
			IxdalorPlatform.Login((string error, IxdalorUser user) =>
			{
				if (error != null)
				{
					DebugUtils.Log("[Ixdalor] login failed: " + error);
					return;
				}
				m_MyUserID = user.id;
				DispatchEvent(OnLoginCompleteEvent, EventArgs.Empty);
			});
		}

		/// <summary>
		/// Shows the SDK's logout dialog; on logout MyUserID is cleared, then OnLogoutSuccessEvent is
		/// dispatched.
		/// </summary>
		public void ShowLogoutDialog()
		{
			IxdalorPlatform.ShowLogoutDialog(() =>
			{
				m_MyUserID = String.Empty;
				DispatchEvent(OnLogoutSuccessEvent, EventArgs.Empty);
			});
		}

		/// <summary>Profiles of the given users; unknown ids are left out of the list.</summary>
		public void GetUsersProfile(List<string> ids, List<string> fields, Action<CalneVanIxdalorAPIReturnCode, List<IxdalorUser>> callback)
		{
			IxdalorPlatform.GetUsers(ids, fields, (string error, List<IxdalorUser> users) =>
			{
				callback(ToReturnCode(error), users);
			});
		}

		/// <summary>The user's entry on the leaderboard; userId is null when the user has none.</summary>
		public void GetScore(string leaderboardID, string userID, List<string> fields, Action<CalneVanIxdalorAPIReturnCode, IxdalorLeaderboardTopScore> callback)
		{
			IxdalorPlatform.GetScore(leaderboardID, userID, fields, (string error, IxdalorLeaderboardTopScore score) =>
			{
				callback(ToReturnCode(error), score);
			});
		}

		/// <summary>The entries ranked option.start to option.start + option.count - 1.</summary>
		public void GetScores(string leaderboardID, string userID, List<string> fields, IxdalorOption option, Action<CalneVanIxdalorAPIReturnCode, List<IxdalorLeaderboardTopScore>> callback)
		{
			IxdalorPlatform.GetScores(leaderboardID, userID, fields, option, (string error, List<IxdalorLeaderboardTopScore> scores) =>
			{
				callback(ToReturnCode(error), scores);
			});
		}

		/// <summary>Submits the logged-in user's score; the answer is the user's best entry.</summary>
		public void SubmitUserScore(string leaderboardID, float score, Action<CalneVanIxdalorAPIReturnCode, IxdalorLeaderboardTopScore> callback)
		{
			IxdalorPlatform.SubmitScore(leaderboardID, score, (string error, IxdalorLeaderboardTopScore returnScore) =>
			{
				callback(ToReturnCode(error), returnScore);
			});
		}

		/// <summary>Shows the share dialog; the callback gets DISMISS when it is closed.</summary>
		public void ShareMessage(string message, string imageUrl, string url, Action<CalneVanIxdalorAPIReturnCode> callback)
		{
			IxdalorPlatform.ShowShareDialog(message, imageUrl, url, () =>
			{
				callback(CalneVanIxdalorAPIReturnCode.DISMISS);
			});
		}

		/// <summary>Shows the contact document; the callback gets DISMISS when it is closed.</summary>
		public void ShowEnquiry(Action<CalneVanIxdalorAPIReturnCode> callback)
		{
			IxdalorPlatform.ShowDocument(MBG_DOCUMENT_TYPE.MBG_CONTACT, () =>
			{
				callback(CalneVanIxdalorAPIReturnCode.DISMISS);
			});
		}

		/// <summary>Shows the community page; the callback runs when it is closed.</summary>
		public void ShowCommunity(Action callback)
		{
			IxdalorPlatform.ShowCommunity(callback);
		}

		private static CalneVanIxdalorAPIReturnCode ToReturnCode(string error)
		{
			if (error != null)
			{
				DebugUtils.Log("[Ixdalor] " + error);
				return CalneVanIxdalorAPIReturnCode.ERROR;
			}
			return CalneVanIxdalorAPIReturnCode.SUCCESS;
		}
	}
}
