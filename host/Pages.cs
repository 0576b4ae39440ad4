// The UI page prefabs, registered in Resources under the paths cUIManager's page list names ("UI/Pages/<page>"). Each
// page is a cPage whose first child holds its content, animated by the page controller below. UI points are reference
// pixels from the screen's centre on a 1080 x 1920 screen; the UI camera scales them to the screen's resolution.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRex.UI;
using TMPro;
using B = Host.Build;
using E = cButton.eButton;

namespace Host
{
    /// <summary>
    /// Builds every UI page prefab in code. Order fixes which pages exist and their draw order,
    /// Contents supplies each page's content builder, and Path gives the Resources key. DrawOrder
    /// and Register both walk Order, so the page list handed to cUIManager and the prefabs
    /// registered in Resources always name the same pages under the same paths.
    /// </summary>
    static class Pages
    {
        /// <summary>Draw order: later pages draw on top.</summary>
        static readonly cPage.ePage[] Order =
        {
            cPage.ePage.GAME_EFFECTS_SCREEN,
            cPage.ePage.TITLE_SCREEN,
            cPage.ePage.COIN_SCREEN,
            cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN,
            cPage.ePage.BASEBALL_TUTORIAL_SCREEN,
            cPage.ePage.CONTINUE_SCREEN,
            cPage.ePage.RESULTS_SCREEN,
            cPage.ePage.GOOGLE_SETTINGS,
            cPage.ePage.CREDITS_SCREEN,
            cPage.ePage.FREE_GIFT_SCREEN,
            cPage.ePage.LOCKER_SCREEN,
            cPage.ePage.CHARACTER_SELECT_SCREEN,
            cPage.ePage.COLLECTIONS_SCREEN,
            cPage.ePage.CHARACTER_WON_SCREEN,
            cPage.ePage.TITLE_TUTORIAL_SCREEN,
            cPage.ePage.CHARACTER_SELECT_TUTORIAL_SCREEN,
            cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN,
            cPage.ePage.DISABLE_ADS_SCREEN,
            cPage.ePage.REMOVE_ADS_SCREEN,
            cPage.ePage.REMOVE_ADS_PURCHASE_SCREEN,
            cPage.ePage.RATE_ME_SCREEN,
            cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN,
            cPage.ePage.ELNEREX_MESSAGE_SCREEN,
            cPage.ePage.VIDEO_LOADING_SCREEN,
            cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN,
            cPage.ePage.TRANSITION_SCREEN,
        };

        /// <summary>
        /// The enum's ToString gives the member name, so TITLE_SCREEN becomes
        /// "UI/Pages/TITLE_SCREEN". Renaming an enum member therefore changes its Resources path;
        /// DrawOrder and Register both call this, so the two stay matched.
        /// </summary>
        public static string Path(cPage.ePage page)
        {
            return "UI/Pages/" + page;
        }

        /// <summary>
        /// Builds a fresh list on each call, one entry per Order element and in the same sequence,
        /// so index 0 (GAME_EFFECTS_SCREEN) draws first and TRANSITION_SCREEN draws last, on top of
        /// everything.
        /// </summary>
        public static List<cUIManager.sPageResource> DrawOrder()
        {
            List<cUIManager.sPageResource> list = new List<cUIManager.sPageResource>();
            // Pages left out of Order are absent from the list even if Contents has a builder for
            // them.
            foreach (cPage.ePage page in Order)
            {
                cUIManager.sPageResource r = new cUIManager.sPageResource();
                r.m_Type = page;
                r.m_Path = Path(page);
                list.Add(r);
            }
            return list;
        }

        /// <summary>
        /// Maps each page to the builder that fills its content holder. Pages with only a button or
        /// two use inline lambdas: the primary button at the centre (0, 0) and the secondary one
        /// 300 points below it, at (0, -300). A duplicate key here would make the dictionary
        /// initializer throw when the class is first used.
        /// </summary>
        static readonly Dictionary<cPage.ePage, Action<Transform>> Contents = new Dictionary<cPage.ePage, Action<Transform>>
        {
            { cPage.ePage.GAME_EFFECTS_SCREEN, GameEffects },
            { cPage.ePage.TITLE_SCREEN, Title },
            { cPage.ePage.COIN_SCREEN, Coins },
            { cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN, KeyMeter },
            { cPage.ePage.BASEBALL_TUTORIAL_SCREEN, BattingTutorial },
            { cPage.ePage.CONTINUE_SCREEN, c => { B.Button(E.CONTINUE_WATCH_AD, c, 0, 0); B.Button(E.CONTINUE_LEAVE, c, 0, -300, back: true); } },
            { cPage.ePage.RESULTS_SCREEN, Results },
            { cPage.ePage.GOOGLE_SETTINGS, Settings },
            { cPage.ePage.CREDITS_SCREEN, Credits },
            { cPage.ePage.FREE_GIFT_SCREEN, FreeGift },
            { cPage.ePage.LOCKER_SCREEN, Lockers },
            { cPage.ePage.CHARACTER_SELECT_SCREEN, CharacterSelect },
            { cPage.ePage.COLLECTIONS_SCREEN, Collections },
            { cPage.ePage.CHARACTER_WON_SCREEN, CharacterWon },
            { cPage.ePage.TITLE_TUTORIAL_SCREEN, c => B.Ui("Hand", c, 0, -500) },
            { cPage.ePage.CHARACTER_SELECT_TUTORIAL_SCREEN, c => B.Ui("Hand", c, 0, -200) },
            { cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN, c => B.Button(E.COLLECTIONS_SCREEN_TUTORIAL_CLOSE, c, 0, -700, back: true) },
            { cPage.ePage.DISABLE_ADS_SCREEN, DisableAds },
            { cPage.ePage.REMOVE_ADS_SCREEN, c => B.Button(E.REMOVE_ADS_BACK, c, 0, -300, back: true) },
            { cPage.ePage.REMOVE_ADS_PURCHASE_SCREEN, c => { RemoveAdsPurchase(c); B.Button(E.REMOVE_ADS_NO_THANKS, c, 0, -300, back: true); } },
            { cPage.ePage.RATE_ME_SCREEN, c => { B.Button(E.RATE_ME_SCREEN_OK, c, 0, 0); B.Button(E.RATE_ME_SCREEN_LATER, c, 0, -300, back: true); } },
            { cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN, c => { B.Button(E.ALLOW_NOTIFICATIONS_OK, c, 0, 0); B.Button(E.ALLOW_NOTIFICATIONS_LATER, c, 0, -300, back: true); } },
            { cPage.ePage.ELNEREX_MESSAGE_SCREEN, Message },
            { cPage.ePage.VIDEO_LOADING_SCREEN, c => B.Ui("Spinner", c) },
            { cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN, c => B.Button(E.CANCEL_PURCHASES, c, 0, -300) },
            { cPage.ePage.TRANSITION_SCREEN, c => B.Image("Fade", c, 0, 0, 1080, 1920) },
        };

        /// <summary>Builds every page prefab and registers it in Resources.</summary>
        public static void Register()
        {
            // Register walks Order, not Contents, so an entry in Contents whose page is not in
            // Order is never built.
            foreach (cPage.ePage page in Order)
            {
                // The indexer throws KeyNotFoundException if a page in Order has no entry in
                // Contents, so each new page must be added to both.
                Resources.Register(Path(page), Page(page, Contents[page]));
            }
        }

        /// <summary>
        /// The one page animator shared by every page prefab. PageController creates it on first
        /// use and returns the cached instance after that.
        /// </summary>
        static RuntimeAnimatorController s_PageController;

        /// <summary>
        /// The page animator: hidden, then on TransitionIn a quarter second "In" and the static "On" state
        /// (cPageStaticOn); on TransitionOut a quarter second "Out" and the static "Off" state (cPageStaticOff).
        /// </summary>
        static RuntimeAnimatorController PageController()
        {
            // Only the first call builds the controller; later calls, and every later page, get
            // the same object.
            if (s_PageController == null)
            {
                RuntimeAnimatorController c = new RuntimeAnimatorController();
                c.name = "Page";
                // Zero-length states (Hidden, On, Off) are resting states. In and Out are the
                // quarter-second fades between them.
                c.AddState("Hidden", 0f);
                c.AddState("In", 0.25f);
                c.AddState("On", 0f, ScriptableObject.CreateInstance<cPageStaticOn>());
                c.AddState("Out", 0.25f);
                c.AddState("Off", 0f, ScriptableObject.CreateInstance<cPageStaticOff>());
                // Exit transitions chain each fade into its resting state: In runs for 0.25 s and
                // then On; Out runs for 0.25 s and then Off.
                c.SetExitTransition("In", "On");
                c.SetExitTransition("Out", "Off");
                // TransitionIn is accepted from Hidden, Out and Off, so a page that is fading out
                // can be brought back mid-fade.
                c.AddTransition("Hidden", "TransitionIn", "In");
                c.AddTransition("Out", "TransitionIn", "In");
                c.AddTransition("Off", "TransitionIn", "In");
                // TransitionOut is accepted only from In and On. A page still in Hidden, or
                // already in Off, has no TransitionOut transition and stays where it is.
                c.AddTransition("In", "TransitionOut", "Out");
                c.AddTransition("On", "TransitionOut", "Out");
                s_PageController = c;
            }
            return s_PageController;
        }

        /// <summary>
        /// The builder runs inside Engine.CreateAsset. The root is sized to the full 1080 x 1920
        /// reference screen and put on the UI layer. Its cPage is given its page type and the
        /// shared controller.
        /// </summary>
        static GameObject Page(cPage.ePage type, Action<Transform> content)
        {
            return Engine.CreateAsset(() =>
            {
                GameObject root = new GameObject(type.ToString(), typeof(RectTransform));
                ((RectTransform)root.transform).sizeDelta = new Vector2(1080, 1920);
                root.layer = cGlobalData.Layer_UI;
                cPage page = root.AddComponent<cPage>();
                page.m_Page = type;
                page.m_AnimatorController = PageController();
                // The content holder is the first child created under the root, which makes it the
                // page's first child. It is built before the content builder runs because every
                // builder places its UI under it.
                GameObject holder = B.Ui("Content", root.transform, 0, 0, 1080, 1920);
                // A builder may still add objects beside the holder through its parent, as Coins
                // does.
                content(holder.transform);
                return root;
            });
        }

        /// <summary>
        /// Creates an empty text object with a cTextUpdater of the given type that refreshes on
        /// page transitions. It returns the component so callers can parent other objects to it.
        /// </summary>
        static cTextUpdater TextUpdater(string name, Transform parent, cTextUpdater.eText type, float x, float y)
        {
            cTextUpdater t = B.Text(name, parent, "", x, y).gameObject.AddComponent<cTextUpdater>();
            t.m_TextType = type;
            t.m_bRefreshOnPageTransition = true;
            return t;
        }

        // ------------------------------------------------------------ title, coins, keys, effects

        static void Title(Transform c)
        {
            // The tap-to-play component sits on the content holder itself and is given both the
            // title page and the coin page.
            cTapToPlay tap = c.gameObject.AddComponent<cTapToPlay>();
            tap.m_Pages = new[] { cPage.ePage.TITLE_SCREEN, cPage.ePage.COIN_SCREEN };
            tap.m_fInputDelayTime = 0.5f;

            B.Text("Title", c, "Tap to play", 0, 400);
            TextUpdater("Level", c, cTextUpdater.eText.CURRENT_LEVEL, 0, 250);
            // Three entry buttons share the row y = -600 at x -350, 0 and 350. The remove-ads
            // button and the free-coins holder sit below the left and right buttons at y = -780.
            B.Button(E.TITLE_SCREEN_PLAY, c, 0, -350, global: true);
            B.Button(E.FREE_GIFT_ENTER, c, -350, -600);
            B.Button(E.CHARACTER_SELECT_ENTER, c, 0, -600);
            B.Button(E.COLLECTION_SETS_ENTER, c, 350, -600);
            B.Button(E.TITLE_REMOVE_ADS, c, -350, -780);

            // The free coins video button fades in when a video can be shown.
            GameObject video = B.Ui("FreeCoinsVideo", c, 350, -780, 300, 150);
            // The fade-in and fade-out clips each last 0.3 s.
            B.Animation(video, false, "Coins_Video_Button_Fade_In", 0.3f, "Coins_Video_Button_Fade_Out", 0.3f);
            cButton button = B.Button(E.TITLE_SCREEN_FREE_COINS, video.transform, 0, 0);
            TextUpdater("FreeCoinsReward", button.transform, cTextUpdater.eText.FREE_COINS_VIDEO_AD_REWARD, 0, 0);
            // The button starts inactive. Its object is handed to cCoinsVideoButton on the holder
            // as m_ButtonObject.
            button.gameObject.SetActive(false);
            video.AddComponent<cCoinsVideoButton>().m_ButtonObject = button.gameObject;
        }

        /// <summary>A collectable fly-in: a pool of copies of an inactive example particle flying start to end.</summary>
        static cCollectableUiObjectAnimation Collectable(string name, Transform parent, Transform start, Transform end, cCoinsDisplay coins, cLockerKeyMeter keys)
        {
            // One fly-in serves a single display: Coins passes a null key meter, and KeyMeter
            // passes a null coin display.
            GameObject go = B.Ui(name, parent);
            cCollectableUiObjectAnimation anim = go.AddComponent<cCollectableUiObjectAnimation>();
            anim.m_ParticleHolder = B.Ui("Particles", go.transform).transform;
            anim.m_OriginalStartTransform = start;
            anim.m_OriginalEndTransform = end;
            anim.m_CoinDisplay = coins;
            anim.m_KeyMeter = keys;
            // The example particle is a 60 x 60 image. The timings and curves set on it become the
            // template for its copies.
            GameObject example = B.Ui(name + "Particle", go.transform, 0, 0, 60, 60);
            example.AddComponent<Image>();
            cCollectableUiObjectParticle particle = example.AddComponent<cCollectableUiObjectParticle>();
            particle.m_fExplosionDuration = 0.3f;
            particle.m_fDelayDuration = 0.1f;
            particle.m_fHomingDuration = 0.4f;
            // Each particle's explosion distance lies between 50 and 100 reference points.
            particle.m_fExplosionMinMaxDistance = new Vector2(50, 100);
            particle.m_ExplosionPositionCurve = B.Linear01();
            particle.m_ExplosionScaleCurve = B.Curve(0, 0, 1, 1);
            particle.m_HomingPositionCurve = B.Linear01();
            particle.m_HomingScaleCurve = B.Curve(0, 1, 1, 0.5f);
            particle.m_CoinDisplay = coins;
            particle.m_LockerMeter = keys;
            // The example is set inactive before it is stored, so only its copies are active.
            example.SetActive(false);
            anim.m_ParticleExample = particle;
            return anim;
        }

        static void Coins(Transform c)
        {
            // The counter sits at top left: y = 850 is 110 points below the 960-point top edge of
            // the 1920-tall screen.
            GameObject go = B.Ui("Coins", c, -330, 850, 400, 120);
            cCoinsDisplay coins = go.AddComponent<cCoinsDisplay>();
            coins.m_ValueText = B.Text("CoinsValue", go.transform, "0", 60, 0);
            // The fly-in target and the spinning icon share the position (-120, 0) inside the
            // counter, so collected coins arrive on the icon.
            coins.m_3DTargetObject = B.Ui("CoinTarget", go.transform, -120, 0, 80, 80).transform;
            coins.m_ChangeCurve = B.Linear01();
            cCoinSpin spin = B.Ui("CoinIcon", go.transform, -120, 0, 80, 80).AddComponent<cCoinSpin>();
            spin.m_SpinCurve = B.Linear01();
            spin.m_ScaleCurve = B.Curve(0, 1, 0.5f, 1.25f, 1, 1);
            // The spin component is attached through B.Set by field name, not by direct
            // assignment.
            B.Set(coins, "m_CoinSpin", spin);
            // Fly-ins start at the page centre, (0, 0).
            Transform start = B.Ui("CoinStart", c, 0, 0).transform;
            // The fly-in sits beside the page's content, not in it, so that a reward paid while the page is hidden
            // (a free coins video) still flies to the counter and releases its coins.
            coins.m_CoinCollectAnim = Collectable("CoinCollect", c.parent, start, coins.m_3DTargetObject, coins, null);
        }

        static void KeyMeter(Transform c)
        {
            // The meter sits at top right (300, 850), level with the coin counter at top left.
            GameObject go = B.Ui("KeyMeter", c, 300, 850, 400, 60);
            cLockerKeyMeter meter = go.AddComponent<cLockerKeyMeter>();
            meter.m_MeterImage = B.Image("Fill", go.transform, 0, 0, 400, 60);
            // The box is 400 wide, so x = -200 and x = 200 are its left and right edges. The key
            // target, FillBegin and the marker start at the left edge, and FillEnd sits at the
            // right edge.
            meter.m_3dObjectTarget = B.Ui("KeyTarget", go.transform, -200, 0).transform;
            meter.m_BarFullObject = B.Ui("Full", go.transform);
            // The full-bar object starts hidden.
            meter.m_BarFullObject.SetActive(false);
            meter.m_ChangeCurve = B.Linear01();
            meter.m_FillBegin = B.Ui("FillBegin", go.transform, -200, 0).transform;
            meter.m_FillEnd = B.Ui("FillEnd", go.transform, 200, 0).transform;
            meter.m_FillLerper = B.Ui("FillMarker", go.transform, -200, 0).transform;
            Transform start = B.Ui("KeyStart", c, 0, 0).transform;
            // Unlike the coin fly-in, this one is parented to the content holder.
            meter.m_CollectableAnimation = Collectable("KeyCollect", c, start, meter.m_3dObjectTarget, null, meter);
        }

        static void GameEffects(Transform c)
        {
            cUIGameEffectsScreen effects = c.gameObject.AddComponent<cUIGameEffectsScreen>();
            // Four paint colours to match the four splat images built below.
            effects.m_PaintColours = new[] { new Color(1, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1), new Color(1, 0.9f, 0.1f) };
            effects.m_PaintSplats = new Image[4];
            for (int i = 0; i < 4; ++i)
            {
                // Splat x is -300 + 200 * i, which gives -300, -100, 100 and 300 at y = 200. At
                // 400 wide, neighbouring splats overlap.
                effects.m_PaintSplats[i] = B.Image("PaintSplat" + i, c, -300 + 200 * i, 200, 400, 400);
                effects.m_PaintSplats[i].gameObject.SetActive(false);
            }
            // The crack objects, the full-screen crack and the fire streaks are all created
            // inactive, like the splats.
            effects.m_ScreenCracks = new[] { B.Ui("Crack0", c, -200, 300), B.Ui("Crack1", c, 200, -100) };
            foreach (GameObject crack in effects.m_ScreenCracks)
            {
                crack.SetActive(false);
            }
            effects.m_FullscreenCrack = B.Ui("FullscreenCrack", c, 0, 0, 1080, 1920);
            effects.m_FullscreenCrack.SetActive(false);
            effects.m_FireStreaks = B.Ui("FireStreaks", c, 0, 0, 1080, 1920);
            effects.m_FireStreaks.SetActive(false);
        }

        static void BattingTutorial(Transform c)
        {
            // The five hint holders share the position (0, 300), so their texts overlap wherever
            // more than one is active. None is deactivated here.
            cBattingTutorialScreen t = c.gameObject.AddComponent<cBattingTutorialScreen>();
            t.m_HitBallHolder = B.Ui("HitBall", c, 0, 300);
            B.Text("Text", t.m_HitBallHolder.transform, "Tap when the ball is in the circle");
            t.m_NoInputHolder = B.Ui("NoInput", c, 0, 300);
            B.Text("Text", t.m_NoInputHolder.transform, "Wait for the ball to reach the circle");
            t.m_CoinCollectHolder = B.Ui("CoinCollect", c, 0, 300);
            B.Text("Text", t.m_CoinCollectHolder.transform, "Hit coins to collect them");
            t.m_BombsHolder = B.Ui("Bombs", c, 0, 300);
            B.Text("Text", t.m_BombsHolder.transform, "Don't hit the paint bombs");
            t.m_HomeRunHolder = B.Ui("HomeRun", c, 0, 300);
            B.Text("Text", t.m_HomeRunHolder.transform, "Hit the ball in the centre for a home run");
            // The completion holder is centred on the page. Its text sits 300 above its centre and
            // its two buttons sit 300 and 500 below it.
            t.m_CompleteHolder = B.Ui("Complete", c, 0, 0);
            B.Text("Text", t.m_CompleteHolder.transform, "Tutorial complete", 0, 300);
            B.Button(E.BASEBALL_TUTORIAL_COMPLETE, t.m_CompleteHolder.transform, 0, -300, global: true);
            B.Button(E.BASEBALL_TUTORIAL_REPLAY, t.m_CompleteHolder.transform, 0, -500);
            t.m_Hand = B.Ui("Hand", c, 0, -200);
        }

        // ------------------------------------------------------------ results, settings, credits

        static void Results(Transform c)
        {
            // Three stat rows at y = 600, 500 and 400, with values at x = 200 and "New best!"
            // labels at x = 450.
            cResultsScreen r = c.gameObject.AddComponent<cResultsScreen>();
            r.m_BallsHitValue = B.Text("BallsHit", c, "0", 200, 600);
            r.m_BallsHitNewBest = B.Text("BallsHitNewBest", c, "New best!", 450, 600);
            r.m_HomerunsValue = B.Text("Homeruns", c, "0", 200, 500);
            r.m_HomerunsNewBest = B.Text("HomerunsNewBest", c, "New best!", 450, 500);
            r.m_FirestreaksValue = B.Text("FireStreaks", c, "0", 200, 400);
            r.m_FirestreaksNewBest = B.Text("FireStreaksNewBest", c, "New best!", 450, 400);
            // All three "New best!" labels start hidden.
            r.m_BallsHitNewBest.gameObject.SetActive(false);
            r.m_HomerunsNewBest.gameObject.SetActive(false);
            r.m_FirestreaksNewBest.gameObject.SetActive(false);

            // A 1080 x 200 strip near the top of the page. ScrollRect is added before the scroller
            // so that GetComponent can find it.
            GameObject scroll = B.Ui("LevelScroller", c, 0, 800, 1080, 200);
            scroll.AddComponent<ScrollRect>();
            cLevelNumberScroller scroller = scroll.AddComponent<cLevelNumberScroller>();
            scroller.m_ScrollRect = scroll.GetComponent<ScrollRect>();
            // The content stretches over the scroller's width plus its sizeDelta, so position 0 and 1 centre the first and last number.
            RectTransform levels = (RectTransform)B.Ui("Levels", scroll.transform, 0, 0, 0, 200).transform;
            // The anchors stretch the content horizontally about its vertical centre. With a
            // sizeDelta width of 0, its width equals the strip's width.
            levels.anchorMin = new Vector2(0, 0.5f);
            levels.anchorMax = new Vector2(1, 0.5f);
            scroller.m_ScrollRect.content = levels;
            scroller.m_ContentHolder = levels;
            // The number template is a child of the scroll strip, not of the content, and it is
            // kept inactive.
            scroller.m_TextPrefab = B.Text("LevelNumber", scroll.transform, "0");
            scroller.m_TextPrefab.gameObject.SetActive(false);
            r.m_LevelScroller = scroller;

            // The four offer holders all sit at (0, -100) and overlap. Each buy button is 150
            // below its holder, and the button's "Price" text is what gets stored. The coming-soon
            // holder has no button.
            r.m_OfferNameText = B.Text("OfferName", c, "", 0, 100);
            r.m_CharacterOfferHolder = B.Ui("CharacterOffer", c, 0, -100);
            r.m_OfferCharacterHolder = B.Ui("Character", r.m_CharacterOfferHolder.transform).transform;
            r.m_CharacterButtonText = B.Text("Price", B.Button(E.RESULT_SCREEN_BUY_CHARACTER, r.m_CharacterOfferHolder.transform, 0, -150).transform);
            r.m_RemoveAdsOfferHolder = B.Ui("RemoveAdsOffer", c, 0, -100);
            r.m_AdsButtonText = B.Text("Price", B.Button(E.RESULT_SCREEN_BUY_REMOVE_ADS, r.m_RemoveAdsOfferHolder.transform, 0, -150).transform);
            r.m_SpecialBatOfferHolder = B.Ui("SpecialBatOffer", c, 0, -100);
            r.m_BatHolderTransform = B.Ui("Bat", r.m_SpecialBatOfferHolder.transform).transform;
            r.m_BatButtonText = B.Text("Price", B.Button(E.RESULT_SCREEN_BUY_GOLDEN_BAT, r.m_SpecialBatOfferHolder.transform, 0, -150).transform);
            r.m_ComingSoonOfferHolder = B.Ui("ComingSoonOffer", c, 0, -100);

            // Bottom buttons: play at y = -500, and settings and share side by side at y = -750.
            B.Button(E.RESULTS_SCREEN_PLAY, c, 0, -500);
            B.Button(E.SETTINGS_SCREEN_ENTER, c, -350, -750);
            B.Button(E.GAME_RESULT_SHARE, c, 350, -750);
        }

        /// <summary>An on/off toggle button with its sprites and its On/Off text.</summary>
        static void Toggle(E type, cTextUpdater.eText text, Transform c, float y)
        {
            // The button sits at x = 200 and its label at x = -200 on the same row. The label is
            // named after the text enum member.
            cButton b = B.Button(type, c, 200, y);
            TextUpdater(text.ToString(), c, text, -200, y);
            // The replay-kit entry gets only the button and its label, with no cButtonToggle and
            // no On/Off sprites.
            if (type == E.TOGGLE_REPLAY_KIT)
            {
                return;
            }
            cButtonToggle toggle = b.gameObject.AddComponent<cButtonToggle>();
            toggle.m_ButtonType = type;
            // The On and Off sprites are children of the button.
            toggle.m_ToggleOnSprite = B.Ui("On", b.transform);
            toggle.m_ToggleOffSprite = B.Ui("Off", b.transform);
        }

        static void Settings(Transform c)
        {
            // Toggle rows step down by 150: 600, 450, 300. The quality slider continues the
            // pattern at 150.
            Toggle(E.TOGGLE_MUSIC, cTextUpdater.eText.SETTINGS_MUSIC, c, 600);
            Toggle(E.TOGGLE_SFX, cTextUpdater.eText.SETTINGS_SFX, c, 450);
            Toggle(E.TOGGLE_REPLAY_KIT, cTextUpdater.eText.SETTINGS_REPLAYKIT, c, 300);

            GameObject quality = B.Ui("GraphicsQuality", c, 0, 150, 600, 80);
            Slider slider = quality.AddComponent<Slider>();
            // Set by property name. With the Slider's default minimum of 0, the slider's range is
            // 0 to 2.
            B.Set(slider, "maxValue", 2f);
            cSlider s = quality.AddComponent<cSlider>();
            s.m_Slider = cSlider.eSlider.GRAPHICS_QUALITY;
            s.m_bAccessSliderGlobally = true;

            cButton login = B.Button(E.NATIVE_SERVICE_LOGIN, c, 0, 0);
            // The sign-in label is a child of the login button and carries the component that
            // changes its text.
            B.Text("SignIn", login.transform).gameObject.AddComponent<cNativeServiceSigninButtonTextToggle>();
            B.Button(E.VIEW_ACHIEVEMENTS, c, -250, -200);
            B.Button(E.SHOW_LEADERBOARDS, c, 250, -200);
            B.Button(E.FB_LIKE_BUTTON, c, -250, -400);
            B.Button(E.CREDITS_SCREEN_ENTER, c, 250, -400);
            // A 1080-wide row at y = -560 holding the two language buttons at x = -250 and x =
            // 250.
            Transform languages = B.Ui("Languages", c, 0, -560, 1080, 150).transform;
            Language("English", languages, -250);
            Language("Spanish", languages, 250);
            B.Button(E.SETTINGS_SCREEN_LEAVE, c, 0, -700, back: true);
        }

        /// <summary>A language choice: a plain button whose click the inspector wires to SetLanguage.ApplyLanguage.</summary>
        static void Language(string language, Transform c, float x)
        {
            // The same string names the button object and sets _Language, so the object name and
            // the language it applies always match.
            UnityEngine.UI.Button b = B.PlainButton(language, c, x, 0, 300, 100);
            I2.Loc.SetLanguage set = b.gameObject.AddComponent<I2.Loc.SetLanguage>();
            set._Language = language;
            // The listener is added in code here, so the click reaches ApplyLanguage without any
            // inspector setup.
            b.onClick.AddListener(set.ApplyLanguage);
        }

        static void Credits(Transform c)
        {
            // The version text starts empty and carries cGetVersionForCredits.
            B.Text("Version", c, "", 0, 600).gameObject.AddComponent<cGetVersionForCredits>();
            B.Button(E.CREDITS_SCREEN_LEAVE, c, 0, -700, back: true);
        }

        // ------------------------------------------------------------ ads, message

        static void DisableAds(Transform c)
        {
            // A column stepping down by 200 from the time text at 300: buttons at 0, -200 and
            // -400, then the purchase button at -600.
            TextUpdater("DisableAdsTime", c, cTextUpdater.eText.DISABLE_ADS_TIME, 0, 300);
            B.Button(E.WATCH_ADS_WATCH_AD, c, 0, 0);
            B.Button(E.WATCH_ADS_REMOVE, c, 0, -200);
            B.Button(E.WATCH_ADS_NO_THANKS, c, 0, -400, back: true);
            // The popup's own purchase: cRemoveAdsPurchase locks this page's buttons and, once paid, carries on from it.
            RemoveAdsPurchase(c, -600);
        }

        /// <summary>The remove-ads purchase button: its click starts the store purchase of "remove_adverts_01".</summary>
        static void RemoveAdsPurchase(Transform c, float y = 0)
        {
            // Called with no y, the button sits at the centre (0, 0). On
            // REMOVE_ADS_PURCHASE_SCREEN that puts it 300 above the no-thanks button.
            UnityEngine.UI.Button button = B.PlainButton("RemoveAdsPurchase", c, 0, y);
            cRemoveAdsPurchase purchase = button.gameObject.AddComponent<cRemoveAdsPurchase>();
            purchase.m_SoomlaID = "remove_adverts_01";
            // The click calls PurchaseItem on the component, with the product ID stored in
            // m_SoomlaID.
            button.onClick.AddListener(purchase.PurchaseItem);
        }

        static void Message(Transform c)
        {
            // Title and body start empty, at y = 500 and y = 200.
            cFFMessageScreen m = c.gameObject.AddComponent<cFFMessageScreen>();
            m.m_Title = B.Text("MessageTitle", c, "", 0, 500);
            m.m_Body = B.Text("MessageBody", c, "", 0, 200);
            // Both layouts contain an FF_MESSAGE_CLOSE button: the one-button layout centres it,
            // and the two-button layout puts OK on the left and close on the right.
            m.m_OneButtonLayout = B.Ui("OneButton", c);
            B.Button(E.FF_MESSAGE_CLOSE, m.m_OneButtonLayout.transform, 0, -300, back: true);
            m.m_TwoButtonLayout = B.Ui("TwoButtons", c);
            B.Button(E.FF_MESSAGE_OK, m.m_TwoButtonLayout.transform, -250, -300);
            B.Button(E.FF_MESSAGE_CLOSE, m.m_TwoButtonLayout.transform, 250, -300, back: true);
        }

        // ------------------------------------------------------------ free gift

        static void FreeGift(Transform c)
        {
            // The gift screen's fields are filled below. The box animator is built fresh for each
            // call and is not cached like the page controller.
            cFreeGiftScreen gift = c.gameObject.AddComponent<cFreeGiftScreen>();

            // The box: Reset closes it, Open plays the opening, whose end (cFreeGiftAnimationListener) gives the prize.
            RuntimeAnimatorController box = new RuntimeAnimatorController();
            box.name = "FreeGift";
            // Closed is zero-length. Opening lasts 1 s and then exits into Opened, which carries
            // the listener.
            box.AddState("Closed", 0f);
            box.AddState("Opening", 1f);
            box.AddState("Opened", 0f, ScriptableObject.CreateInstance<cFreeGiftAnimationListener>());
            box.SetExitTransition("Opening", "Opened");
            // Reset and Open are added with null as the source instead of a state name.
            box.AddTransition(null, "Reset", "Closed");
            box.AddTransition(null, "Open", "Opening");
            // The 400 x 400 box is centred at (0, 200). The open-effect particle system is a child
            // of the box.
            GameObject boxObject = B.Ui("Gift", c, 0, 200, 400, 400);
            gift.m_Animation = B.Animator(boxObject, box);
            gift.m_GiftOpenEffect = B.Ui("OpenEffect", boxObject.transform).AddComponent<ParticleSystem>();

            // Bottom row at y = -600: a leave button at x = -250, another leave button at the
            // centre, and the double-reward button at x = 250. All three holders start inactive.
            gift.m_ContinueButtonLeft = B.Ui("ContinueLeft", c, -250, -600);
            B.Button(E.FREE_GIFT_LEAVE, gift.m_ContinueButtonLeft.transform, 0, 0, back: true);
            gift.m_ContinueButtonCentre = B.Ui("ContinueCentre", c, 0, -600);
            B.Button(E.FREE_GIFT_LEAVE, gift.m_ContinueButtonCentre.transform, 0, 0, back: true);
            gift.m_DoubleRewardButtons = B.Ui("DoubleReward", c, 250, -600);
            B.Button(E.FREE_GIFT_DOUBLE_REWARD, gift.m_DoubleRewardButtons.transform, 0, 0);
            gift.m_ContinueButtonLeft.SetActive(false);
            gift.m_ContinueButtonCentre.SetActive(false);
            gift.m_DoubleRewardButtons.SetActive(false);
            // The reward text starts empty, 200 below the page centre.
            gift.m_RewardText = B.Text("Reward", c, "", 0, -200);

            // The coin and key reward animations are attached through B.Set by field name. The key
            // reward uses eType.STAR.
            B.Set(gift, "m_CoinAnimationScr", Reward("CoinReward", c, cFreeGiftRewardAnimation.eType.COIN));
            B.Set(gift, "m_KeyAnimationScr", Reward("KeyReward", c, cFreeGiftRewardAnimation.eType.STAR));
        }

        /// <summary>
        /// The shared 60 x 60 icon template for both reward animations. It is built once and reused
        /// by later calls, including any later Register.
        /// </summary>
        static GameObject s_RewardPrefab;

        static cFreeGiftRewardAnimation Reward(string name, Transform c, cFreeGiftRewardAnimation.eType type)
        {
            if (s_RewardPrefab == null)
            {
                // Created with a null parent, so the template is not part of any page's hierarchy.
                s_RewardPrefab = B.Ui("RewardIcon", null, 0, 0, 60, 60);
                s_RewardPrefab.AddComponent<Image>();
            }
            // The reward's start point sits at (0, 200), on the gift box. Its wait point is 150
            // below that.
            cFreeGiftRewardAnimation r = B.Ui(name, c, 0, 200).AddComponent<cFreeGiftRewardAnimation>();
            r.m_Type = type;
            r.m_RewardPrefab = s_RewardPrefab;
            r.m_StartTransform = B.Ui("Start", r.transform).transform;
            r.m_WaitTransform = B.Ui("Wait", r.transform, 0, -150).transform;
            r.m_UnpackPositionCurve = B.Linear01();
            r.m_UnpackScaleCurve = B.Linear01();
            r.m_HomingPositionCurve = B.Linear01();
            r.m_HomingScaleCurve = B.Curve(0, 1, 1, 0.5f);
            r.m_WaitHeightOffsetCurve = B.Curve(0, 0, 1, 0);
            return r;
        }

        // ------------------------------------------------------------ lockers

        /// <summary>
        /// Six cards (a 3D box collider on each card's root, which the UI camera's ray hits) dealt from the dealer,
        /// shown, turned and shuffled through the centre. Card i rests at column i % 3, row i / 3.
        /// </summary>
        static void Lockers(Transform c)
        {
            // Header at y = 750 and duplicate text at y = -450. The three result holders share y =
            // -600, and only the first-time-fail holder has a button.
            cLockerManager lockers = c.gameObject.AddComponent<cLockerManager>();
            lockers.m_HeaderText = B.Text("Header", c, "", 0, 750);
            lockers.m_DuplicateText = B.Text("Duplicate", c, "", 0, -450);
            lockers.m_ResultSuccessDuplicate = B.Ui("ResultDuplicate", c, 0, -600);
            lockers.m_ResultFailFirstTime = B.Ui("ResultFail", c, 0, -600);
            B.Button(E.LOCKERS_WATCH_AD, lockers.m_ResultFailFirstTime.transform, 0, 0);
            lockers.m_ResultFailSecondTime = B.Ui("ResultFailAfterVideo", c, 0, -600);
            B.Button(E.LOCKERS_CONTINUE, c, 0, -800, back: true);

            Transform holder = B.Ui("Lockers", c).transform;
            lockers.m_LockerHolder = holder;
            // The array is sized by LOCKERS_COUNT. Card i takes its grid slot from its index.
            lockers.m_Lockers = new cLocker[cLockerManager.LOCKERS_COUNT];
            for (int i = 0; i < lockers.m_Lockers.Length; ++i)
            {
                lockers.m_Lockers[i] = Card(i, holder, lockers);
            }

            cLockerDealingAnimation deal = B.Ui("Dealing", c).AddComponent<cLockerDealingAnimation>();
            deal.m_LockerManager = lockers;
            // The dealer point is near the bottom edge at (0, -900).
            deal.m_DealerTransfrom = B.Ui("Dealer", c, 0, -900).transform;
            deal.m_PositionCurve = B.Linear01();
            deal.m_RotationCurve = B.Linear01();
            deal.m_ScaleCurve = B.Curve(0, 0.2f, 1, 1);
            lockers.m_DealingAnimation = deal;

            cLockerShuffleAnimation shuffle = B.Ui("Shuffle", c).AddComponent<cLockerShuffleAnimation>();
            // The locker manager is attached through B.Set by field name. Cards gather at (0, 100)
            // during the shuffle.
            B.Set(shuffle, "m_LockerManager", lockers);
            shuffle.m_CentrePosition = B.Ui("Centre", c, 0, 100).transform;
            shuffle.m_ImplosionPositionCurve = B.Linear01();
            shuffle.m_ExplosionPositionCurve = B.Linear01();
            lockers.m_ShuffleAnimation = shuffle;
        }

        static cLocker Card(int i, Transform holder, cLockerManager lockers)
        {
            // x = -300 + 300 * (i % 3) and y = 350 - 450 * (i / 3) with integer division. For
            // example, card 4 gets column 1 (x = 0) and row 1 (y = -100).
            GameObject card = B.Ui("Locker" + i, holder, -300 + 300 * (i % 3), 350 - 450 * (i / 3), 250, 350);
            // The collider matches the card's 250 x 350 rect and is 10 deep.
            card.AddComponent<BoxCollider>().size = new Vector3(250, 350, 10);
            cLocker locker = card.AddComponent<cLocker>();
            B.Set(locker, "m_LockerManager", lockers);
            // The open and close trigger clips last 0.5 s each. The door covers the whole card.
            locker.m_LockerAnimator = B.Animation(card, false, cLocker.m_OpenTrigger, 0.5f, cLocker.m_CloseTrigger, 0.5f);
            locker.m_Door = (RectTransform)B.Ui("Door", card.transform, 0, 0, 250, 350).transform;
            locker.m_CharacterHolder = B.Ui("Character", card.transform, 0, -50).transform;
            locker.m_CharacterName = B.Text3D("Name", card.transform);
            // The open effect holds a one-second burst animation and a particle system. It starts
            // inactive.
            GameObject effect = B.Ui("OpenEffect", card.transform);
            B.Animation(B.Ui("Burst", effect.transform), true, "Locker_Open_Effect", 1f);
            B.Ui("Sparkles", effect.transform).AddComponent<ParticleSystem>();
            effect.SetActive(false);
            locker.m_OpenEffect = effect;
            locker.m_CardFrontMeshRenderer = B.Ui("CardFront", card.transform).AddComponent<MeshRenderer>();
            locker.m_CardBackgroundMeshRenderer = B.Ui("CardBackground", card.transform).AddComponent<MeshRenderer>();
            // The key target sits 100 above the card's centre.
            locker.m_StarTarget = B.Ui("KeyTarget", card.transform, 0, 100).transform;
            return locker;
        }

        // ------------------------------------------------------------ characters

        static void CharacterSelect(Transform c)
        {
            cCharacterSelectScreen screen = c.gameObject.AddComponent<cCharacterSelectScreen>();
            // Each background sits at its carousel's y (450, -50 and -450) and is full screen
            // width.
            screen.m_CharacterBackground = B.Image("CharacterBackground", c, 0, 450, 1080, 500);
            screen.m_BatBackground = B.Image("BatBackground", c, 0, -50, 1080, 350);
            screen.m_BallBackground = B.Image("BallBackground", c, 0, -450, 1080, 350);
            // One locked material is shared by all three carousels.
            Material locked = B.Material("ItemLocked");
            // Buy buttons per carousel: characters have only a store button, bats have both a coin
            // and a store button, and balls have only a coin button.
            screen.m_CharacterSelection = Carousel("Characters", c, 450, cCharacterSelection.eSelectionType.CHARACTER, screen, locked,
                null, E.CHARACTER_SELECT_PURCHASE_CHARACTER);
            screen.m_BatSelection = Carousel("Bats", c, -50, cCharacterSelection.eSelectionType.BAT, screen, locked,
                E.CHARACTER_SELECT_PURCHASE_BAT, E.CHARACTER_SELECT_PURCHASE_SPECIAL_BAT);
            screen.m_BallSelection = Carousel("Balls", c, -450, cCharacterSelection.eSelectionType.BALL, screen, locked,
                E.CHARACTER_SELECT_PURCHASE_BALL, null);

            // Accept at x = 250 and decline at x = -250 on y = -800. Only the UI Button component
            // is kept from each.
            screen.m_AcceptButton = B.Button(E.CHARACTER_SELECT_LEAVE_ACCEPT, c, 250, -800).GetComponent<UnityEngine.UI.Button>();
            screen.m_DeclineButton = B.Button(E.CHARACTER_SELECT_LEAVE_CANCEL, c, -250, -800, back: true).GetComponent<UnityEngine.UI.Button>();

            // During the equipment tutorial the bat carousel's buttons give way to the tutorial's.
            Transform bats = screen.m_BatSelection.transform;
            // Relies on Carousel naming its button row "Buttons". If that name changes, Find
            // returns null and .gameObject throws.
            screen.m_StandardBatButtons = new[] { bats.Find("Buttons").gameObject };
            // The tutorial row sits at the same spot as the standard "Buttons" row, (0, -120), and
            // starts inactive.
            GameObject tutorial = B.Ui("TutorialButtons", bats, 0, -120);
            screen.m_TutorialBatButtons = new[] { tutorial };
            // The tutorial row holds its own coin-purchase bat button and a money holder
            // containing a special-bat button.
            screen.m_FTUECoinButton = B.Button(E.CHARACTER_SELECT_PURCHASE_BAT, tutorial.transform, 0, 0).gameObject;
            screen.m_StandardMoneyButtons = B.Ui("MoneyButtons", tutorial.transform);
            B.Button(E.CHARACTER_SELECT_PURCHASE_SPECIAL_BAT, screen.m_StandardMoneyButtons.transform, 0, 0);
            tutorial.SetActive(false);
        }

        /// <summary>One carousel: its scroll rect and content, arrows, buy buttons (by coins, by store), and texts.</summary>
        static cCharacterSelection Carousel(string name, Transform c, float y, cCharacterSelection.eSelectionType type, cCharacterSelectScreen screen,
            Material locked, E? coinButton, E? moneyButton)
        {
            // A 1080 x 350 strip centred at the given y, with a 1080 x 300 scroll area inside it.
            GameObject go = B.Ui(name, c, 0, y, 1080, 350);
            cCharacterSelection s = go.AddComponent<cCharacterSelection>();
            s.m_SelectionType = type;
            s.m_CharacterSelectionScreen = screen;
            s.m_LockedMaterial = locked;
            GameObject scroll = B.Ui("Scroll", go.transform, 0, 0, 1080, 300);
            s.m_ScrollRect = scroll.AddComponent<ScrollRect>();
            s.m_ContentHolder = B.Ui("Content", scroll.transform, 0, 0, 1080, 300).transform;
            s.m_ScreenHolder = (RectTransform)go.transform;

            // Arrows at x = -450 and x = 450. Their clicks move the selection back or forward.
            s.m_LeftButton = B.PlainButton("Left", go.transform, -450, 0, 100, 100);
            s.m_LeftButton.onClick.AddListener(s.MoveToPreviousCharacter);
            s.m_RightButton = B.PlainButton("Right", go.transform, 450, 0, 100, 100);
            s.m_RightButton.onClick.AddListener(s.MoveToNextCharacter);

            // The buy buttons sit at x = -150 (coins) and x = 150 (store) in a row 120 below the
            // carousel's centre.
            GameObject buttons = B.Ui("Buttons", go.transform, 0, -120);
            List<TextMeshProUGUI> prices = new List<TextMeshProUGUI>();
            if (coinButton.HasValue)
            {
                cButton b = B.Button(coinButton.Value, buttons.transform, -150, 0);
                s.m_PurchaseWithCoinsButton = b.GetComponent<UnityEngine.UI.Button>();
                prices.Add(B.Text("Price", b.transform));
            }
            if (moneyButton.HasValue)
            {
                cButton b = B.Button(moneyButton.Value, buttons.transform, 150, 0);
                s.m_PurchaseWithRealMoneyButton = b.GetComponent<UnityEngine.UI.Button>();
                prices.Add(B.Text("Price", b.transform));
            }
            // Prices are added coin first, then store. For bats, m_PriceText[0] is the coin price
            // and [1] the store price. For characters, [0] is the store price; for balls, [0] is
            // the coin price.
            s.m_PriceText = prices.ToArray();

            // Name text at (0, 150) and owned-count text at (400, 150).
            s.m_ItemNameText = B.Text("Name", go.transform, "", 0, 150);
            s.m_ItemCountText = B.Text("Owned", go.transform, "", 400, 150);
            // Bats and balls get a need-more-coins text that starts hidden. Characters get none.
            if (type != cCharacterSelection.eSelectionType.CHARACTER)
            {
                s.m_NeedMoreCoinsText = B.Text("NeedMoreCoins", go.transform, "", 0, -170);
                s.m_NeedMoreCoinsText.gameObject.SetActive(false);
            }
            if (type == cCharacterSelection.eSelectionType.BAT)
            {
                // Only bats get the info line.
                s.m_BatInfoText = B.Text("BatInfo", go.transform, "", 0, 100);
            }
            GameObject coinTarget = B.Ui("CoinTarget", go.transform, 0, 0);
            // Set by field name to a one-element array holding a particle system at the carousel's
            // centre.
            B.Set(s, "m_UnlockEffects", new[] { B.Ui("UnlockEffect", coinTarget.transform).AddComponent<ParticleSystem>() });
            return s;
        }

        static void CharacterWon(Transform c)
        {
            cCharacterWonScreen won = c.gameObject.AddComponent<cCharacterWonScreen>();
            // Character holder at (0, 200) and its name above at y = 600. Share and leave buttons
            // sit at x = 250 and x = -250 on y = -600.
            won.m_CharacterHolder = B.Ui("Character", c, 0, 200).transform;
            won.m_CharacterNameText = B.Text("CharacterName", c, "", 0, 600);
            B.Button(E.SHARE_CHARACTER_SHARE, c, 250, -600);
            B.Button(E.SHARE_CHARACTER_LEAVE, c, -250, -600, back: true);
        }

        // ------------------------------------------------------------ collections

        /// <summary>The scrolling list of the seven sets, one container each, with the leave button.</summary>
        static void Collections(Transform c)
        {
            // The scroll area is 1080 x 1500. Its auto-scroll uses a linear curve and a
            // half-second intro animation.
            GameObject scroll = B.Ui("Sets", c, 0, 0, 1080, 1500);
            ScrollRect rect = scroll.AddComponent<ScrollRect>();
            cCollectionsAutoScroll auto = scroll.AddComponent<cCollectionsAutoScroll>();
            auto.m_ScrollRect = rect;
            auto.m_Scrolling = B.Linear01();
            auto.m_IntroAnimation = B.Animation(B.Ui("Intro", c), false, "Collections_Intro", 0.5f);
            // Covers every enum value from DEFAULT up to but excluding NOT_SET, so this depends on
            // DEFAULT being first and NOT_SET coming after the last set.
            for (cCollectionSetManager.eCollectionSet set = cCollectionSetManager.eCollectionSet.DEFAULT; set < cCollectionSetManager.eCollectionSet.NOT_SET; ++set)
            {
                // y = 600 - 500 * (int)set. A set whose value is 2 lands at 600 - 1000 = -400.
                // With 450-tall containers, the 500 step leaves a 50-point gap.
                Container(set, scroll.transform, 600 - 500 * (int)set);
            }
            B.Button(E.COLLECTION_SETS_LEAVE, c, 0, -850, back: true);
        }

        static void Container(cCollectionSetManager.eCollectionSet set, Transform parent, float y)
        {
            // The object and its name text use the enum member's name.
            GameObject go = B.Ui(set + "Set", parent, 0, y, 1000, 450);
            cCollectionSetContainer box = go.AddComponent<cCollectionSetContainer>();
            box.m_Set = set;
            box.m_TextName = B.Text("SetName", go.transform, set.ToString(), 0, 180);

            // The equip and equipped objects share the spot (300, -180). Only the UI Button
            // component of the equip button is stored separately.
            box.m_EquipButton = B.PlainButton("Equip", go.transform, 300, -180, 250, 100).gameObject;
            box.m_EquipButtonComponent = box.m_EquipButton.GetComponent<UnityEngine.UI.Button>();
            box.m_EquippedButton = B.Ui("Equipped", go.transform, 300, -180, 250, 100);
            // DEFAULT gets no buy button, so its m_BuyButton and m_BuyButtonComponent are left
            // unset.
            if (set != cCollectionSetManager.eCollectionSet.DEFAULT)
            {
                UnityEngine.UI.Button buy = B.PlainButton("Buy", go.transform, -300, -180, 250, 100);
                cCollectionSetPurchase purchase = buy.gameObject.AddComponent<cCollectionSetPurchase>();
                // The ID is the lower-cased member name after a prefix, so a member named X gives
                // "collection_set_x".
                purchase.m_SoomlaID = "collection_set_" + set.ToString().ToLowerInvariant();
                buy.onClick.AddListener(purchase.PurchaseItem);
                box.m_BuyButton = buy.gameObject;
                box.m_BuyButtonComponent = buy;
            }
            // The stadium unlock animation lasts 1 s.
            box.m_StadiumUnlockAnimation = B.Animation(B.Ui("Stadium", go.transform), false, "Stadium_Unlock", 1f);

            box.m_CharacterAnimators = new Animator[3];
            box.m_CharacterRenderer = new SkinnedMeshRenderer[3];
            for (int i = 0; i < 3; ++i)
            {
                // Three characters at x = -300, 0 and 300 share Prefabs.CharacterController. Each
                // also gets a SkinnedMeshRenderer.
                GameObject character = B.Ui("Character" + i, go.transform, -300 + 300 * i, 0);
                box.m_CharacterAnimators[i] = B.Animator(character, Prefabs.CharacterController);
                box.m_CharacterRenderer[i] = character.AddComponent<SkinnedMeshRenderer>();
            }
            GameObject bat = B.Ui("Bat", go.transform, 0, 120);
            box.m_BatRenderer = bat.AddComponent<MeshRenderer>();
            // The material name is the set name plus "Bat", for example "DEFAULTBat".
            box.m_BatRenderer.sharedMaterial = B.Material(set + "Bat");
            // The bat sits at (0, 120), between the two balls at x = -150 and x = 150.
            bat.AddComponent<cRotateLocally>().m_EulerAnglePerSecond = new Vector3(0, 90, 0);
            box.m_BallRenderer_Left = Ball("BallLeft", go.transform, -150, set);
            box.m_BallRenderer_Right = Ball("BallRight", go.transform, 150, set);
        }

        static MeshRenderer Ball(string name, Transform parent, float x, cCollectionSetManager.eCollectionSet set)
        {
            // The spinner parent carries the rotation. The ball renderer is a child of it.
            GameObject spinner = B.Ui(name, parent, x, 120);
            spinner.AddComponent<cRotateLocally>().m_EulerAnglePerSecond = new Vector3(0, 90, 0);
            MeshRenderer ball = B.Ui("Ball", spinner.transform).AddComponent<MeshRenderer>();
            // The material name joins the set and the object name, so DEFAULT's left ball uses
            // "DEFAULTBallLeft".
            ball.sharedMaterial = B.Material(set + name);
            return ball;
        }
    }
}
