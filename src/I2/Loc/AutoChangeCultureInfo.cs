/*
 * At Start, calls LocalizationManager.EnableChangingCultureInfo(true) once for each component
 * instance.
 */
using UnityEngine;

namespace I2.Loc
{
public class AutoChangeCultureInfo : MonoBehaviour
{
	public void Start()
	{
		I2.Loc.LocalizationManager.EnableChangingCultureInfo(true);
	}
}
}
