using UnityEngine;

namespace ElneRex.UI
{
	/// <summary>
	/// Turns this object off in Awake on platforms or builds it is flagged for.
	/// </summary>
	public class cDisableOnDevice : MonoBehaviour
	{
		public bool m_DisableOnAndroid;
		public bool m_DisableOniOS;
		public bool m_DisableOnStoreBuild;

		private void Awake()
		{
			// A platform flag turns the object off only on that platform, and the store build flag
			// only in a release build.
			if (m_DisableOnAndroid && Application.platform == RuntimePlatform.Android)
			{
				gameObject.SetActive(false);
			}

			if (m_DisableOniOS && Application.platform == RuntimePlatform.IPhonePlayer)
			{
				gameObject.SetActive(false);
			}

			if (m_DisableOnStoreBuild && !Debug.isDebugBuild)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
