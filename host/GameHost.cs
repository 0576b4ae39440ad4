// The game as the program and the tests drive it: builds the scenes, runs frames at the engine's fixed
// step, and takes the typed commands (tap, press, click, back, wait, show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using ElneRex;

namespace Host
{
    public class GameHost
    {
        /// <summary>Upper bound for the frames the start may take to reach the title screen.</summary>
        const int MaxStartFrames = 60 * 60;

        /// <summary>Time the start runs on at the title screen, so that the title takes taps.</summary>
        const float TitleSettleSeconds = 1f;

        GameHost() { }

        /// <summary>
        /// Resets the engine, points Application.persistentDataPath at dataPath (null keeps the engine's
        /// default: GAME_DATA_PATH, else ./SaveData), registers the scenes and resources, loads the boot
        /// scene and runs frames until the title screen shows and takes input, or the remote message opens over it.
        /// </summary>
        public static GameHost Start(string dataPath)
        {
            Engine.Reset();
            if (!string.IsNullOrEmpty(dataPath))
            {
                Application.SetPersistentDataPath(dataPath);
            }
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Boot);

            GameHost host = new GameHost();
            host.RunUntil(() => host.AtTitle() || host.State == cGameManager.eState.FFMESSAGE_SCREEN && host.IsPageVisible(cPage.ePage.ELNEREX_MESSAGE_SCREEN), MaxStartFrames);
            // The title takes taps once its input delay (cTapToPlay, half a second) has passed.
            host.Wait(TitleSettleSeconds);
            return host;
        }

        // ---------------------------------------------------------------- frames

        public void Frames(int n)
        {
            for (int i = 0; i < n; ++i)
            {
                Engine.Step();
            }
        }

        /// <summary>Runs seconds of game time at the fixed step.</summary>
        public int Wait(float seconds)
        {
            int n = Mathf.Max(0, Mathf.RoundToInt(seconds / Engine.FixedStep));
            Frames(n);
            return n;
        }

        /// <summary>Runs frames until done() holds (checked before each frame); returns the frames run.</summary>
        public int RunUntil(Func<bool> done, int maxFrames)
        {
            int n = 0;
            while (!done() && n < maxFrames)
            {
                Engine.Step();
                ++n;
            }
            return n;
        }

        // ---------------------------------------------------------------- state

        public static cMasterManager Master { get { return cMasterManager.GetInstance(); } }

        public cGameManager.eState State
        {
            get
            {
                cMasterManager m = Master;
                return m != null && m.m_GameManager != null ? m.m_GameManager.m_State : cGameManager.eState.LOADING;
            }
        }

        public bool AtTitle()
        {
            cMasterManager m = Master;
            return m != null && m.m_GameManager != null && m.m_UIManager != null
                && m.m_GameManager.m_State == cGameManager.eState.TITLE_SCREEN
                && m.m_UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN)
                && !m.m_UIManager.IsTransitioning();
        }

        public int Coins { get { return Master.m_StoreManager.GetItemBalance("currency_coins"); } }
        public int Keys { get { return Master.m_StoreManager.GetItemBalance("currency_locker_keys"); } }
        public int Level { get { return Master.m_GameManager.m_RunData.m_nLevel; } }

        public bool IsPageVisible(cPage.ePage page)
        {
            return Master.m_UIManager.IsPageActive(page);
        }

        public List<cPage> VisiblePages()
        {
            List<cPage> pages = new List<cPage>();
            foreach (cPage page in UnityEngine.Object.FindObjectsOfType<cPage>())
            {
                if (page.IsPageActive())
                {
                    pages.Add(page);
                }
            }
            pages.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
            return pages;
        }

        /// <summary>The texts shown on a page: (object name, text) of its active TextMeshPro texts.</summary>
        public List<KeyValuePair<string, string>> PageTexts(cPage.ePage type)
        {
            List<KeyValuePair<string, string>> texts = new List<KeyValuePair<string, string>>();
            cPage page = Master.m_UIManager.TryGetPage(type);
            if (page == null || !page.IsPageActive())
            {
                return texts;
            }
            foreach (TMP_Text text in page.GetComponentsInChildren<TMP_Text>(false))
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    texts.Add(new KeyValuePair<string, string>(text.gameObject.name, text.text));
                }
            }
            return texts;
        }

        public string PageText(cPage.ePage type, string objectName)
        {
            foreach (KeyValuePair<string, string> t in PageTexts(type))
            {
                if (t.Key == objectName)
                {
                    return t.Value;
                }
            }
            return null;
        }

        /// <summary>The music track playing, or null.</summary>
        public string MusicPlaying()
        {
            cAudioManager audio = cAudioManager.GetInstance();
            if (audio == null)
            {
                return null;
            }
            foreach (AudioSource source in audio.GetComponentsInChildren<AudioSource>(true))
            {
                if (source.gameObject.name.StartsWith("Music_") && source.clip != null && source.isPlaying)
                {
                    return source.clip.name;
                }
            }
            return null;
        }

        /// <summary>True while a pitched ball (or other projectile) is inside the reticule, i.e. a tap now hits it.</summary>
        public bool ProjectileInReticule()
        {
            return Pitched(cPitchManager.cProjectile.ePositionState.ENCASED_IN_RETICULE) || Pitched(cPitchManager.cProjectile.ePositionState.OVERLAPPING_CENTRE);
        }

        /// <summary>True while a pitched projectile is in the reticule's centre zone, i.e. a tap now hits a homerun.</summary>
        public bool ProjectileInCentre()
        {
            return Pitched(cPitchManager.cProjectile.ePositionState.OVERLAPPING_CENTRE);
        }

        /// <summary>True when a pitched projectile not hit yet is in that position (the reticule tests of cPitchManager).</summary>
        static bool Pitched(cPitchManager.cProjectile.ePositionState state)
        {
            cPitchManager pitch = Master.m_PitchManager;
            if (pitch == null)
            {
                return false;
            }
            foreach (cPitchManager.cProjectile p in (List<cPitchManager.cProjectile>)typeof(cPitchManager).GetField("m_ActiveProjectiles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pitch))
            {
                if (p.m_bTrackScreenPosition && p.m_PositionState == state)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The jumbotron's screen state, its texts and the strikes it shows.</summary>
        public string Jumbotron()
        {
            cJumbotronManager j = Master.m_JumbotronManager;
            StringBuilder sb = new StringBuilder();
            sb.Append(j.GetState());
            foreach (TMP_Text text in j.GetComponentsInChildren<TMP_Text>(false))
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    sb.Append(", ").Append(text.gameObject.name).Append(' ').Append(text.text);
                }
            }
            int strikes = 0;
            foreach (GameObject life in j.m_Lives)
            {
                strikes += life.activeSelf ? 1 : 0;
            }
            return sb.Append(", strikes ").Append(strikes).ToString();
        }

        public bool FreeGiftReady()
        {
            return Master.m_FreeGiftManager.IsFreeGiftReady();
        }

        /// <summary>
        /// What a set's container on the collections screen shows: its characters ("-" for an empty slot), bat and two
        /// balls as owned or locked, and its button, e.g. "JUNGLE: locked locked locked, bat locked, balls locked locked, Buy".
        /// </summary>
        public string CollectionSet(cCollectionSetManager.eCollectionSet set)
        {
            cCollectionSetContainer box = Master.m_CollectionSetManager.m_CollectionSetContainers[(int)set];
            StringBuilder sb = new StringBuilder(set.ToString()).Append(':');
            for (int i = 0; i < box.m_CharacterRenderer.Length; ++i)
            {
                sb.Append(' ').Append(string.IsNullOrEmpty(Master.m_CollectionSetManager.GetCharacterSoomlaID(set, i)) ? "-" : Looks(box.m_CharacterRenderer[i]));
            }
            sb.Append(", bat ").Append(Looks(box.m_BatRenderer)).Append(", balls ").Append(Looks(box.m_BallRenderer_Left)).Append(' ').Append(Looks(box.m_BallRenderer_Right));
            return sb.Append(", ").Append(box.m_BuyButton != null && box.m_BuyButton.activeSelf ? "Buy" : box.m_EquipButton.activeSelf ? "Equip" : "Equipped").ToString();
        }

        /// <summary>The host names the locked materials "...Locked".</summary>
        static string Looks(Renderer r)
        {
            return r.sharedMaterial != null && r.sharedMaterial.name.EndsWith("Locked") ? "locked" : "owned";
        }

        // ---------------------------------------------------------------- input

        /// <summary>A touch at the centre of the game view; runs the two frames it lasts (began, ended).</summary>
        public bool Tap()
        {
            return Tap(Screen.width * 0.5f, Screen.height * 0.5f);
        }

        /// <summary>
        /// A touch at screen point (x, y); runs the two frames it lasts. While a native alert (RalsaTro) is up, the
        /// touch lands on the alert instead and presses its button. True when it answered an alert.
        /// </summary>
        public bool Tap(float x, float y)
        {
            if (AnswerNativeAlert())
            {
                Frames(2);
                return true;
            }
            Input.QueueTouch(new Vector2(x, y));
            Frames(2);
            return false;
        }

        /// <summary>Presses the button of the native alert on show, as the device's dialog reports it.</summary>
        static bool AnswerNativeAlert()
        {
            RalsaTro device = RalsaTro.GetInstance();
            if (device == null || !device.IsShowingNativeDialog())
            {
                return false;
            }
            for (int i = AndroidDevice.Proxies.Count - 1; i >= 0; --i)
            {
                if (AndroidDevice.Proxies[i].javaInterface == "android.content.DialogInterface$OnClickListener")
                {
                    AndroidDevice.Proxies[i].Invoke("onClick", new object[] { null, -1 });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Presses the visible, interactable cButton of that type as the EventSystem does (its Button's
        /// onClick, which cButton listens to), then runs one frame. False when there is none.
        /// </summary>
        public bool Press(cButton.eButton type)
        {
            cButton button = FindPressable(type);
            if (button == null)
            {
                return false;
            }
            button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Frames(1);
            return true;
        }

        /// <summary>
        /// Clicks the visible, interactable UI Button on the object of that name, or "parent/name" (a button without a
        /// cButton, e.g. a carousel arrow "Bats/Right", a set's "SNOWSet/Equip" or "SNOWSet/Buy", the remove-ads
        /// purchase), then runs one frame.
        /// </summary>
        public bool Click(string objectName)
        {
            if (!EventsEnabled())
            {
                return false;
            }
            foreach (UnityEngine.UI.Button ui in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>())
            {
                if ((ui.gameObject.name == objectName || ButtonName(ui) == objectName) && ui.enabled && ui.IsInteractable())
                {
                    ui.onClick.Invoke();
                    Frames(1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drags the visible, interactable UI Slider on the object of that name (e.g. "GraphicsQuality") to value,
        /// which the slider clamps to its range, then runs one frame.
        /// </summary>
        public bool Slide(string objectName, float value)
        {
            if (!EventsEnabled())
            {
                return false;
            }
            foreach (UnityEngine.UI.Slider slider in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Slider>())
            {
                if (slider.gameObject.name == objectName && slider.enabled && slider.IsInteractable())
                {
                    slider.value = value;
                    Frames(1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>A button without a cButton goes by its parent's and its own name, e.g. "JUNGLESet/Buy".</summary>
        static string ButtonName(UnityEngine.UI.Button ui)
        {
            Transform parent = ui.transform.parent;
            return parent == null ? ui.gameObject.name : parent.gameObject.name + "/" + ui.gameObject.name;
        }

        bool EventsEnabled()
        {
            EventSystem events = Master != null && Master.m_InputManager != null ? Master.m_InputManager.GetComponent<EventSystem>() : null;
            return events != null && events.enabled;
        }

        public cButton FindPressable(cButton.eButton type)
        {
            if (!EventsEnabled())
            {
                return null;
            }
            cButton found = null;
            foreach (cButton button in UnityEngine.Object.FindObjectsOfType<cButton>())
            {
                if (button.m_Button != type || !button.gameObject.activeInHierarchy)
                {
                    continue;
                }
                UnityEngine.UI.Button ui = button.GetComponent<UnityEngine.UI.Button>();
                if (ui != null && ui.enabled && ui.IsInteractable())
                {
                    found = button;
                }
            }
            return found;
        }

        /// <summary>
        /// A swipe of dx screen pixels across the carousel of that name ("Characters", "Bats", "Balls") as the
        /// EventSystem delivers it: over six frames the ScrollRect moves its content with the finger (content
        /// width = the carousel's content holder) and the scene's EventTrigger sends Drag (cCharacterSelection.OnDrag);
        /// then the finger lifts at rest (velocity 0) and EndDrag (DragEnd) is sent. Runs those frames.
        /// </summary>
        public bool Drag(string carousel, float dx)
        {
            if (!EventsEnabled())
            {
                return false;
            }
            foreach (cCharacterSelection s in UnityEngine.Object.FindObjectsOfType<cCharacterSelection>())
            {
                if (s.gameObject.name != carousel || !s.gameObject.activeInHierarchy)
                {
                    continue;
                }
                float width = ((RectTransform)s.m_ContentHolder).sizeDelta.x;
                for (int i = 0; i < 6; ++i)
                {
                    s.OnDrag();
                    if (s.m_ScrollRect.horizontal && width > 0f)
                    {
                        s.m_ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01(s.m_ScrollRect.horizontalNormalizedPosition - dx / 6f / width);
                    }
                    Frames(1);
                }
                s.m_ScrollRect.velocity = Vector2.zero;
                s.DragEnd();
                Frames(1);
                return true;
            }
            return false;
        }

        /// <summary>The Escape (Android back) key for the next frame; runs that frame.</summary>
        public void Back()
        {
            Input.QueueKeyDown(KeyCode.Escape);
            Frames(1);
        }

        // ---------------------------------------------------------------- commands

        /// <summary>Runs one typed command and returns the line to print.</summary>
        public string Command(string line)
        {
            string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            try
            {
                switch (parts[0])
                {
                    case "tap":
                        if (parts.Length == 3)
                        {
                            float x = float.Parse(parts[1], CultureInfo.InvariantCulture);
                            float y = float.Parse(parts[2], CultureInfo.InvariantCulture);
                            return "tap " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture) + (Tap(x, y) ? " (on the native alert)" : string.Empty) + " -> " + State;
                        }
                        return "tap" + (Tap() ? " (on the native alert)" : string.Empty) + " -> " + State;

                    case "press":
                        if (parts.Length != 2)
                        {
                            return "usage: press <eButton>";
                        }
                        cButton.eButton type;
                        if (!Enum.TryParse(parts[1], out type))
                        {
                            return "no such button: " + parts[1];
                        }
                        return Press(type) ? "pressed " + type + " -> " + State : "no visible, interactable " + type;

                    case "click":
                        if (parts.Length != 2)
                        {
                            return "usage: click <object name>";
                        }
                        return Click(parts[1]) ? "clicked " + parts[1] + " -> " + State : "no visible, interactable button " + parts[1];

                    case "drag":
                        if (parts.Length != 3)
                        {
                            return "usage: drag <carousel> <dx>";
                        }
                        return Drag(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture)) ? "dragged " + parts[1] + " -> " + State : "no visible carousel " + parts[1];

                    case "slide":
                        if (parts.Length != 3)
                        {
                            return "usage: slide <object name> <value>";
                        }
                        float to = float.Parse(parts[2], CultureInfo.InvariantCulture);
                        return Slide(parts[1], to) ? "slid " + parts[1] + " to " + to.ToString(CultureInfo.InvariantCulture) + " -> " + State : "no visible, interactable slider " + parts[1];

                    case "back":
                        Back();
                        return "back -> " + State;

                    case "wait":
                        float seconds = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f;
                        int frames = Wait(seconds);
                        return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s (" + frames + " frames) -> " + State;

                    case "show":
                        return Show();

                    case "pause":
                    case "resume":
                        // The app leaves or comes back to the front (OnApplicationPause); lists the alarms it sets meanwhile.
                        int nCalls = AndroidDevice.Calls.Count;
                        Engine.ApplicationPause(parts[0] == "pause");
                        StringBuilder alarms = new StringBuilder(parts[0] + "d -> " + State);
                        for (int i = nCalls; i < AndroidDevice.Calls.Count; ++i)
                        {
                            if (AndroidDevice.Calls[i].Contains(".putExtra(") || AndroidDevice.Calls[i].Contains(".set("))
                            {
                                alarms.Append("\n  device: ").Append(AndroidDevice.Calls[i]);
                            }
                        }
                        return alarms.ToString();

                    default:
                        return "unknown command: " + parts[0] + " (tap [X Y], press <eButton>, click <name>, drag <carousel> <dx>, slide <name> <value>, back, wait <seconds>, show, pause, resume, quit)";
                }
            }
            catch (Exception e)
            {
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
        }

        public string Status()
        {
            return "started: " + State + " (data: " + Application.persistentDataPath + ")";
        }

        /// <summary>
        /// The game state, level, coins and keys, music, jumbotron, free gift, the addresses opened and the last share intent, and the visible pages with their buttons
        /// (cButtons by type, other buttons as [parent/name]; "(off)" when not interactable) and texts.
        /// </summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("state: ").Append(State).Append('\n');
            cMasterManager m = Master;
            if (m == null || m.m_GameManager == null)
            {
                return sb.ToString().TrimEnd();
            }
            sb.Append("level: ").Append(Level).Append('\n');
            sb.Append("coins: ").Append(Coins).Append("  keys: ").Append(Keys).Append('\n');
            string music = MusicPlaying();
            sb.Append("music: ").Append(music ?? "none").Append('\n');
            sb.Append("jumbotron: ").Append(Jumbotron()).Append('\n');
            if (State == cGameManager.eState.PLAYING)
            {
                sb.Append("reticule: ").Append(ProjectileInCentre() ? "ball in centre" : ProjectileInReticule() ? "ball in" : "empty").Append('\n');
            }
            sb.Append("free gift: ").Append(FreeGiftReady() ? "ready" : "in " + m.m_FreeGiftManager.GetTimeTillNextFreeGift(false) + " s").Append('\n');
            if (Application.OpenedURLs.Count > 0)
            {
                sb.Append("opened: ").Append(string.Join(", ", Application.OpenedURLs)).Append('\n');
            }
            string shared = AndroidDevice.Calls.FindLast(c => c.StartsWith("android.content.Intent.putExtra("));
            if (shared != null)
            {
                sb.Append("last share intent: ").Append(shared).Append('\n');
            }
            foreach (cPage page in VisiblePages())
            {
                sb.Append("page ").Append(page.m_Page);
                if (page.IsInTransition())
                {
                    sb.Append(" (in transition)");
                }
                sb.Append('\n');
                List<string> buttons = new List<string>();
                foreach (UnityEngine.UI.Button ui in page.GetComponentsInChildren<UnityEngine.UI.Button>(false))
                {
                    cButton button = ui.GetComponent<cButton>();
                    buttons.Add((button != null ? button.m_Button.ToString() : "[" + ButtonName(ui) + "]") + (ui.IsInteractable() ? string.Empty : " (off)"));
                }
                if (buttons.Count > 0)
                {
                    sb.Append("  buttons: ").Append(string.Join(", ", buttons)).Append('\n');
                }
                foreach (UnityEngine.UI.Slider slider in page.GetComponentsInChildren<UnityEngine.UI.Slider>(false))
                {
                    sb.Append("  slider ").Append(slider.gameObject.name).Append(": ").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append(slider.IsInteractable() ? string.Empty : " (off)").Append('\n');
                }
                // Texts of the same name (e.g. the level scroller's numbers) share a line.
                List<string> names = new List<string>();
                Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
                foreach (KeyValuePair<string, string> text in PageTexts(page.m_Page))
                {
                    if (!values.ContainsKey(text.Key))
                    {
                        names.Add(text.Key);
                        values[text.Key] = new List<string>();
                    }
                    values[text.Key].Add(text.Value);
                }
                foreach (string name in names)
                {
                    sb.Append("  ").Append(name).Append(": ").Append(string.Join(" | ", values[name])).Append('\n');
                }
                for (int i = 0; page.m_Page == cPage.ePage.COLLECTIONS_SCREEN && i < (int)cCollectionSetManager.eCollectionSet.NOT_SET; ++i)
                {
                    sb.Append("  ").Append(CollectionSet((cCollectionSetManager.eCollectionSet)i)).Append('\n');
                }
            }
            return sb.ToString().TrimEnd();
        }
    }
}
