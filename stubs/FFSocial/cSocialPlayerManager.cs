// Stands in for ElneRex's FFSocial cSocialPlayerManager: keeps the player's best score per leaderboard (in PlayerPrefs) and logs each submission.
using UnityEngine;

namespace ElneRex.FFSocial
{
	public class cSocialPlayerManager
	{
		static readonly cSocialPlayerManager m_Instance = new cSocialPlayerManager();

		public static cSocialPlayerManager GetInstance()
		{
			return m_Instance;
		}

		public void UpdateMyScore(int score, string leaderboardId)
		{
			int best = GetBestScore(leaderboardId);
			if (score > best)
			{
				PlayerPrefs.SetInt(Key(leaderboardId), score);
				PlayerPrefs.Save();
			}
			NativeSocialAgent agent = cNativeSocial.Agent;
			Debug.Log(agent.SocialName + ": score " + score + " for leaderboard " + leaderboardId
				+ (agent.IsLoggedIn() ? " submitted" : " kept (not signed in)") + ", best " + System.Math.Max(score, best));
		}

		internal int GetBestScore(string leaderboardId)
		{
			return PlayerPrefs.GetInt(Key(leaderboardId), -1);
		}

		static string Key(string leaderboardId)
		{
			return "ffsocial_score_" + leaderboardId;
		}
	}
}
