/*
 * Collects constants and small static helpers used across the game. Preference keys are named here
 * so reads and writes agree, and store currency ids map from their string form to an enum. Helpers
 * seed the tutorial preferences, move a whole hierarchy onto one layer and trim costly renderer
 * settings.
 */
using UnityEngine;
using System.Collections.Generic;

public static class cGlobalData
{
    // PlayerPrefs
    public const string PREF_KEY_QUALITY_LEVEL = "prefs_key_quality_level";
    public const string PREFS_KEY_RUNS_PER_SESSION = "prefs_key_runs_per_session";
    public const string PREFS_BOARD_STORE_SCROLL = "prefs_board_store_scroll";
    public const string PREFS_RATE_ME_TIMES_PLAYED = "prefs_rate_me_times_played";

    public const string PREFS_TUTORIAL_BATTING = "prefs_tutorial_batting";
    public const string PREFS_TUTORIAL_BATTING_BOMB_SCREEN_SEEN = "prefs_tutorial_batting_bomb_screen_seen";
    public const string PREFS_TUTORIAL_PURCHASE_EQUIPMENT = "prefs_tutorial_purchase_equipment";
    public const string PREFS_RUNS_WITHOUT_PURCHASING_EQUIPMENT = "prefs_runs_without_purchasing_equipment";
    public const string PREFS_TUTORIAL_COLLECTION_SETS = "prefs_tutorial_collection_sets";
    public const string PREFS_TUTORIAL_COLLECTION_SETS_SCROLL_TARGET = "prefs_tutorial_collection_sets_scroll_target";

    public const string PREFS_DISABLE_ADS_POPUP_SEEN = "prefs_disable_ads_popup_seen";
    public const string PREFS_RUNS_BETWEEN_FREE_COINS = "prefs_runs_between_free_coins";

    public enum eSoomlaID
    {
        NOT_SET = 0,
        LOCKER_KEYS_CURRENCY_ITEM_ID,
        COINS_CURRENCY_ITEM_ID
    };

    /// <summary>
    /// Indexing with a string that is not a key throws KeyNotFoundException; "INVALID_ID" maps
    /// explicitly to NOT_SET.
    /// </summary>
    public static Dictionary<string, eSoomlaID> StringToSoomlaID = new Dictionary<string, eSoomlaID>()
    {
        { "INVALID_ID", eSoomlaID.NOT_SET},
        { "currency_locker_keys", eSoomlaID.LOCKER_KEYS_CURRENCY_ITEM_ID},
        { "currency_coins", eSoomlaID.COINS_CURRENCY_ITEM_ID}
    };

    /// <summary>
    /// Set when the class is first used; NameToLayer returns -1 if no layer is named "UI".
    /// </summary>
    public static int Layer_UI = LayerMask.NameToLayer("UI");

    /// <summary>
    /// Writes only the keys that are missing, so existing progress is kept and a second call
    /// changes nothing; each flag starts at 0.
    /// </summary>
    public static void InitTutorialPrefs()
    {
        if (PlayerPrefs.HasKey(PREFS_TUTORIAL_BATTING) == false)
        {
            PlayerPrefs.SetInt(PREFS_TUTORIAL_BATTING, 0);
        }

        if (PlayerPrefs.HasKey(PREFS_TUTORIAL_BATTING_BOMB_SCREEN_SEEN) == false)
        {
            PlayerPrefs.SetInt(PREFS_TUTORIAL_BATTING_BOMB_SCREEN_SEEN, 0);
        }

        if (PlayerPrefs.HasKey(PREFS_TUTORIAL_PURCHASE_EQUIPMENT) == false)
        {
            PlayerPrefs.SetInt(PREFS_TUTORIAL_PURCHASE_EQUIPMENT, 0);
        }

        if (PlayerPrefs.HasKey(PREFS_TUTORIAL_COLLECTION_SETS) == false)
        {
            PlayerPrefs.SetInt(PREFS_TUTORIAL_COLLECTION_SETS, 0);
        }

        if (PlayerPrefs.HasKey(PREFS_RUNS_WITHOUT_PURCHASING_EQUIPMENT) == false)
        {
            PlayerPrefs.SetInt(PREFS_RUNS_WITHOUT_PURCHASING_EQUIPMENT, 0);
        }
    }

	/// <summary>
	/// Depth-first: sets the node's own layer, then recurses into each direct child, so the whole
	/// subtree ends up on newLayer and the recursion goes as deep as the hierarchy.
	/// </summary>
	public static void SetLayerRecursively(Transform objectTransform, int newLayer)
	{
		objectTransform.gameObject.layer = newLayer;
		Transform child = null;
		int nChildCount = objectTransform.childCount;
		
		for( int nIndex = 0; nIndex < nChildCount; nIndex++ )
		{
			child = objectTransform.GetChild( nIndex );
			if( child != null )
			{
				SetLayerRecursively( child, newLayer );
			}
		}
	}

	/// <summary>
	/// Turns off shadow receiving, motion vectors, light probes and reflection probes; shadow
	/// casting is on only when bShadowCasting is true, and a null renderer is ignored.
	/// </summary>
	public static void OptimizeRenderer( Renderer renderer, bool bShadowCasting = false )
	{
		if(renderer != null)
		{
			renderer.receiveShadows = false;
			renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			renderer.shadowCastingMode = bShadowCasting ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
			renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		}
	}
}
