/*
 * Deactivates its object in Awake depending on which native social agent is set. With an agent,
 * each platform flag hides the object unless the agent is that platform's manager type.
 * m_DisableWithoutAny only takes effect when no agent exists.
 */
using UnityEngine;
using ElneRex.FFSocial;

namespace ElneRex.UI
{
	public class cDisableWithoutNativeSocial : MonoBehaviour
	{
		public bool m_DisableWithoutAny;
		public bool m_DisableWithoutGameCenter;
		public bool m_DisableWithoutGooglePlay;
		public bool m_DisableWithoutAmazonGames;

		private void Awake()
		{
			if (cNativeSocial.AgentSet)
			{
				NativeSocialAgent cAgent = cNativeSocial.Agent;

				if (m_DisableWithoutGameCenter && !(cAgent is cGameCenterManager))
				{
					gameObject.SetActive(false);
				}
				if (m_DisableWithoutGooglePlay && !(cAgent is cGoogleServicesManager))
				{
					gameObject.SetActive(false);
				}
				if (m_DisableWithoutAmazonGames && !(cAgent is cGameCircleManager))
				{
					gameObject.SetActive(false);
				}


			}
			else
			{
				// With no agent, setting any of the four flags hides the object.
				if (m_DisableWithoutAny || m_DisableWithoutGameCenter || m_DisableWithoutGooglePlay || m_DisableWithoutAmazonGames)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
