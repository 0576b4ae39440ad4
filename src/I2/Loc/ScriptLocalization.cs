/*
 * Gives code typed, named access to translated text: each nested static class groups the terms
 * under one key prefix, and each of its properties passes a fixed term key to Get(string) on every
 * read. Get(string) hands that key to LocalizationManager.GetTermTranslation with the
 * right-to-left fix set by LocalizationManager.IsRight2Left, a max line length of 0 and
 * ignoreNumbers false. The longer Get overloads let a caller set those three values directly.
 * Nothing is cached here, so reading the same property twice performs two lookups. Class and
 * property names come from the key strings, with slashes and characters a C# identifier cannot
 * hold replaced by underscores.
 */
namespace I2.Loc
{
    /// <summary>
    /// Static and stateless: callers need no instance and no setup call here, and any state the
    /// results depend on lives outside this class.
    /// </summary>
    public static class ScriptLocalization
    {
		/// <summary>
		/// Default overload used by every property below. The fix flag is whatever IsRight2Left
		/// reports at call time, so the same term can come back fixed or unfixed as that value
		/// changes; line length is 0 and ignoreNumbers false.
		/// </summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTermTranslation(Term, LocalizationManager.IsRight2Left, 0, false);
		}

		/// <summary>
		/// Same as Get(string), but the caller decides the fix. For example, Get(term, false) skips
		/// it even while IsRight2Left is true; line length stays 0 and ignoreNumbers false.
		/// </summary>
		public static string Get(string Term, bool FixForRTL)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, 0, false);
		}

		/// <summary>
		/// Adds maxLineLengthForRTL and passes it straight through; the two shorter overloads pass
		/// 0 in its place.
		/// </summary>
		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, false);
		}

		/// <summary>
		/// Full form: all four values reach GetTermTranslation unchanged, and the three shorter
		/// overloads are fixed-argument shortcuts onto this same call.
		/// </summary>
		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers);
		}

		/// <summary>
		/// The class name ends in an underscore because the key prefix is "Achievement " with a
		/// trailing space, and that space becomes '_' in the identifier. The key string keeps the
		/// space, so the lookup uses "Achievement /Achievement1".
		/// </summary>
		public static class Achievement_
		{
			public static string Achievement1 {		get {	return Get("Achievement /Achievement1");	} }
		}

		/// <summary>
		/// Members are listed in ordinal key order, which is why Daily10 sits between Daily1 and
		/// Daily2. Order has no effect on lookup, since each property carries its own full key.
		/// </summary>
		public static class Notification
		{
			public static string Daily1 {		get {	return Get("Notification/Daily1");	} }
			public static string Daily10 {		get {	return Get("Notification/Daily10");	} }
			public static string Daily2 {		get {	return Get("Notification/Daily2");	} }
			public static string Daily3 {		get {	return Get("Notification/Daily3");	} }
			public static string Daily4 {		get {	return Get("Notification/Daily4");	} }
			public static string Daily5 {		get {	return Get("Notification/Daily5");	} }
			public static string Daily6 {		get {	return Get("Notification/Daily6");	} }
			public static string Daily7 {		get {	return Get("Notification/Daily7");	} }
			public static string Daily8 {		get {	return Get("Notification/Daily8");	} }
			public static string Daily9 {		get {	return Get("Notification/Daily9");	} }
			public static string Deal_1_hour {		get {	return Get("Notification/Deal_1_hour");	} }
			public static string Deal_12_hours {		get {	return Get("Notification/Deal_12_hours");	} }
			/// <summary>
			/// Property names copy the key text exactly, so Deal_1_hour and Deal_12_hours pair with
			/// titles spelled Deal_12_hours_title and Deals_1_hour_title. A caller must use each
			/// spelling as it stands.
			/// </summary>
			public static string Deal_12_hours_title {		get {	return Get("Notification/Deal_12_hours_title");	} }
			public static string Deals_1_hour_title {		get {	return Get("Notification/Deals_1_hour_title");	} }
			public static string FreeGift {		get {	return Get("Notification/FreeGift");	} }
			public static string Gift1 {		get {	return Get("Notification/Gift1");	} }
			public static string Gift2 {		get {	return Get("Notification/Gift2");	} }
			public static string Gift3 {		get {	return Get("Notification/Gift3");	} }
			public static string Gift4 {		get {	return Get("Notification/Gift4");	} }
			public static string Gift5 {		get {	return Get("Notification/Gift5");	} }
			public static string Gift6 {		get {	return Get("Notification/Gift6");	} }
			public static string Gift7 {		get {	return Get("Notification/Gift7");	} }
		}

		/// <summary>
		/// Each read returns text for whatever state GetTermTranslation sees at that moment. A
		/// caller that stores the returned string keeps that one translation, and a later language
		/// change does not update it.
		/// </summary>
		public static class Sharing
		{
			public static string ShareCharacter {		get {	return Get("Sharing/ShareCharacter");	} }
			public static string ShareScore {		get {	return Get("Sharing/ShareScore");	} }
		}

		/// <summary>
		/// Fourteen terms under the "Spotlight" prefix. Keyword10 and Keyword11 come before
		/// Keyword2 because of the same ordinal ordering as in Notification.
		/// </summary>
		public static class Spotlight
		{
			public static string AlternateName1 {		get {	return Get("Spotlight/AlternateName1");	} }
			public static string AlternateName2 {		get {	return Get("Spotlight/AlternateName2");	} }
			public static string Description {		get {	return Get("Spotlight/Description");	} }
			public static string Keyword1 {		get {	return Get("Spotlight/Keyword1");	} }
			public static string Keyword10 {		get {	return Get("Spotlight/Keyword10");	} }
			public static string Keyword11 {		get {	return Get("Spotlight/Keyword11");	} }
			public static string Keyword2 {		get {	return Get("Spotlight/Keyword2");	} }
			public static string Keyword3 {		get {	return Get("Spotlight/Keyword3");	} }
			public static string Keyword4 {		get {	return Get("Spotlight/Keyword4");	} }
			public static string Keyword5 {		get {	return Get("Spotlight/Keyword5");	} }
			public static string Keyword6 {		get {	return Get("Spotlight/Keyword6");	} }
			public static string Keyword7 {		get {	return Get("Spotlight/Keyword7");	} }
			public static string Keyword8 {		get {	return Get("Spotlight/Keyword8");	} }
			public static string Keyword9 {		get {	return Get("Spotlight/Keyword9");	} }
		}

		/// <summary>
		/// Inside ScriptLocalization the simple name System refers to this nested class, so code
		/// added to ScriptLocalization that needs the System namespace must write global::System.
		/// </summary>
		public static class System
		{
			/// <summary>
			/// These keys are already valid C# identifiers, so each property name equals the part
			/// of its key after "System/".
			/// </summary>
			public static string GP_GAMEHELPER_FAIL_01 {		get {	return Get("System/GP_GAMEHELPER_FAIL_01");	} }
			public static string GP_GAMEHELPER_ISSUE_01 {		get {	return Get("System/GP_GAMEHELPER_ISSUE_01");	} }
			public static string GP_GAMEHELPER_LICENSE_ERROR_01 {		get {	return Get("System/GP_GAMEHELPER_LICENSE_ERROR_01");	} }
			public static string GP_GAMEHELPER_MISCONFIGURED_01 {		get {	return Get("System/GP_GAMEHELPER_MISCONFIGURED_01");	} }
			public static string GP_GAMEHELPER_UNKNOWN_ERROR_01 {		get {	return Get("System/GP_GAMEHELPER_UNKNOWN_ERROR_01");	} }
			public static string SYS_CANCEL_01 {		get {	return Get("System/SYS_CANCEL_01");	} }
			public static string SYS_ERR_01 {		get {	return Get("System/SYS_ERR_01");	} }
			public static string SYS_FB_UPDATE_BODY_01 {		get {	return Get("System/SYS_FB_UPDATE_BODY_01");	} }
			public static string SYS_FB_UPDATE_BUTTON_01 {		get {	return Get("System/SYS_FB_UPDATE_BUTTON_01");	} }
			public static string SYS_FB_UPDATE_BUTTON_02 {		get {	return Get("System/SYS_FB_UPDATE_BUTTON_02");	} }
			public static string SYS_FB_UPDATE_HEADING_01 {		get {	return Get("System/SYS_FB_UPDATE_HEADING_01");	} }
			public static string SYS_NEW_VERSION_01 {		get {	return Get("System/SYS_NEW_VERSION_01");	} }
			public static string SYS_NEW_VERSION_02 {		get {	return Get("System/SYS_NEW_VERSION_02");	} }
			public static string SYS_NEW_VERSION_03 {		get {	return Get("System/SYS_NEW_VERSION_03");	} }
			public static string SYS_NOTIF_01 {		get {	return Get("System/SYS_NOTIF_01");	} }
			public static string SYS_NOTIF_02 {		get {	return Get("System/SYS_NOTIF_02");	} }
			/// <summary>
			/// SYS_NOTIF_02_GP is a term separate from SYS_NOTIF_02. Nothing here picks between
			/// them, so the caller reads whichever one it needs.
			/// </summary>
			public static string SYS_NOTIF_02_GP {		get {	return Get("System/SYS_NOTIF_02_GP");	} }
			public static string SYS_NOTNOW_01 {		get {	return Get("System/SYS_NOTNOW_01");	} }
			public static string SYS_OK_01 {		get {	return Get("System/SYS_OK_01");	} }
			public static string SYS_PUR_ERR_01 {		get {	return Get("System/SYS_PUR_ERR_01");	} }
			public static string SYS_PUR_ERR_02 {		get {	return Get("System/SYS_PUR_ERR_02");	} }
			public static string SYS_PUR_ERR_03 {		get {	return Get("System/SYS_PUR_ERR_03");	} }
			public static string SYS_RK_BUT_01 {		get {	return Get("System/SYS_RK_BUT_01");	} }
			public static string SYS_RK_BUT_02 {		get {	return Get("System/SYS_RK_BUT_02");	} }
			public static string SYS_RK_ERR_01 {		get {	return Get("System/SYS_RK_ERR_01");	} }
			public static string SYS_RK_ERR_02 {		get {	return Get("System/SYS_RK_ERR_02");	} }
			public static string SYS_SAVE_01 {		get {	return Get("System/SYS_SAVE_01");	} }
			public static string SYS_SETTINGS_01 {		get {	return Get("System/SYS_SETTINGS_01");	} }
			public static string SYS_SHARE_IMAGE {		get {	return Get("System/SYS_SHARE_IMAGE");	} }
			public static string SYS_SHARE_OTHER {		get {	return Get("System/SYS_SHARE_OTHER");	} }
			public static string SYS_SHARE_TEXT {		get {	return Get("System/SYS_SHARE_TEXT");	} }
			public static string SYS_WALL_SAVE_ERR_01 {		get {	return Get("System/SYS_WALL_SAVE_ERR_01");	} }
			public static string SYS_WARNING_01 {		get {	return Get("System/SYS_WARNING_01");	} }
		}

		/// <summary>
		/// Two-level key prefixes map to one class. The slash in "UI/Adverts" becomes the
		/// underscore in UI_Adverts, and each property reads "UI/Adverts/" followed by its own
		/// name.
		/// </summary>
		public static class UI_Adverts
		{
			public static string BottomDescription {		get {	return Get("UI/Adverts/BottomDescription");	} }
			public static string DisableAdsDescription {		get {	return Get("UI/Adverts/DisableAdsDescription");	} }
			/// <summary>
			/// UI_Adverts.NoThanks and UI_General.NoThanks read different keys, so they can hold
			/// different translations despite sharing a name.
			/// </summary>
			public static string NoThanks {		get {	return Get("UI/Adverts/NoThanks");	} }
			public static string RemoveAdsTitle {		get {	return Get("UI/Adverts/RemoveAdsTitle");	} }
			public static string Title {		get {	return Get("UI/Adverts/Title");	} }
			public static string TopDescription {		get {	return Get("UI/Adverts/TopDescription");	} }
		}

		/// <summary>
		/// Two terms read under "UI/CharacterUnlocked"; as elsewhere, each property read is a fresh
		/// lookup.
		/// </summary>
		public static class UI_CharacterUnlocked
		{
			public static string Description {		get {	return Get("UI/CharacterUnlocked/Description");	} }
			public static string Title {		get {	return Get("UI/CharacterUnlocked/Title");	} }
		}

		/// <summary>
		/// Single-term group; the class exists only to mirror the "UI/CollectionScreen" key prefix.
		/// </summary>
		public static class UI_CollectionScreen
		{
			public static string CollectSetsToUnlockEnvironments {		get {	return Get("UI/CollectionScreen/CollectSetsToUnlockEnvironments");	} }
		}

		/// <summary>
		/// The Rally_ entries are three separate terms. Choosing among them by score is left to the
		/// caller, since these properties only return text.
		/// </summary>
		public static class UI_Continue
		{
			public static string Continue_Gems_Description {		get {	return Get("UI/Continue/Continue_Gems_Description");	} }
			public static string Continue_Video_Gems_Description {		get {	return Get("UI/Continue/Continue_Video_Gems_Description");	} }
			/// <summary>
			/// CountDown_Ready and CountDown_Go are fetched one property at a time, each a separate
			/// lookup, so a caller showing them in sequence gets the language current at each read.
			/// </summary>
			public static string CountDown_Go {		get {	return Get("UI/Continue/CountDown_Go");	} }
			public static string CountDown_Ready {		get {	return Get("UI/Continue/CountDown_Ready");	} }
			public static string Rally_CloseToHighScore {		get {	return Get("UI/Continue/Rally_CloseToHighScore");	} }
			public static string Rally_LowScore {		get {	return Get("UI/Continue/Rally_LowScore");	} }
			public static string Rally_NewHighScore {		get {	return Get("UI/Continue/Rally_NewHighScore");	} }
		}

		/// <summary>
		/// UI_CreditsScreen.Credits and UI_SettingsScreen.Credits share a property name but read
		/// "UI/CreditsScreen/Credits" and "UI/SettingsScreen/Credits" respectively.
		/// </summary>
		public static class UI_CreditsScreen
		{
			public static string Credits {		get {	return Get("UI/CreditsScreen/Credits");	} }
		}

		/// <summary>
		/// Singular and plural forms are separate terms, such as Gem and Gems. No count-based
		/// choice is made here, so the caller picks one, for instance Gem for 1 and Gems for 5.
		/// </summary>
		public static class UI_Currency
		{
			public static string Gem {		get {	return Get("UI/Currency/Gem");	} }
			public static string Gems {		get {	return Get("UI/Currency/Gems");	} }
			public static string LockerKey {		get {	return Get("UI/Currency/LockerKey");	} }
			public static string LockerKeys {		get {	return Get("UI/Currency/LockerKeys");	} }
		}

		/// <summary>
		/// Keys under this prefix contain spaces and punctuation, and each such character becomes
		/// an underscore in the property name. "Gem Doubler (line break)" yields
		/// Gem_Doubler__line_break_: the space before '(' and the '(' itself give the double
		/// underscore, and ')' gives the trailing one.
		/// </summary>
		public static class UI_Deals
		{
			public static string Gem_Doubler {		get {	return Get("UI/Deals/Gem Doubler");	} }
			public static string Gem_Doubler__line_break_ {		get {	return Get("UI/Deals/Gem Doubler (line break)");	} }
			public static string Remove_Ads {		get {	return Get("UI/Deals/Remove Ads");	} }
			public static string Remove_Adverts {		get {	return Get("UI/Deals/Remove Adverts");	} }
			public static string Remove_Adverts__line_break_ {		get {	return Get("UI/Deals/Remove Adverts (line break)");	} }
			/// <summary>
			/// The '!' in "SALE!" becomes the trailing underscore of SALE_.
			/// </summary>
			public static string SALE_ {		get {	return Get("UI/Deals/SALE!");	} }
			public static string VIP_Pass {		get {	return Get("UI/Deals/VIP Pass");	} }
		}

		/// <summary>
		/// Two terms read under "UI/FreeGemsScreen"; the names equal the key text, since no
		/// characters needed replacing.
		/// </summary>
		public static class UI_FreeGemsScreen
		{
			public static string Description {		get {	return Get("UI/FreeGemsScreen/Description");	} }
			public static string Title {		get {	return Get("UI/FreeGemsScreen/Title");	} }
		}

		/// <summary>
		/// RewardKey and RewardKeys, like Gem and Gems, are separate singular and plural terms.
		/// "Tap To Open" maps to Tap_To_Open by replacing each space.
		/// </summary>
		public static class UI_FreeGiftScreen
		{
			public static string AwardDoubled {		get {	return Get("UI/FreeGiftScreen/AwardDoubled");	} }
			public static string DoubleReward {		get {	return Get("UI/FreeGiftScreen/DoubleReward");	} }
			public static string FreeGift {		get {	return Get("UI/FreeGiftScreen/FreeGift");	} }
			public static string RewardKey {		get {	return Get("UI/FreeGiftScreen/RewardKey");	} }
			public static string RewardKeys {		get {	return Get("UI/FreeGiftScreen/RewardKeys");	} }
			public static string Tap_To_Open {		get {	return Get("UI/FreeGiftScreen/Tap To Open");	} }
		}

		public static class UI_GemStoreScreen
		{
			public static string BestSeller {		get {	return Get("UI/GemStoreScreen/BestSeller");	} }
			public static string BestValue {		get {	return Get("UI/GemStoreScreen/BestValue");	} }
			public static string NotEnoughGems {		get {	return Get("UI/GemStoreScreen/NotEnoughGems");	} }
			/// <summary>
			/// Get calls only GetTermTranslation. Unlike LocalizedString.ToString, nothing here
			/// calls ApplyLocalizationParams afterwards on text such as this.
			/// </summary>
			public static string PercentageOff {		get {	return Get("UI/GemStoreScreen/PercentageOff");	} }
			public static string Title {		get {	return Get("UI/GemStoreScreen/Title");	} }
		}

		/// <summary>
		/// Seventeen labels shared across screens, read under the "UI/General" prefix.
		/// </summary>
		public static class UI_General
		{
			public static string Collect {		get {	return Get("UI/General/Collect");	} }
			/// <summary>
			/// The '?' in "Continue?" becomes the underscore of Continue_, which keeps this
			/// property apart from UI_LockerScreen.Continue, whose key is
			/// "UI/LockerScreen/Continue".
			/// </summary>
			public static string Continue_ {		get {	return Get("UI/General/Continue?");	} }
			/// <summary>
			/// FIRESTREAK here and UI_ResultScreen.FireStreak are distinct keys that differ in case
			/// and prefix; property names keep each key's case.
			/// </summary>
			public static string FIRESTREAK {		get {	return Get("UI/General/FIRESTREAK");	} }
			public static string FreeIAP {		get {	return Get("UI/General/FreeIAP");	} }
			public static string Go {		get {	return Get("UI/General/Go");	} }
			public static string Laterbutton {		get {	return Get("UI/General/Laterbutton");	} }
			public static string NA {		get {	return Get("UI/General/NA");	} }
			public static string NextButton {		get {	return Get("UI/General/NextButton");	} }
			public static string NoThanks {		get {	return Get("UI/General/NoThanks");	} }
			public static string NotNowButton {		get {	return Get("UI/General/NotNowButton");	} }
			public static string Off {		get {	return Get("UI/General/Off");	} }
			public static string OKButton {		get {	return Get("UI/General/OKButton");	} }
			public static string On {		get {	return Get("UI/General/On");	} }
			public static string Play {		get {	return Get("UI/General/Play");	} }
			public static string Share {		get {	return Get("UI/General/Share");	} }
			public static string StageCount {		get {	return Get("UI/General/StageCount");	} }
			public static string Watch {		get {	return Get("UI/General/Watch");	} }
		}

		/// <summary>
		/// Two terms read under "UI/LoadingVideoScreen"; each read is a separate lookup.
		/// </summary>
		public static class UI_LoadingVideoScreen
		{
			public static string LoadingVideo {		get {	return Get("UI/LoadingVideoScreen/LoadingVideo");	} }
			public static string PleaseWait {		get {	return Get("UI/LoadingVideoScreen/PleaseWait");	} }
		}

		/// <summary>
		/// Sixteen terms. The Title entries are separate from their body texts: TitleDuplicate and
		/// Duplicate are two keys, and WonDuplicate is a third.
		/// </summary>
		public static class UI_LockerScreen
		{
			public static string BetterLuckNextTime {		get {	return Get("UI/LockerScreen/BetterLuckNextTime");	} }
			public static string Continue {		get {	return Get("UI/LockerScreen/Continue");	} }
			public static string DescriptionNumber {		get {	return Get("UI/LockerScreen/DescriptionNumber");	} }
			public static string DescriptionWon {		get {	return Get("UI/LockerScreen/DescriptionWon");	} }
			public static string Duplicate {		get {	return Get("UI/LockerScreen/Duplicate");	} }
			public static string LockerLost {		get {	return Get("UI/LockerScreen/LockerLost");	} }
			public static string LostAgain {		get {	return Get("UI/LockerScreen/LostAgain");	} }
			public static string MatchThree {		get {	return Get("UI/LockerScreen/MatchThree");	} }
			public static string Shuffling {		get {	return Get("UI/LockerScreen/Shuffling");	} }
			public static string TitleCongratulations {		get {	return Get("UI/LockerScreen/TitleCongratulations");	} }
			public static string TitleDuplicate {		get {	return Get("UI/LockerScreen/TitleDuplicate");	} }
			public static string TitleLastChance {		get {	return Get("UI/LockerScreen/TitleLastChance");	} }
			public static string TitleOpenLocker {		get {	return Get("UI/LockerScreen/TitleOpenLocker");	} }
			public static string TitleUnlucky {		get {	return Get("UI/LockerScreen/TitleUnlucky");	} }
			public static string Won {		get {	return Get("UI/LockerScreen/Won");	} }
			public static string WonDuplicate {		get {	return Get("UI/LockerScreen/WonDuplicate");	} }
		}

		/// <summary>
		/// Four terms read under "UI/NotificationScreen", named exactly as their keys.
		/// </summary>
		public static class UI_NotificationScreen
		{
			public static string AllowButton {		get {	return Get("UI/NotificationScreen/AllowButton");	} }
			public static string Notifications {		get {	return Get("UI/NotificationScreen/Notifications");	} }
			public static string NotificationsTitle {		get {	return Get("UI/NotificationScreen/NotificationsTitle");	} }
			public static string NotifyFreeGift {		get {	return Get("UI/NotificationScreen/NotifyFreeGift");	} }
		}

		/// <summary>
		/// QualitySettings here and UI_SettingsScreen.QualitySettings read different keys, each
		/// under its own prefix.
		/// </summary>
		public static class UI_QualityScreen
		{
			public static string QualityCancel {		get {	return Get("UI/QualityScreen/QualityCancel");	} }
			public static string QualityDesc {		get {	return Get("UI/QualityScreen/QualityDesc");	} }
			public static string QualityDone {		get {	return Get("UI/QualityScreen/QualityDone");	} }
			public static string QualityHigh {		get {	return Get("UI/QualityScreen/QualityHigh");	} }
			public static string QualityLow {		get {	return Get("UI/QualityScreen/QualityLow");	} }
			public static string QualityMed {		get {	return Get("UI/QualityScreen/QualityMed");	} }
			public static string QualitySettings {		get {	return Get("UI/QualityScreen/QualitySettings");	} }
		}

		/// <summary>
		/// Four terms read under "UI/RateMeScreen"; RateButtonYes and RateButtonNo are separate
		/// lookups.
		/// </summary>
		public static class UI_RateMeScreen
		{
			public static string HavingFun {		get {	return Get("UI/RateMeScreen/HavingFun");	} }
			public static string RateButtonNo {		get {	return Get("UI/RateMeScreen/RateButtonNo");	} }
			public static string RateButtonYes {		get {	return Get("UI/RateMeScreen/RateButtonYes");	} }
			public static string RateMe {		get {	return Get("UI/RateMeScreen/RateMe");	} }
		}

		/// <summary>
		/// StarDoubler also appears in UI_SelectScreen. The two properties read
		/// "UI/ResultScreen/StarDoubler" and "UI/SelectScreen/StarDoubler".
		/// </summary>
		public static class UI_ResultScreen
		{
			public static string BallsHit {		get {	return Get("UI/ResultScreen/BallsHit");	} }
			public static string CoinDoubler {		get {	return Get("UI/ResultScreen/CoinDoubler");	} }
			public static string FireStreak {		get {	return Get("UI/ResultScreen/FireStreak");	} }
			public static string GameOver {		get {	return Get("UI/ResultScreen/GameOver");	} }
			public static string HomeRuns {		get {	return Get("UI/ResultScreen/HomeRuns");	} }
			public static string Level {		get {	return Get("UI/ResultScreen/Level");	} }
			public static string MoreCharactersComingSoon {		get {	return Get("UI/ResultScreen/MoreCharactersComingSoon");	} }
			public static string NewBest {		get {	return Get("UI/ResultScreen/NewBest");	} }
			public static string StarDoubler {		get {	return Get("UI/ResultScreen/StarDoubler");	} }
		}

		public static class UI_SelectScreen
		{
			public static string CoinDoublerDescription {		get {	return Get("UI/SelectScreen/CoinDoublerDescription");	} }
			public static string NeedMoreCoins {		get {	return Get("UI/SelectScreen/NeedMoreCoins");	} }
			public static string StarDoubler {		get {	return Get("UI/SelectScreen/StarDoubler");	} }
		}

		/// <summary>
		/// The spaces in "Game Center", "Google Play" and "Replay Kit" become underscores in
		/// Game_Center, Google_Play and Replay_Kit.
		/// </summary>
		public static class UI_SettingsScreen
		{
			public static string Achievements {		get {	return Get("UI/SettingsScreen/Achievements");	} }
			public static string Credits {		get {	return Get("UI/SettingsScreen/Credits");	} }
			public static string Game_Center {		get {	return Get("UI/SettingsScreen/Game Center");	} }
			public static string Google_Play {		get {	return Get("UI/SettingsScreen/Google Play");	} }
			public static string Music {		get {	return Get("UI/SettingsScreen/Music");	} }
			public static string QualitySettings {		get {	return Get("UI/SettingsScreen/QualitySettings");	} }
			public static string Replay_Kit {		get {	return Get("UI/SettingsScreen/Replay Kit");	} }
			public static string Restore {		get {	return Get("UI/SettingsScreen/Restore");	} }
			public static string Settings {		get {	return Get("UI/SettingsScreen/Settings");	} }
			public static string SFX {		get {	return Get("UI/SettingsScreen/SFX");	} }
			public static string SignIn {		get {	return Get("UI/SettingsScreen/SignIn");	} }
			public static string SignOut {		get {	return Get("UI/SettingsScreen/SignOut");	} }
		}

		/// <summary>
		/// The ':' in "Best:" becomes the trailing underscore of Best_, and the spaces in "TAP TO
		/// START" become the underscores of TAP_TO_START. The key strings keep the original
		/// characters.
		/// </summary>
		public static class UI_TitleScreen
		{
			public static string Best_ {		get {	return Get("UI/TitleScreen/Best:");	} }
			public static string TAP_TO_START {		get {	return Get("UI/TitleScreen/TAP TO START");	} }
		}

		/// <summary>
		/// Thirteen tutorial terms, each a separate lookup. Their sentence-like names are the key
		/// text unchanged, since these keys contain no characters that need replacing.
		/// </summary>
		public static class UI_Tutorial
		{
			public static string BuyANewBatNow {		get {	return Get("UI/Tutorial/BuyANewBatNow");	} }
			public static string CompleteCollectionSets {		get {	return Get("UI/Tutorial/CompleteCollectionSets");	} }
			public static string DontTap {		get {	return Get("UI/Tutorial/DontTap");	} }
			public static string ScoreAHomeRun {		get {	return Get("UI/Tutorial/ScoreAHomeRun");	} }
			public static string TapToCollect {		get {	return Get("UI/Tutorial/TapToCollect");	} }
			public static string TapToHit {		get {	return Get("UI/Tutorial/TapToHit");	} }
			public static string TheBallWhenItsInTheCentreForAHomeRun {		get {	return Get("UI/Tutorial/TheBallWhenItsInTheCentreForAHomeRun");	} }
			public static string TheBallWhenItsInTheRing {		get {	return Get("UI/Tutorial/TheBallWhenItsInTheRing");	} }
			public static string TheCoinWhenItsInTheRing {		get {	return Get("UI/Tutorial/TheCoinWhenItsInTheRing");	} }
			public static string ThreeBallsToProgress {		get {	return Get("UI/Tutorial/ThreeBallsToProgress");	} }
			public static string ToAvoidPaintBombs {		get {	return Get("UI/Tutorial/ToAvoidPaintBombs");	} }
			public static string TutorialComplete {		get {	return Get("UI/Tutorial/TutorialComplete");	} }
			public static string UseCoinsToPurchaseBatsAndBalls {		get {	return Get("UI/Tutorial/UseCoinsToPurchaseBatsAndBalls");	} }
		}

		/// <summary>
		/// Last group. Like every other property here, each read calls Get(string) with a literal
		/// key, so adding a term means adding a property that holds the exact key string.
		/// </summary>
		public static class UI_Video
		{
			public static string UnavailableDescription {		get {	return Get("UI/Video/UnavailableDescription");	} }
			public static string UnavailableTitle {		get {	return Get("UI/Video/UnavailableTitle");	} }
		}

    }
}
