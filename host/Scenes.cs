// The boot scene (the loading screen, which loads "Main") and the "Main" scene, built in code with the objects,
// components and inspector values the scripts use. Objects are made in the order their Awake and Start must run:
// cMasterManager first; cUIManager before cGameManager (the title pages must exist when the game starts);
// cGameManager before cDifficultyManager and cPitchManager (they take its run data in Start); cCharacterManager
// before cPlayerManager (the equipped character).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ElneRex;
using ElneRex.Store;
using ElneRex.UI;

namespace Host
{
    /// <summary>
    /// The builders are handed to SceneManager by name in Register and do nothing until it runs
    /// them; each creates its objects directly in the scene being built, in the order described
    /// above.
    /// </summary>
    static class Scenes
    {
        /// <summary>
        /// Register stores BuildBoot under this name and BuildMain under Main, so loading a scene
        /// means loading one of these two strings.
        /// </summary>
        public const string Boot = "Boot";
        public const string Main = "Main";

        /// <summary>The data set AdFrameworkManager reads the ads data from (host/RemoteData/ads.json).</summary>
        public const string AdsDataName = "ads";

        /// <summary>Registers the scenes and the assets (page prefabs, audio clips) for a fresh engine.</summary>
        public static void Register()
        {
            // Audio clips are registered before the scenes because Audio() in BuildMain lists each
            // sound by the same path that Prefabs.SoundPath and Prefabs.MusicPath register it
            // under; changing a path in Prefabs keeps both sides in step.
            Prefabs.RegisterAudio();
            // Page prefabs are registered here, ahead of any scene build, and UserInterface later
            // reads Pages.DrawOrder for cUIManager.
            Pages.Register();
            // Only the delegates are stored here; nothing is created until the scene is built.
            SceneManager.RegisterScene(Boot, BuildBoot);
            SceneManager.RegisterScene(Main, BuildMain);
        }

        // ------------------------------------------------------------ boot

        static void BuildBoot()
        {
            // The loading screen is a root object with two images under it; only the fill image is
            // handed to cLoadingScreen, so the background is never referenced by it.
            GameObject loading = Build.Go("LoadingScreen", null);
            Build.Image("Background", loading.transform, 0, 0, 1080, 1920);
            // The fill bar sits below the centre of the screen, slightly narrower than the
            // 1080-wide background.
            Image fill = Build.Image("ProgressBarFill", loading.transform, 0, -700, 1035, 40);
            loading.AddComponent<cLoadingScreen>().m_ProgressBarFillImage = fill;
        }

        // ------------------------------------------------------------ main

        static void BuildMain()
        {
            Build.Go("MasterManager", null, typeof(cMasterManager));
            Build.Go("TweakablesManager", null, typeof(cTweakablesManager));
            Build.Go("StoreManager", null, typeof(cFatStoreManager));
            Build.Go("RalsaTro", null, typeof(RalsaTro)).GetComponent<RalsaTro>().m_P4Version = "4127";
            Services();
            Audio();
            Characters();
            CollectionSets();
            UserInterface();
            // cGameManager comes after UserInterface and before Difficulty, matching the Awake and
            // Start order the scene relies on.
            Build.Go("GameManager", null, typeof(cGameManager));
            Difficulty();
            InputManager();
            Build.Go("VideoAdsManager", null, typeof(cVideoAdsManager));
            FreeGift();
            Stadium();
        }

        /// <summary>Ads (the object is named as the native side sends to it), analytics, the remote message, notifications, the back key.</summary>
        static void Services()
        {
            GameObject ads = Build.Go("AdFrameworkManager", null);
            // The ads interface and manager share one object; the manager is given the interface
            // by reference rather than finding it itself.
            AdFrameworkInterface adsInterface = ads.AddComponent<AdFrameworkInterface>();
            AdFrameworkManager adsManager = ads.AddComponent<AdFrameworkManager>();
            adsManager.m_AdNetworkInterface = adsInterface;
            // The same name used by the ads data lookup; see AdsDataName.
            adsManager.m_RemoteDataName = AdsDataName;

            GameObject analytics = Build.Go("AnalyticsManager", null);
            // Analytics is wired the same way as ads: an interface component plus a manager that
            // holds a reference to it on the same object.
            AnalyticsInterface analyticsInterface = analytics.AddComponent<AnalyticsInterface>();
            analytics.AddComponent<cAnalyticsManager>().m_Interface = analyticsInterface;

            Build.Go("FFMessageManager", null, typeof(FFMessageManager));

            GameObject notifications = Build.Go("NotificationManager", null);
            // Three ascending thresholds, 2, 5 and 10; the rules component, the notification
            // manager and the free-gift notifications all live on the one NotificationManager
            // object.
            notifications.AddComponent<cLocalNotificationRules>().m_GiftsBetweenRequests = new[] { 2, 5, 10 };
            notifications.AddComponent<cUserNotificationManager>();
            // Seven text keys, Gift1 to Gift7, from which the free-gift notification component
            // takes its options.
            notifications.AddComponent<cLocalNotificationFreeGift>().m_NotificationOptions = new[]
            {
                "Notification/Gift1", "Notification/Gift2", "Notification/Gift3", "Notification/Gift4",
                "Notification/Gift5", "Notification/Gift6", "Notification/Gift7",
            };

            Build.Go("BackButtonManager", null, typeof(cUIBackButtonManager));
        }

        /// <summary>cAudioManager with every sound and the menu music listed (clips registered in Resources).</summary>
        static void Audio()
        {
            // The loop runs from BUTTON_PRESS up to but not including COUNT, exactly like the loop
            // in Prefabs.RegisterAudio, so every listed entry has a clip registered under its
            // filePath; a sound placed outside that range gets neither.
            cAudioManager audio = Build.Go("AudioManager", null).AddComponent<cAudioManager>();
            for (cAudioManager.eSound s = cAudioManager.eSound.BUTTON_PRESS; s < cAudioManager.eSound.COUNT; ++s)
            {
                cAudioManager.cSoundClipInfo info = new cAudioManager.cSoundClipInfo();
                info.name = s.ToString();
                info.sound = s;
                info.filePath = Prefabs.SoundPath(s);
                // Only ON_FIRE_LOOP loops, matching the three-second clip RegisterAudio builds for
                // it; every other sound is a one-second one-shot.
                info.looped = s == cAudioManager.eSound.ON_FIRE_LOOP;
                audio.m_SoundsList.Add(info);
            }
            // Clips are registered for every music value, but only MAIN_MENU is listed here, as a
            // looping track.
            cAudioManager.cMusicClipInfo music = new cAudioManager.cMusicClipInfo();
            music.name = cAudioManager.eMusic.MAIN_MENU.ToString();
            music.music = cAudioManager.eMusic.MAIN_MENU;
            music.filePath = Prefabs.MusicPath(cAudioManager.eMusic.MAIN_MENU);
            music.looped = true;
            audio.m_MusicList.Add(music);
        }

        /// <summary>The roster from the store catalogue, and the theme looks per set.</summary>
        static void Characters()
        {
            GameObject go = Build.Go("CharacterManager", null);
            // The style lookup and the character manager share the CharacterManager object, and
            // the manager is then given the lookup explicitly.
            cCharacterStyleLookup styles = go.AddComponent<cCharacterStyleLookup>();
            List<cCharacterStyleLookup.cThemeVariables> themes = new List<cCharacterStyleLookup.cThemeVariables>();
            // This loop uses <= and so also builds a theme entry for NOT_SET, one more than the
            // jumbotron frame loop, which stops before NOT_SET.
            for (cCollectionSetManager.eCollectionSet set = cCollectionSetManager.eCollectionSet.DEFAULT; set <= cCollectionSetManager.eCollectionSet.NOT_SET; ++set)
            {
                cCharacterStyleLookup.cThemeVariables theme = new cCharacterStyleLookup.cThemeVariables();
                theme.m_Theme = set;
                theme.m_TextMaterial = Build.Material("Text_" + set);
                // Each theme gets a blank texture and a material named after its set, such as
                // "Card_JUNGLE".
                theme.m_CardFaceTexture = new Texture2D();
                theme.m_CardBackgroundMaterial = Build.Material("Card_" + set);
                themes.Add(theme);
            }
            // The field is given by name as a string, so the compiler does not check it against
            // cCharacterStyleLookup; a renamed field must be renamed here too.
            Build.Set(styles, "m_ThemeVariables", themes.ToArray());
            Build.Set(styles, "m_DefaultAltMaterial", Build.Material("CardAlt"));

            cCharacterManager characters = go.AddComponent<cCharacterManager>();
            characters.m_CharacterStyleLookup = styles;
            // The roster follows the store catalogue, and every character shares the one locked
            // material passed here.
            characters.m_Characters = Prefabs.Characters(Build.Material("CharacterLocked"));
        }

        /// <summary>Bats, balls and the seven sets (each: three characters, a bat, two balls).</summary>
        static void CollectionSets()
        {
            cCollectionSetManager sets = Build.Go("CollectionSetManager", null).AddComponent<cCollectionSetManager>();
            // Bats and balls are assigned before the sets, because each set refers to them by
            // index into these arrays.
            sets.m_Bats = Prefabs.Bats();
            sets.m_Balls = Prefabs.Balls();
            List<cCollectionSetManager.cCollectionSet> list = new List<cCollectionSetManager.cCollectionSet>();
            // One set is built per SetCharacters entry, DEFAULT included, giving the seven sets
            // with three character IDs each; DEFAULT's left and right IDs are empty strings.
            foreach (KeyValuePair<cCollectionSetManager.eCollectionSet, string[]> entry in Prefabs.SetCharacters)
            {
                cCollectionSetManager.cCollectionSet set = new cCollectionSetManager.cCollectionSet();
                set.m_Set = entry.Key;
                set.m_CharacterSoomlaIDs = entry.Value;
                // If JUNGLE's value is 1, SetBat gives 3 + 1 = 4, the first bat after #Wooden,
                // #Karat, #Freedom and #Metal; DEFAULT gets 0, #Wooden.
                set.m_nBatNumber = Prefabs.SetBat(entry.Key);
                // With JUNGLE at 1, its left ball is 2 * 1 + 0 = 2 and its right ball 3, the first
                // two after #Baseball and #Softball; DEFAULT gets 0 on the left and -1 on the
                // right.
                set.m_nLeftBallNumber = Prefabs.SetBall(entry.Key, 0);
                set.m_nRightBallNumber = Prefabs.SetBall(entry.Key, 1);
                list.Add(set);
            }
            sets.m_CollectionSets = list.ToArray();
            sets.m_BatLockedMaterial = Build.Material("BatLocked");
            sets.m_BallLockedMaterial = Build.Material("BallLocked");
            // One unlock effect prefab is shared by every set.
            sets.m_UnlockEffectPrefab = Prefabs.Effect("UnlockEffect");
        }

        /// <summary>
        /// cUIManager with the page list, the "UI" canvas the pages go under, and the orthographic "UICamera" that
        /// sees 1080 x 1920 UI units centred on the canvas, whatever the screen's resolution.
        /// </summary>
        static void UserInterface()
        {
            cUIManager ui = Build.Go("UIManager", null).AddComponent<cUIManager>();
            // The draw order is set by field name, like the style lookup fields, so the string
            // must match the field on cUIManager.
            Build.Set(ui, "m_PageDrawOrder", Pages.DrawOrder());

            // The canvas is created with a RectTransform from the start, and its layer is set to
            // the UI layer.
            GameObject canvas = new GameObject("UI", typeof(RectTransform));
            canvas.AddComponent<CanvasScaler>();
            canvas.layer = cGlobalData.Layer_UI;

            // The camera sits 1000 units along -z from the world origin, where the canvas is made,
            // and keeps its default rotation, so it looks along +z at the canvas.
            GameObject uiCamera = Build.Go("UICamera", null, new Vector3(0, 0, -1000));
            Camera camera = uiCamera.AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size is half the visible height: 960 shows 1920 units top to bottom;
            // the width follows the screen's aspect, so a 9:16 screen shows 1080 across.
            camera.orthographicSize = 960f;
            camera.nearClipPlane = 0.3f;
            uiCamera.AddComponent<cScreenShotHelper>();
        }

        static void InputManager()
        {
            // The event system, its standalone input module and cInputManager are added together
            // on one object.
            Build.Go("InputManager", null, typeof(EventSystem), typeof(StandaloneInputModule), typeof(cInputManager));
        }

        /// <summary>Gift intervals (seconds) by gifts claimed; the first gift coins, the second keys, then weighted items.</summary>
        static void FreeGift()
        {
            cFreeGiftManager gifts = Build.Go("FreeGiftManager", null).AddComponent<cFreeGiftManager>();
            // The intervals are 5, 15 and 30 minutes, then 1 and 2 hours.
            gifts.m_FreeGiftTimeIntervals = new[] { 300, 900, 1800, 3600, 7200 };
            gifts.m_FreeGiftItems = new[]
            {
                GiftItem("currency_coins", 3f, 10, 30),
                GiftItem("currency_locker_keys", 1f, 1, 3),
            };
        }

        /// <summary>
        /// Copies its four arguments into a new gift item and sets nothing else.
        /// </summary>
        static cFreeGiftManager.cFreeGiftItems GiftItem(string id, float weighting, int min, int max)
        {
            cFreeGiftManager.cFreeGiftItems item = new cFreeGiftManager.cFreeGiftItems();
            item.m_SoomlaID = id;
            item.m_Weighting = weighting;
            item.m_AmountMin = min;
            item.m_AmountMax = max;
            return item;
        }

        // ------------------------------------------------------------ difficulty

        static void Difficulty()
        {
            cDifficultyManager d = Build.Go("DifficultyManager", null).AddComponent<cDifficultyManager>();
            // Patterns unlock by level: standard and bounce from level 1, then a new one every two
            // levels up to RANDOM at 17.
            d.m_PatternIntroductionLevels = new List<cDifficultyManager.sPatternTypeIntroductionLevel>
            {
                Intro(cPitchManager.ePitchPatternType.STANDARD_PITCH, 1),
                Intro(cPitchManager.ePitchPatternType.BOUNCE_BALL, 1),
                Intro(cPitchManager.ePitchPatternType.FAST_BALL, 3),
                Intro(cPitchManager.ePitchPatternType.CURVE_BALL, 5),
                Intro(cPitchManager.ePitchPatternType.DROP_BALL, 7),
                Intro(cPitchManager.ePitchPatternType.CORKSCREW_BALL, 9),
                Intro(cPitchManager.ePitchPatternType.BOUNCE_BALL_EXTREME, 11),
                Intro(cPitchManager.ePitchPatternType.ANGLED_FAST_BALL, 13),
                Intro(cPitchManager.ePitchPatternType.JUMBOTRON_BALL, 15),
                Intro(cPitchManager.ePitchPatternType.RANDOM, 17),
            };
            // The standard wave changes at level 5, with pitches closer together (1.2 instead of
            // 1.6) and a shorter time to target (0.8 instead of 1.0).
            d.m_StandardWaves = new List<cDifficultyManager.cWave>
            {
                Wave(cPitchManager.ePitchPatternType.STANDARD_PITCH, 1.6f, 0.5f, 1.0f, 1, 0),
                Wave(cPitchManager.ePitchPatternType.STANDARD_PITCH, 1.2f, 0.5f, 0.8f, 5, 0),
            };
            // Each breakup wave starts at the same level its pattern is introduced at above, so
            // the two lists move together when a level changes; both fast-ball waves use a 0.6
            // time to target.
            d.m_BreakupWaves = new List<cDifficultyManager.cWave>
            {
                Wave(cPitchManager.ePitchPatternType.BOUNCE_BALL, 1.6f, 0.5f, 1.0f, 1, 0),
                Wave(cPitchManager.ePitchPatternType.FAST_BALL, 1.4f, 0.5f, 0.6f, 3, 0),
                Wave(cPitchManager.ePitchPatternType.CURVE_BALL, 1.6f, 0.5f, 1.0f, 5, 0),
                Wave(cPitchManager.ePitchPatternType.DROP_BALL, 1.6f, 0.5f, 1.0f, 7, 0),
                Wave(cPitchManager.ePitchPatternType.CORKSCREW_BALL, 1.6f, 0.5f, 1.0f, 9, 0),
                Wave(cPitchManager.ePitchPatternType.BOUNCE_BALL_EXTREME, 1.6f, 0.5f, 1.0f, 11, 0),
                Wave(cPitchManager.ePitchPatternType.ANGLED_FAST_BALL, 1.4f, 0.5f, 0.6f, 13, 0),
                Wave(cPitchManager.ePitchPatternType.JUMBOTRON_BALL, 1.6f, 0.5f, 1.0f, 15, 0),
            };
            // The on-fire wave sends pitches every 0.6 where most waves use 1.6.
            d.m_OnFireWaves = new List<cDifficultyManager.cWave>
            {
                Wave(cPitchManager.ePitchPatternType.ON_FIRE, 0.6f, 0.5f, 1.0f, 1, 0),
            };
            // The tutorial wave has no post-wave delay and the longest time to target, 1.2.
            d.m_TutorialWave = Wave(cPitchManager.ePitchPatternType.STANDARD_PITCH, 1.6f, 0f, 1.2f, 1, 0);
            // Quantities are given as points by level: the minimum goes from 2 at level 1 to 3 at
            // level 10, the maximum from 4 to 6.
            d.m_WaveQuantitiesCurve_Min = new List<cDifficultyManager.sWaveQuantity> { Quantity(1, 2), Quantity(10, 3) };
            d.m_WaveQuantitiesCurve_Max = new List<cDifficultyManager.sWaveQuantity> { Quantity(1, 4), Quantity(10, 6) };
            // The timescale when a ball enters the reticule rises with level, 0.5 at level 1, 0.6
            // at 10 and 0.7 at 20.
            d.m_TimescaleOnReticuleEnter = new List<cDifficultyManager.sReticuleTimescale> { Timescale(1, 0.5f), Timescale(10, 0.6f), Timescale(20, 0.7f) };
            // One size more than the homeruns that set the batter on fire (3).
            d.m_HomerunRadiusSizes = new List<float> { 0.12f, 0.15f, 0.18f, 0.22f };
            // The weights total 17, with balls 10 of them, coins 3, and bombs and stars 2 each.
            d.m_ProjectileWeightings = new List<cPitchManager.sProjectileWeighting>
            {
                Weighting(cPitchManager.eProjectileTypes.BALL, 10),
                Weighting(cPitchManager.eProjectileTypes.BOMB, 2),
                Weighting(cPitchManager.eProjectileTypes.COIN, 3),
                Weighting(cPitchManager.eProjectileTypes.STAR, 2),
            };
        }

        /// <summary>
        /// Copies a pattern type and its introduction level into a new struct.
        /// </summary>
        static cDifficultyManager.sPatternTypeIntroductionLevel Intro(cPitchManager.ePitchPatternType type, int level)
        {
            cDifficultyManager.sPatternTypeIntroductionLevel i = new cDifficultyManager.sPatternTypeIntroductionLevel();
            i.m_PitchPatternType = type;
            i.m_nIntroductionLevel = level;
            return i;
        }

        /// <summary>
        /// The argument order is the one used by every Wave call above; every wave here passes 0 as
        /// its exit level.
        /// </summary>
        static cDifficultyManager.cWave Wave(cPitchManager.ePitchPatternType type, float projectileDelay, float postWaveDelay, float timeToTarget, int introLevel, int exitLevel)
        {
            cDifficultyManager.cWave w = new cDifficultyManager.cWave();
            w.m_PitchPatternType = type;
            w.m_fProjectileDelay = projectileDelay;
            w.m_fPostWaveDelay = postWaveDelay;
            w.m_fTimeToTarget = timeToTarget;
            w.m_nIntroductionLevel = introLevel;
            w.m_nExitLevel = exitLevel;
            return w;
        }

        /// <summary>
        /// One point of the wave-quantity curve: a level and the quantity at it.
        /// </summary>
        static cDifficultyManager.sWaveQuantity Quantity(int level, int quantity)
        {
            cDifficultyManager.sWaveQuantity q = new cDifficultyManager.sWaveQuantity();
            q.m_nLevel = level;
            q.m_nQuantity = quantity;
            return q;
        }

        /// <summary>
        /// One point of the reticule timescale list: a level and its timescale.
        /// </summary>
        static cDifficultyManager.sReticuleTimescale Timescale(int level, float timescale)
        {
            cDifficultyManager.sReticuleTimescale t = new cDifficultyManager.sReticuleTimescale();
            t.m_nLevel = level;
            t.m_fTimescale = timescale;
            return t;
        }

        /// <summary>
        /// Pairs a projectile type with its integer weight.
        /// </summary>
        static cPitchManager.sProjectileWeighting Weighting(cPitchManager.eProjectileTypes type, int weighting)
        {
            cPitchManager.sProjectileWeighting w = new cPitchManager.sProjectileWeighting();
            w.m_ProjectileType = type;
            w.m_nWeighting = weighting;
            return w;
        }

        // ------------------------------------------------------------ stadium

        /// <summary>
        /// The 3D world. Pitches fly from the pitch position (0, 4, 0) along +z to the hit box at (0, 4, 10); the game
        /// camera looks back along -z from behind and above the hit box, so a pitch comes down the screen into the
        /// reticule. Camera anchors: start (title), far (3 lives), mid (2), default (1).
        /// </summary>
        static void Stadium()
        {
            // A 180-degree turn about y makes each anchor face -z, back toward the pitcher at the
            // origin.
            Quaternion lookBack = Quaternion.Euler(0, 180, 0);
            GameObject anchors = Build.Go("CameraAnchors", null);
            // All four anchors sit behind the hit box at z 10 and step nearer and lower from Start
            // to Default; Default ends up 2.5 units behind it and 0.5 above it.
            Transform start = Anchor("Start", anchors.transform, new Vector3(0, 5f, 15f), lookBack);
            Transform far = Anchor("Far", anchors.transform, new Vector3(0, 4.8f, 14f), lookBack);
            Transform mid = Anchor("Mid", anchors.transform, new Vector3(0, 4.6f, 13f), lookBack);
            Transform near = Anchor("Default", anchors.transform, new Vector3(0, 4.5f, 12.5f), lookBack);

            // The camera starts at the Start anchor's position, the title view.
            GameObject cameraObject = Build.Go("Main Camera", null, start.position);
            // The MainCamera tag is the one Unity's Camera.main looks for.
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>().fieldOfView = 60f;
            cameraObject.AddComponent<AudioListener>();
            cCameraManager cameraManager = cameraObject.AddComponent<cCameraManager>();
            cameraManager.m_CameraStartAnchor = start;
            cameraManager.m_CameraDefaultAnchor = near;
            cameraManager.m_CameraMidAnchor = mid;
            cameraManager.m_CameraFarAnchor = far;
            // Camera moves between anchors follow a linear 0-to-1 curve.
            cameraManager.m_GameMovementCurve = Build.Linear01();

            // Stadium details that lower quality levels leave out (at start).
            Build.Go("Crowd", null).AddComponent<cDisableOnQuality>().m_bDisableOnLow = true;
            // Floodlights are switched off below HIGH quality, while the crowd is switched off on
            // low.
            Build.Go("Floodlights", null).AddComponent<cDisableBasedOnQuality>().m_DisableBelow = cMasterManager.eQuality.HIGH;

            Jumbotron();
            // The hit box is built before the pitcher because cPitchManager is given the reference
            // to it.
            cHitBox hitBox = HitBox();
            Pitcher(hitBox);
            Player();
        }

        /// <summary>
        /// Creates an empty object at the given position under the parent and turns it to the given
        /// rotation.
        /// </summary>
        static Transform Anchor(string name, Transform parent, Vector3 position, Quaternion rotation)
        {
            Transform t = Build.Go(name, parent, position).transform;
            t.rotation = rotation;
            return t;
        }

        /// <summary>The jumbotron animator's static screens; every other trigger is an animated sequence.</summary>
        static readonly string[] JumbotronScreens = { "Jumbotron_blank", "StatsBoard", "Jumbotron_TitleScreen", "ContinueScreen" };

        /// <summary>
        /// Each sequence becomes a two-second state that has a listener and exits to StatsBoard.
        /// </summary>
        static readonly string[] JumbotronSequences =
        {
            "Sequence01_HomeRun", "Sequence03_BigSwing", "Sequence04_Blast", "Sequence05_GrandSlam", "Sequence08_Moonshot",
            "Sequence07_Oops", "Sequence10_Strike", "Sequence11_Missed", "Sequence12_PunchOut", "Sequence13_Whiff",
            "Sequence02_LevelUp", "Sequence06_LevelUp_var01", "Sequence09_LevelUp_var02",
            "Sequence_19_QuickStrike", "Sequence_20_TutorialGreat", "Sequence14_Fastball", "Sequence15_LookUp",
            "Sequence_18_CorkscrewBall", "Sequence_16_BounceBall", "Sequence_17_CurveBall", "Sequence_21_RandomBall", "Sequence_22_SmashBall",
        };

        /// <summary>
        /// The jumbotron: its texts, strike markers, themed frames, and an animator whose sequences (two seconds,
        /// with cJumbotronAnimatorListener) go back to the stats board; the countdown (three seconds in unscaled
        /// time, with the listener) plays when its holder is switched on.
        /// </summary>
        static void Jumbotron()
        {
            // The jumbotron stands high and behind the pitcher, at negative z, so the camera
            // looking down -z faces it.
            GameObject go = Build.Go("Jumbotron", null, new Vector3(0, 20, -30));
            Transform t = go.transform;
            cJumbotronManager j = go.AddComponent<cJumbotronManager>();
            j.m_BallsRemainingText = Build.Text3D("BallsRemaining", t);
            // The level texts are one-element arrays.
            j.m_PreviousLevelNumberText = new[] { Build.Text3D("PreviousLevel", t) };
            j.m_NextLevelNumberText = new[] { Build.Text3D("NextLevel", t) };
            j.m_BallsHitBestValueText = Build.Text3D("BestBallsHit", t);
            j.m_HomerunsBestValueText = Build.Text3D("BestHomeruns", t);
            j.m_FireStreaksBestValueText = Build.Text3D("BestFireStreaks", t);
            j.m_Lives = new GameObject[3];
            // Three strike markers are created and hidden.
            for (int i = 0; i < 3; ++i)
            {
                j.m_Lives[i] = Build.Go("Strike" + (i + 1), t);
                j.m_Lives[i].SetActive(false);
            }
            // One themed frame per set from DEFAULT up to, but not including, NOT_SET.
            for (cCollectionSetManager.eCollectionSet set = cCollectionSetManager.eCollectionSet.DEFAULT; set < cCollectionSetManager.eCollectionSet.NOT_SET; ++set)
            {
                cJumbotronManager.sThemedJumbotron frame = new cJumbotronManager.sThemedJumbotron();
                frame.m_Set = set;
                frame.m_JumbotronFrame = Build.Go("Frame_" + set, t);
                j.m_Jumbotrons.Add(frame);
            }

            RuntimeAnimatorController screens = new RuntimeAnimatorController();
            screens.name = "Jumbotron";
            foreach (string screen in JumbotronScreens)
            {
                // The static screens have zero length and no exit transition, so each one stays
                // until another trigger arrives.
                screens.AddState(screen, 0f);
            }
            foreach (string sequence in JumbotronSequences)
            {
                screens.AddState(sequence, 2f, ScriptableObject.CreateInstance<cJumbotronAnimatorListener>());
                screens.SetExitTransition(sequence, "StatsBoard");
            }
            // Every screen and sequence is reached by a trigger of its own name, and each
            // transition is given a null source.
            foreach (string trigger in JumbotronScreens)
            {
                screens.AddTransition(null, trigger, trigger);
            }
            foreach (string trigger in JumbotronSequences)
            {
                screens.AddTransition(null, trigger, trigger);
            }
            // The animator sits on a "Screen" child, not on the jumbotron root.
            j.m_Animator = Build.Animator(Build.Go("Screen", t), screens);

            RuntimeAnimatorController countdown = new RuntimeAnimatorController();
            countdown.name = "Countdown";
            countdown.AddState("Countdown", 3f, ScriptableObject.CreateInstance<cJumbotronAnimatorListener>());
            countdown.AddState("CountdownDone", 0f);
            countdown.SetExitTransition("Countdown", "CountdownDone");
            GameObject holder = Build.Go("Countdown", t);
            // With UnscaledTime the three-second countdown runs at real speed even while the
            // game's timescale is changed.
            Build.Animator(holder, countdown).updateMode = AnimatorUpdateMode.UnscaledTime;
            // The holder starts inactive.
            holder.SetActive(false);
            j.m_CountdownHolder = holder;
        }

        /// <summary>The reticule: its standard ring (scaled to the radius), the star, and the highlight animator it scrubs.</summary>
        static cHitBox HitBox()
        {
            // The hit box sits at (0, 4, 10), the end of the pitch path the patterns fly along.
            GameObject go = Build.Go("HitBox", null, new Vector3(0, 4, 10));
            cHitBox hitBox = go.AddComponent<cHitBox>();
            hitBox.m_HitBoxStandard = Build.Go("Reticule", go.transform).transform;
            hitBox.m_Star = Build.Go("Star", go.transform);
            RuntimeAnimatorController highlight = new RuntimeAnimatorController();
            highlight.name = "HitBoxHighlight";
            // A single one-second Highlight state is the one the hit box scrubs.
            highlight.AddState("Highlight", 1f);
            hitBox.m_HitBoxAnimator = Build.Animator(Build.Go("Highlight", go.transform), highlight);
            return hitBox;
        }

        /// <summary>cPitchManager at the world origin with its projectiles, pitch patterns, hit effects and pools.</summary>
        static void Pitcher(cHitBox hitBox)
        {
            // The pitch manager is at the world origin, where pitches are measured from.
            GameObject go = Build.Go("PitchManager", null);
            cPitchManager p = go.AddComponent<cPitchManager>();
            p.m_HitBox = hitBox;
            // Bombs, coins and stars get their projectile prefabs here; the ball entry's prefab is
            // null.
            p.m_ProjectilePrefabsList = new List<cPitchManager.sProjectilePrefab>
            {
                ProjectileEntry(cPitchManager.eProjectileTypes.BALL, null),
                ProjectileEntry(cPitchManager.eProjectileTypes.BOMB, Prefabs.Projectile("Bomb", cPitchManager.eProjectileTypes.BOMB)),
                ProjectileEntry(cPitchManager.eProjectileTypes.COIN, Prefabs.Projectile("Coin", cPitchManager.eProjectileTypes.COIN)),
                ProjectileEntry(cPitchManager.eProjectileTypes.STAR, Prefabs.Projectile("Star", cPitchManager.eProjectileTypes.STAR)),
            };
            p.m_PitchPatterns = Patterns.PitchPatterns();
            p.m_LastBallHomerun = Patterns.LastBallHomerun();
            // The one-frame hit pattern is used when a bomb, coin or star is hit.
            p.m_OneFrameHit = Patterns.OneFrameHit();
            p.m_StandardHitPfxPrefab = Prefabs.Effect("StandardHitPfx");
            p.m_HomerunPfxPrefab = Prefabs.Effect("HomerunPfx");
            // Both cloud pools are children of the pitch manager, each holding five effects.
            p.m_BallCloudEffects = Pool("BallCloudEffects", go.transform, Prefabs.Effect("BallCloud"));
            p.m_PaintBombCloudEffects = Pool("PaintBombCloudEffects", go.transform, Prefabs.Effect("PaintCloud"));
            p.m_PaintBombSplatPrefab = Prefabs.PaintSplat();
            // Eight splats are pooled from the one splat prefab.
            p.m_nPaintBombSplatPoolSize = 8;
        }

        static cPitchManager.sProjectilePrefab ProjectileEntry(cPitchManager.eProjectileTypes type, GameObject prefab)
        {
            cPitchManager.sProjectilePrefab entry = new cPitchManager.sProjectilePrefab();
            entry.m_ProjectileType = type;
            entry.m_Prefab = prefab;
            // Every projectile type starts with three instances.
            entry.m_InitalInstantiationCount = 3;
            return entry;
        }

        static cEffectsPooling Pool(string name, Transform parent, GameObject effect)
        {
            cEffectsPooling pool = Build.Go(name, parent).AddComponent<cEffectsPooling>();
            pool.m_Effect = effect;
            // Every effect pool made here holds five effects.
            pool.m_nEffectCount = 5;
            return pool;
        }

        /// <summary>The batter: the character goes under child 0; level-up particles; the fire effect prefab.</summary>
        static void Player()
        {
            // The batter stands slightly right of the pitch line and half a unit past the hit box.
            GameObject go = Build.Go("Player", null, new Vector3(0.6f, 0, 10.5f));
            // The character holder is created first so that it is child 0, where the character
            // goes.
            Build.Go("CharacterHolder", go.transform);
            GameObject levelUp = Build.Go("LevelUpEffects", go.transform);
            Build.Go("Confetti", levelUp.transform).AddComponent<ParticleSystem>();
            cPlayerManager player = go.AddComponent<cPlayerManager>();
            player.m_LevelUpEffectsHolder = levelUp.transform;
            // The fire effect is a prefab asset, a root with a "Flames" particle child, rather
            // than an object placed in the scene.
            player.m_OnFireEffectPrefab = Engine.CreateAsset(() =>
            {
                GameObject fire = new GameObject("OnFireEffect");
                Build.Go("Flames", fire.transform).AddComponent<ParticleSystem>();
                return fire;
            });
        }
    }
}
