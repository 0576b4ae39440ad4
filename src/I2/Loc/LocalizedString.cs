/*
 * Holds a term key that converts implicitly to and from string; its string form is the term's
 * translation with localization params then applied.
 */
namespace I2.Loc
{
	using UnityEngine;
	using System;


	[Serializable]
	public struct LocalizedString
	{
		public string mTerm;
		public bool  mRTL_IgnoreArabicFix;
		public int   mRTL_MaxLineLength;
		public bool  mRTL_ConvertNumbers;

		public static implicit operator string ( LocalizedString s )
		{
			return s.ToString();
		}

		public static implicit operator LocalizedString( string term )
		{
			return new LocalizedString { mTerm = term };
		}

		public override string ToString()
		{
			// Both flags are negated, so fields left at their default false ask for the fix and
			// pass true as the fourth argument.
			string value = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers );
			LocalizationManager.ApplyLocalizationParams(ref value, null);
			return value;
		}
	}
}
