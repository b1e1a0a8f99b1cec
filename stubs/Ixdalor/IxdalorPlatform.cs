// Stand-in for the Ixdalor SDK's remote social service (login, profiles, leaderboards, dialogs):
// an in-memory service, for running the game without the real platform.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Ixdalor.UnitySDK
{
	/// <summary>
	/// The service, kept in memory for the process. Like the remote one, it never answers inside a
	/// call: every callback runs on a later frame. Callbacks get (error, result), error null on
	/// success. Data requests need a logged-in session. The host (or a test) sets up accounts,
	/// leaderboards and other players with SignIn, CreateLeaderboard and AddPlayer.
	/// </summary>
	public static class IxdalorPlatform
	{
		private class Entry
		{
			public string UserId;
			public double Value;
			public long Order;
		}

		private static readonly Dictionary<string, IxdalorUser> s_Users = new Dictionary<string, IxdalorUser>();
		private static readonly Dictionary<string, Dictionary<string, Entry>> s_Boards = new Dictionary<string, Dictionary<string, Entry>>();
		private static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();
		private static string s_AccountId;
		private static IxdalorUser s_CurrentUser;
		private static bool s_Initialized;
		private static long s_Order;
		private static IxdalorAnswers s_Runner;

		/// <summary>True once Initialize was called.</summary>
		public static bool IsInitialized { get { return s_Initialized; } }

		// ---- Host / test set-up ----

		/// <summary>The account the next login logs in as (also a known user, with the app).</summary>
		public static void SignIn(string id, string displayName, string thumbnailUrl = "")
		{
			s_Users[id] = new IxdalorUser { id = id, displayName = displayName, thumbnailUrl = thumbnailUrl, hasApp = true };
			s_AccountId = id;
		}

		/// <summary>Creates an empty leaderboard (nothing happens if it exists).</summary>
		public static void CreateLeaderboard(string id)
		{
			if (!s_Boards.ContainsKey(id))
			{
				s_Boards[id] = new Dictionary<string, Entry>();
			}
		}

		/// <summary>Another player, known as a user, with this score on an existing leaderboard.</summary>
		public static void AddPlayer(string leaderboardId, string id, string displayName, double score, string thumbnailUrl = "")
		{
			Dictionary<string, Entry> board = FindBoard(leaderboardId);
			if (board == null)
			{
				throw new ArgumentException("unknown leaderboard: " + leaderboardId);
			}
			s_Users[id] = new IxdalorUser { id = id, displayName = displayName, thumbnailUrl = thumbnailUrl, hasApp = true };
			board[id] = new Entry { UserId = id, Value = score, Order = ++s_Order };
		}

		/// <summary>Forgets everything: accounts, boards, login, initialisation, pending answers.</summary>
		public static void Reset()
		{
			s_Users.Clear();
			s_Boards.Clear();
			s_Pending.Clear();
			s_AccountId = null;
			s_CurrentUser = null;
			s_Initialized = false;
			s_Order = 0;
		}

		// ---- SDK calls ----

		public static void Initialize(string applicationId, string consumerKey, string consumerSecret, bool isSandbox)
		{
			s_Initialized = true;
			Debug.Log("[Ixdalor] initialized for " + applicationId + (isSandbox ? " (sandbox)" : ""));
		}

		/// <summary>Logs in as the signed-in account; fails when not initialised or no account.</summary>
		public static void Login(Action<string, IxdalorUser> callback)
		{
			string error = !s_Initialized ? "not initialized" : s_AccountId == null ? "no account signed in" : null;
			IxdalorUser user = error == null ? s_Users[s_AccountId] : null;
			Answer(() =>
			{
				s_CurrentUser = user;
				callback(error, user == null ? null : Copy(user));
			});
		}

		/// <summary>The user confirms the logout: the session and the signed-in account end.</summary>
		public static void ShowLogoutDialog(Action onLoggedOut)
		{
			Debug.Log("[Ixdalor] logout dialog shown");
			Answer(() =>
			{
				s_CurrentUser = null;
				s_AccountId = null;
				Debug.Log("[Ixdalor] logged out");
				onLoggedOut();
			});
		}

		/// <summary>Profiles of the known ids, in request order, each once; all fields are filled.</summary>
		public static void GetUsers(List<string> ids, List<string> fields, Action<string, List<IxdalorUser>> callback)
		{
			string error = SessionError();
			List<IxdalorUser> users = new List<IxdalorUser>();
			HashSet<string> seen = new HashSet<string>();
			if (error == null && ids != null)
			{
				foreach (string id in ids)
				{
					IxdalorUser user;
					if (id != null && seen.Add(id) && s_Users.TryGetValue(id, out user))
					{
						users.Add(Copy(user));
					}
				}
			}
			Answer(() => callback(error, error == null ? users : null));
		}

		/// <summary>The user's entry; a user with no entry gets userId null, rank 0, value 0.</summary>
		public static void GetScore(string leaderboardId, string userId, List<string> fields, Action<string, IxdalorLeaderboardTopScore> callback)
		{
			string error = SessionError() ?? BoardError(leaderboardId);
			IxdalorLeaderboardTopScore score = error == null ? ScoreOf(leaderboardId, userId) : null;
			Answer(() => callback(error, score));
		}

		/// <summary>The entries ranked option.start .. option.start + option.count - 1 (all when option is null).</summary>
		public static void GetScores(string leaderboardId, string userId, List<string> fields, IxdalorOption option, Action<string, List<IxdalorLeaderboardTopScore>> callback)
		{
			string error = SessionError() ?? BoardError(leaderboardId);
			List<IxdalorLeaderboardTopScore> scores = new List<IxdalorLeaderboardTopScore>();
			if (error == null)
			{
				List<Entry> ranked = Ranked(s_Boards[leaderboardId]);
				int first = option == null ? 1 : option.start;
				long last = option == null ? ranked.Count : (long)option.start + option.count - 1;
				for (int rank = Math.Max(first, 1); rank <= Math.Min(last, ranked.Count); rank++)
				{
					scores.Add(ToScore(ranked[rank - 1], rank));
				}
			}
			Answer(() => callback(error, error == null ? scores : null));
		}

		/// <summary>Submits the logged-in user's score; the board keeps each user's best, which is answered.</summary>
		public static void SubmitScore(string leaderboardId, double value, Action<string, IxdalorLeaderboardTopScore> callback)
		{
			string error = SessionError() ?? BoardError(leaderboardId) ?? (double.IsNaN(value) ? "invalid score" : null);
			IxdalorLeaderboardTopScore score = null;
			if (error == null)
			{
				Dictionary<string, Entry> board = s_Boards[leaderboardId];
				Entry entry;
				if (!board.TryGetValue(s_CurrentUser.id, out entry) || value > entry.Value)
				{
					board[s_CurrentUser.id] = new Entry { UserId = s_CurrentUser.id, Value = value, Order = ++s_Order };
				}
				score = ScoreOf(leaderboardId, s_CurrentUser.id);
			}
			Answer(() => callback(error, score));
		}

		public static void ShowShareDialog(string message, string imageUrl, string url, Action onClosed)
		{
			ShowDialog("share dialog: " + message, "share dialog", onClosed);
		}

		public static void ShowDocument(Enum documentType, Action onClosed)
		{
			ShowDialog("document " + documentType + " shown", "document " + documentType, onClosed);
		}

		public static void ShowCommunity(Action onClosed)
		{
			ShowDialog("community shown", "community", onClosed);
		}

		// ---- Inside ----

		/// <summary>Runs the answers queued on earlier frames (called by IxdalorAnswers.Update).</summary>
		internal static void RunAnswers()
		{
			int frame = Time.frameCount;
			int index;
			// One at a time, so a callback that throws or resets leaves the rest queued (or cleared).
			while ((index = s_Pending.FindIndex(pending => pending.Key < frame)) >= 0)
			{
				Action answer = s_Pending[index].Value;
				s_Pending.RemoveAt(index);
				answer();
			}
		}

		private static void Answer(Action answer)
		{
			if (!s_Runner)
			{
				GameObject runner = new GameObject("IxdalorAnswers");
				UnityEngine.Object.DontDestroyOnLoad(runner);
				s_Runner = runner.AddComponent<IxdalorAnswers>();
			}
			s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		private static void ShowDialog(string shown, string name, Action onClosed)
		{
			Debug.Log("[Ixdalor] " + shown);
			Answer(() =>
			{
				Debug.Log("[Ixdalor] " + name + " closed");
				onClosed();
			});
		}

		private static string SessionError()
		{
			return !s_Initialized ? "not initialized" : s_CurrentUser == null ? "not logged in" : null;
		}

		private static string BoardError(string leaderboardId)
		{
			return FindBoard(leaderboardId) == null ? "unknown leaderboard: " + leaderboardId : null;
		}

		private static Dictionary<string, Entry> FindBoard(string leaderboardId)
		{
			Dictionary<string, Entry> board;
			return leaderboardId != null && s_Boards.TryGetValue(leaderboardId, out board) ? board : null;
		}

		/// <summary>Highest value first; on a tie, whoever reached it first.</summary>
		private static List<Entry> Ranked(Dictionary<string, Entry> board)
		{
			List<Entry> ranked = new List<Entry>(board.Values);
			ranked.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Order.CompareTo(b.Order));
			return ranked;
		}

		private static IxdalorLeaderboardTopScore ScoreOf(string leaderboardId, string userId)
		{
			List<Entry> ranked = Ranked(s_Boards[leaderboardId]);
			int index = ranked.FindIndex(entry => entry.UserId == userId);
			if (index < 0)
			{
				return new IxdalorLeaderboardTopScore { userId = null, rank = 0, value = 0, displayValue = "0" };
			}
			return ToScore(ranked[index], index + 1);
		}

		private static IxdalorLeaderboardTopScore ToScore(Entry entry, int rank)
		{
			return new IxdalorLeaderboardTopScore
			{
				userId = entry.UserId,
				rank = rank,
				value = entry.Value,
				displayValue = entry.Value.ToString(CultureInfo.InvariantCulture)
			};
		}

		private static IxdalorUser Copy(IxdalorUser user)
		{
			return new IxdalorUser { id = user.id, displayName = user.displayName, thumbnailUrl = user.thumbnailUrl, hasApp = user.hasApp };
		}
	}

	/// <summary>Delivers the service's answers, a frame after they were asked for.</summary>
	public class IxdalorAnswers : MonoBehaviour
	{
		private void Update()
		{
			IxdalorPlatform.RunAnswers();
		}
	}
}
