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
			// Any set flag turns the object off regardless of the current platform. m_DisableOniOS
			// is never read here.
			if (m_DisableOnAndroid)
			{
				gameObject.SetActive(false);
			}

			if (m_DisableOnStoreBuild)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
