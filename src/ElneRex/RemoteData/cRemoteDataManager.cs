using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ElneRex.RemoteData
{
    /// <summary>
    /// Holds the named remote data sets and tells the registered components when a set has been
    /// processed.
    ///
    /// The server is stood in for by a folder: the setting GAME_REMOTE_DATA_PATH (environment
    /// variable) names it, by default the "RemoteData" folder beside the game. Each file in it
    /// named "&lt;name&gt;.xml" or "&lt;name&gt;.json" is the data set &lt;name&gt; (e.g.
    /// tweakables.xml is the data set "tweakables"). The folder is read when the manager is made
    /// (on first use); a missing folder or file means that there is no such remote data, and the
    /// callers keep their own values.
    ///
    /// The remote message (ElneRex message) is the data set "ffmessage":
    /// &lt;ffmessage&gt;&lt;title&gt;..&lt;/title&gt;&lt;message&gt;..&lt;/message&gt;&lt;url&gt;..&lt;/url&gt;&lt;/ffmessage&gt;.
    /// </summary>
    public class cRemoteDataManager : MonoBehaviour
    {
        private const string REMOTE_DATA_PATH_SETTING = "GAME_REMOTE_DATA_PATH";
        private const string DEFAULT_REMOTE_DATA_FOLDER = "RemoteData";

        private const string FF_MESSAGE_DATA_NAME = "ffmessage";
        private const string PREFS_FF_MESSAGE_SHOWN = "prefs_ffmessage_shown";

        private static cRemoteDataManager m_Instance = null;

        private bool m_bInitialised = false;

        private Dictionary<string, cRemoteData> m_DataSets = new Dictionary<string, cRemoteData>(StringComparer.Ordinal);
        private List<Action<cRemoteData, string>> m_RegisteredComponents = new List<Action<cRemoteData, string>>();

        private void Awake()
        {
            if (m_Instance == null)
                m_Instance = this;
            else if (m_Instance != this)
            {
                Destroy(this);
                return;
            }

            Initialise();
        }

        private void OnDestroy()
        {
            if (m_Instance == this)
                m_Instance = null;
        }

        /// <summary>
        /// The manager; made (and the remote data read) on first use.
        /// </summary>
        public static cRemoteDataManager GetInstance()
        {
            if (m_Instance == null)
            {
                GameObject remoteDataObject = new GameObject("cRemoteDataManager");
                DontDestroyOnLoad(remoteDataObject);
                m_Instance = remoteDataObject.AddComponent<cRemoteDataManager>();
            }

            // Awake may be deferred (an object made while a scene is built), so make sure the
            // data is read before anyone asks for it.
            m_Instance.Initialise();
            return m_Instance;
        }

        private void Initialise()
        {
            if (m_bInitialised)
                return;
            m_bInitialised = true;

            ProcessRemoteData();
        }

        /// <summary>
        /// Registers a callback that is called with (data set, data set name) every time a data set
        /// is processed, whichever set it is. If the set named szName is already processed, the
        /// callback is called for it at once.
        /// </summary>
        public static void RegisterComponent(Action<cRemoteData, string> callback, string szName)
        {
            if (callback == null)
                return;

            cRemoteDataManager manager = GetInstance();
            manager.m_RegisteredComponents.Add(callback);

            cRemoteData data = manager.GetRemoteDataSetWithName(szName);
            if (data != null)
                CallComponent(callback, data, szName);
        }

        /// <summary>
        /// Removes a callback (an equal delegate: same method on the same object).
        /// </summary>
        public static void UnregisterComponent(Action<cRemoteData, string> callback)
        {
            // Not made for this: unregistering happens while objects are being destroyed.
            if (m_Instance == null || callback == null)
                return;

            m_Instance.m_RegisteredComponents.Remove(callback);
        }

        /// <summary>
        /// The processed data set with this name, or null when there is none.
        /// </summary>
        public cRemoteData GetRemoteDataSetWithName(string szName)
        {
            if (string.IsNullOrEmpty(szName))
                return null;

            cRemoteData data;
            m_DataSets.TryGetValue(szName, out data);
            return data;
        }

        /// <summary>
        /// The remote message; empty strings when there is none. An empty url means the message
        /// has nothing to open.
        /// </summary>
        public void GetFFMessageContents(out string szTitle, out string szMessage, out string szURL)
        {
            szTitle = string.Empty;
            szMessage = string.Empty;
            szURL = string.Empty;

            cRemoteData data = GetRemoteDataSetWithName(FF_MESSAGE_DATA_NAME);
            if (data == null)
                return;

            System.Xml.XmlNode node = data.GetNodeFromXML(FF_MESSAGE_DATA_NAME);
            szTitle = data.GetStringFromXml("title", node, string.Empty);
            szMessage = data.GetStringFromXml("message", node, string.Empty);
            szURL = data.GetStringFromXml("url", node, string.Empty);
        }

        /// <summary>
        /// Records that the current remote message has been shown (kept in PlayerPrefs, by its
        /// contents).
        /// </summary>
        public void SetFFMessageShown()
        {
            PlayerPrefs.SetString(PREFS_FF_MESSAGE_SHOWN, GetFFMessageIdentity());
            PlayerPrefs.Save();
        }

        public bool IsFFMessageShown()
        {
            return PlayerPrefs.GetString(PREFS_FF_MESSAGE_SHOWN, string.Empty) == GetFFMessageIdentity();
        }

        private string GetFFMessageIdentity()
        {
            string szTitle, szMessage, szURL;
            GetFFMessageContents(out szTitle, out szMessage, out szURL);
            return szTitle + "\n" + szMessage + "\n" + szURL;
        }

        /// <summary>
        /// Reads every data set from the remote data folder, then calls the registered components
        /// for each set.
        /// </summary>
        private void ProcessRemoteData()
        {
            string szFolder = GetRemoteDataFolder();
            if (!Directory.Exists(szFolder))
            {
                Debug.Log("No remote data (no folder " + szFolder + ")");
                return;
            }

            string[] files = Directory.GetFiles(szFolder);
            Array.Sort(files, StringComparer.Ordinal);

            List<cRemoteData> processed = new List<cRemoteData>();
            List<string> processedNames = new List<string>();

            for (int i = 0; i < files.Length; ++i)
            {
                string szExtension = Path.GetExtension(files[i]).ToLowerInvariant();
                bool bIsXml = szExtension == ".xml";
                if (!bIsXml && szExtension != ".json")
                    continue;

                string szName = Path.GetFileNameWithoutExtension(files[i]);
                string szText;
                try
                {
                    szText = File.ReadAllText(files[i]);
                }
                catch (Exception e)
                {
                    Debug.LogError("Remote data '" + szName + "' could not be read: " + e.Message);
                    continue;
                }

                // The same object is kept per name, so holders of a set see new contents.
                cRemoteData data = GetRemoteDataSetWithName(szName);
                if (data == null)
                {
                    data = new cRemoteData(szName);
                    m_DataSets[szName] = data;
                }
                data.SetContents(szText, bIsXml);

                processed.Add(data);
                processedNames.Add(szName);
            }

            for (int i = 0; i < processed.Count; ++i)
            {
                // A copy, as a callback may register or unregister.
                Action<cRemoteData, string>[] callbacks = m_RegisteredComponents.ToArray();
                for (int c = 0; c < callbacks.Length; ++c)
                {
                    CallComponent(callbacks[c], processed[i], processedNames[i]);
                }
            }
        }

        private static void CallComponent(Action<cRemoteData, string> callback, cRemoteData data, string szName)
        {
            try
            {
                callback(data, szName);
            }
            catch (Exception e)
            {
                // One component failing on the data does not keep it from the others.
                Debug.LogError("Remote data '" + szName + "' callback failed: " + e);
            }
        }

        private static string GetRemoteDataFolder()
        {
            string szFolder = Environment.GetEnvironmentVariable(REMOTE_DATA_PATH_SETTING);
            if (string.IsNullOrEmpty(szFolder))
                szFolder = Path.Combine(AppContext.BaseDirectory, DEFAULT_REMOTE_DATA_FOLDER);
            return szFolder;
        }
    }
}
