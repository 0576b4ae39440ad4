// Stands in for I2 Localization's I2.Loc.LocalizationManager: reads the game's terms from I2Languages.csv beside the running assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		const string FileName = "I2Languages.csv";
		const string LanguagePref = "I2 Language";   // the PlayerPrefs key I2 keeps the chosen language under

		static List<string> m_Languages;                 // column order of the file; the first one is the default
		static Dictionary<string, string[]> m_Terms;     // term -> one translation per language
		static bool m_bChangeCultureInfo;
		static Dictionary<string, CultureInfo> m_Cultures = new Dictionary<string, CultureInfo>();

		public static string CurrentLanguage
		{
			get
			{
				Load();
				string saved = PlayerPrefs.GetString(LanguagePref, string.Empty);
				int index = FindLanguage(saved, true);
				if (index >= 0)
					return m_Languages[index];
				return m_Languages.Count > 0 ? m_Languages[0] : string.Empty;
			}
			set
			{
				Load();
				int index = FindLanguage(value, true);
				if (index < 0)
					return;
				PlayerPrefs.SetString(LanguagePref, m_Languages[index]);
				if (m_bChangeCultureInfo)
					SetCurrentCultureInfo();
			}
		}

		public static bool IsRight2Left
		{
			get
			{
				CultureInfo culture = GetCulture(CurrentLanguage);
				return culture != null && culture.TextInfo.IsRightToLeft;
			}
		}

		// The languages of the file are the only sources, so there is nothing more to load when Initialize is set.
		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true)
		{
			Load();
			return FindLanguage(Language, AllowDiscartingRegion) >= 0;
		}

		// Right-to-left fixing only matters for a right-to-left language; the file holds none, so the text comes back as stored.
		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
		{
			Load();
			string[] row;
			if (string.IsNullOrEmpty(Term) || !m_Terms.TryGetValue(Term, out row))
				return string.Empty;
			int index = FindLanguage(CurrentLanguage, false);
			string text = index >= 0 && index < row.Length ? row[index] : null;
			if (string.IsNullOrEmpty(text))
				text = row.Length > 0 ? row[0] : string.Empty;   // untranslated: the default language's text
			return text ?? string.Empty;
		}

		// Parameters ({[NAME]}) are filled in from parameter sources; the game registers none, so the text stays as it is.
		public static void ApplyLocalizationParams(ref string translation, GameObject root)
		{
		}

		public static void EnableChangingCultureInfo(bool bEnable)
		{
			m_bChangeCultureInfo = bEnable;
			if (bEnable)
				SetCurrentCultureInfo();
		}

		static void SetCurrentCultureInfo()
		{
			CultureInfo culture = GetCulture(CurrentLanguage);
			if (culture != null)
				CultureInfo.CurrentCulture = culture;
		}

		// The culture whose English name is the language's ("Spanish" -> es); null when the machine knows none.
		static CultureInfo GetCulture(string language)
		{
			string name = StripRegion(language);
			CultureInfo found;
			if (m_Cultures.TryGetValue(name, out found))
				return found;
			try
			{
				foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
					if (string.Equals(culture.EnglishName, name, StringComparison.OrdinalIgnoreCase))
					{
						found = culture;
						break;
					}
			}
			catch (Exception)
			{
			}
			m_Cultures[name] = found;
			return found;
		}

		static int FindLanguage(string language, bool allowDiscardingRegion)
		{
			if (string.IsNullOrEmpty(language))
				return -1;
			for (int i = 0; i < m_Languages.Count; i++)
				if (string.Equals(m_Languages[i], language, StringComparison.OrdinalIgnoreCase))
					return i;
			if (allowDiscardingRegion)
			{
				string name = StripRegion(language);
				for (int i = 0; i < m_Languages.Count; i++)
					if (string.Equals(StripRegion(m_Languages[i]), name, StringComparison.OrdinalIgnoreCase))
						return i;
			}
			return -1;
		}

		// "English (Canada)" -> "English"
		static string StripRegion(string language)
		{
			int paren = language.IndexOf('(');
			return (paren >= 0 ? language.Substring(0, paren) : language).Trim();
		}

		static void Load()
		{
			if (m_Terms != null)
				return;
			m_Languages = new List<string>();
			m_Terms = new Dictionary<string, string[]>();
			string path = Path.Combine(AppContext.BaseDirectory, FileName);
			if (!File.Exists(path))
			{
				Debug.LogError("I2 Localization: languages file not found: " + path);
				return;
			}
			List<List<string>> rows = ParseCsv(File.ReadAllText(path, Encoding.UTF8));
			if (rows.Count == 0)
				return;
			for (int i = 1; i < rows[0].Count; i++)
				m_Languages.Add(rows[0][i].Trim());
			for (int r = 1; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
					continue;
				string[] texts = new string[m_Languages.Count];
				for (int i = 0; i < texts.Length; i++)
					texts[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
				m_Terms[row[0]] = texts;
			}
		}

		// RFC 4180: fields separated by commas, quoted fields may hold commas, line breaks and doubled quotes.
		static List<List<string>> ParseCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
						field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						field.Append(text[++i]);
					else
						quoted = false;
				}
				else if (c == '"')
				{
					quoted = true;
					any = true;
				}
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
					any = true;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					if (any || field.Length > 0)
					{
						row.Add(field.ToString());
						rows.Add(row);
					}
					row = new List<string>();
					field.Clear();
					any = false;
				}
				else
				{
					field.Append(c);
				}
			}
			if (any || field.Length > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
