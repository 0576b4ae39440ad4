using System.Text.Json;
using UnityEngine;

namespace ElneRex.SaveData
{
    /// <summary>
    /// Base of the save data components kept by cSaveDataManager. Each component keeps one save
    /// data object and stores it as one JSON string in PlayerPrefs under its own key. Changes to
    /// saved values are written through at once, so they survive a restart even if SaveGame is
    /// never reached.
    /// </summary>
    public abstract class cSaveDataComponent
    {
        /// <summary>
        /// Reads the save data from PlayerPrefs, or starts fresh save data when there is none.
        /// </summary>
        internal abstract void Load();

        /// <summary>
        /// Writes the save data to PlayerPrefs.
        /// </summary>
        internal abstract void Save();

        protected static T LoadFromPrefs<T>(string szPrefsKey) where T : class, new()
        {
            string szJson = PlayerPrefs.GetString(szPrefsKey, string.Empty);
            if (!string.IsNullOrEmpty(szJson))
            {
                try
                {
                    T data = JsonSerializer.Deserialize<T>(szJson);
                    if (data != null)
                        return data;
                }
                catch (JsonException e)
                {
                    // Unreadable save data starts over rather than stopping the game.
                    Debug.LogError("Save data '" + szPrefsKey + "' could not be read, starting fresh: " + e.Message);
                }
            }
            return new T();
        }

        protected static void SaveToPrefs<T>(string szPrefsKey, T data)
        {
            PlayerPrefs.SetString(szPrefsKey, JsonSerializer.Serialize(data));
        }
    }
}
