// Stands in for ElneRex's FFSocial platform agents (NativeSocialAgent, cGoogleServicesManager, cGameCenterManager, cGameCircleManager): sign-in is local, achievements and sign-in are kept in PlayerPrefs, and what the platform would show is written to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ElneRex.FFSocial
{
	public abstract class NativeSocialAgent
	{
		const string FirstEverSignInKey = "ffsocial_first_sign_in_done";
		const string AchievementsKey = "ffsocial_achievements";   // "ID=percent;ID=percent"

		public abstract string SocialName { get; }

		string SignedInKey { get { return "ffsocial_signed_in_" + SocialName; } }

		public bool IsLoggedIn()
		{
			return PlayerPrefs.GetInt(SignedInKey, 0) == 1;
		}

		/// <summary>
		/// Sign-in here succeeds at once on the device with no platform dialog, unlike Google Play
		/// and Game Center, which authenticate the player with the platform.
		/// </summary>
		public void DoLogInButtonAction()
		{
			if (IsLoggedIn())
				return;
			PlayerPrefs.SetInt(SignedInKey, 1);
			bool bFirstEver = !PlayerPrefs.HasKey(FirstEverSignInKey);
			if (bFirstEver)
				PlayerPrefs.SetInt(FirstEverSignInKey, 1);
			PlayerPrefs.Save();
			Debug.Log(SocialName + ": signed in");
			if (bFirstEver)
				cNativeSocialManager.FirstEverAuthenticatedSuccess();
		}

		public void DoLogOutButtonAction()
		{
			if (!IsLoggedIn())
				return;
			PlayerPrefs.SetInt(SignedInKey, 0);
			PlayerPrefs.Save();
			Debug.Log(SocialName + ": signed out");
		}

		/// <summary>
		/// Progress is kept only in PlayerPrefs in this stub, unlike the platforms, which keep
		/// achievement progress for the player's account on their own services.
		/// </summary>
		public void ReportAchievementProgress(string achievementId, float fProgress01)
		{
			int percent = (int)System.Math.Floor(System.Math.Clamp(fProgress01, 0f, 1f) * 100f);
			Dictionary<string, int> achievements = GetAchievements();
			int old;
			if (!achievements.TryGetValue(achievementId, out old) || percent > old)
			{
				achievements[achievementId] = percent;
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, int> a in achievements)
					sb.Append(sb.Length > 0 ? ";" : "").Append(a.Key).Append('=').Append(a.Value);
				PlayerPrefs.SetString(AchievementsKey, sb.ToString());
				PlayerPrefs.Save();
			}
			Debug.Log(SocialName + ": achievement " + achievementId + " at " + percent + "%" + (percent >= 100 ? " (unlocked)" : ""));
		}

		public void ShowAchievements()
		{
			if (!IsLoggedIn())
			{
				Debug.Log(SocialName + ": not signed in, would ask to sign in");
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, int> a in GetAchievements())
				sb.Append(sb.Length > 0 ? ", " : "").Append(a.Key).Append(' ').Append(a.Value).Append('%');
			Debug.Log(SocialName + ": would show the achievements: " + (sb.Length > 0 ? sb.ToString() : "none reported yet"));
		}

		Dictionary<string, int> GetAchievements()
		{
			Dictionary<string, int> achievements = new Dictionary<string, int>();
			foreach (string entry in PlayerPrefs.GetString(AchievementsKey, string.Empty).Split(';'))
			{
				int eq = entry.IndexOf('=');
				int percent;
				if (eq > 0 && int.TryParse(entry.Substring(eq + 1), out percent))
					achievements[entry.Substring(0, eq)] = percent;
			}
			return achievements;
		}

		/// <summary>
		/// No leaderboard is opened in this stub; it only logs the best score, where the platform
		/// would show its own leaderboard screen.
		/// </summary>
		public void ShowLeaderboard(string leaderboardId)
		{
			if (!IsLoggedIn())
			{
				Debug.Log(SocialName + ": not signed in, would ask to sign in");
				return;
			}
			int best = cSocialPlayerManager.GetInstance().GetBestScore(leaderboardId);
			Debug.Log(SocialName + ": would show leaderboard " + leaderboardId + (best >= 0 ? ", your best " + best : ", no score yet"));
		}
	}

	public class cGoogleServicesManager : NativeSocialAgent
	{
		static readonly cGoogleServicesManager m_Instance = new cGoogleServicesManager();
		public static cGoogleServicesManager GetInstance() { return m_Instance; }
		public override string SocialName { get { return "Google Play"; } }
	}

	public class cGameCenterManager : NativeSocialAgent
	{
		static readonly cGameCenterManager m_Instance = new cGameCenterManager();
		public static cGameCenterManager GetInstance() { return m_Instance; }
		public override string SocialName { get { return "Game Center"; } }
	}

	public class cGameCircleManager : NativeSocialAgent
	{
		public override string SocialName { get { return "GameCircle"; } }
	}
}
