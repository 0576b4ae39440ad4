/*
 * Sets CurrentLanguage to _Language only when HasLanguage(_Language, true, true) returns true;
 * otherwise nothing changes.
 */
using UnityEngine;

namespace I2.Loc
{
[AddComponentMenu("I2/Localization/SetLanguage")]
public class SetLanguage : MonoBehaviour
{
	public string _Language;
	void OnClick()  { ApplyLanguage(); }

	public void ApplyLanguage ()
	{
		if (I2.Loc.LocalizationManager.HasLanguage(_Language, true, true))
			I2.Loc.LocalizationManager.CurrentLanguage = _Language;
	}
}
}
