/*
 * Exposes one inspector-assigned GameObject field; its constructor and Awake do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class cAppleSettingsScreen: MonoBehaviour
{
	public GameObject m_ReplayKitButton = null;
	public cAppleSettingsScreen()
	{
	}

	void Awake()
	{
	}
}
