/*
 * Fills in the end-of-run results screen and one store offer beside it. When enabled, it records
 * new personal bests and plays the level scroller once for each newly completed run. It then picks
 * an offer from a six-step rotating counter: remove ads, a special bat, a locked character or a
 * coming-soon panel. Special bats come from a shuffle bag of unowned coin- or star-doubler bats
 * that have a known store id. Buy buttons start store purchases and disable the screen's buttons,
 * and the purchase callbacks re-enable them; a matching bat purchase also unlocks and equips the
 * bat.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using ElneRex.SaveData;
using ElneRex;

// -------------------------------------------------------------------------------------------------
// -------------------------------------------------------------------------------------------------
public class cResultsScreen : MonoBehaviour, IAwake
{
// -------------------------------------------------------------------------------------------------
// -------------------------------------------------------------------------------------------------
  public void OnAwake()
  {
    // Registers with the game manager so other code can reach this screen.
    cMasterManager.GetInstance().m_GameManager.m_ResultScreen = this;
  }

  [Header("- Game Evalutation -")]
  public TextMeshProUGUI m_BallsHitValue;
  public TextMeshProUGUI m_BallsHitNewBest;
  [Space]
  public TextMeshProUGUI m_HomerunsValue;
  public TextMeshProUGUI m_HomerunsNewBest;
  [Space]
  public TextMeshProUGUI m_FirestreaksValue;
  public TextMeshProUGUI m_FirestreaksNewBest;

  [Space]
  public cLevelNumberScroller m_LevelScroller;

  /// <summary>
  /// Run count the review was last built for; -1 differs from any non-negative count, so the first
  /// enable always builds it.
  /// </summary>
  private int m_nRunsCompleted = -1;

  [Header("- Offer Holders -")]
  public GameObject m_CharacterOfferHolder;
  public GameObject m_RemoveAdsOfferHolder;
  public GameObject m_SpecialBatOfferHolder;
  public GameObject m_ComingSoonOfferHolder;

  [Header("- General Offer Elements -")]
  public TextMeshProUGUI m_OfferNameText;

  // - - - - - - - - - - - - - - - - - - - 

  [Header("- Character Purchase Offer -")]
  public Transform m_OfferCharacterHolder;
  /// <summary>
  /// Index of the character model now in the holder, so picking the same character again doesn't
  /// respawn it.
  /// </summary>
  private int m_nLastOfferCharacterIndex = -1;
  /// <summary>
  /// Theme last applied to the offer name text, so the theme is reapplied only when it changes.
  /// </summary>
  private cCollectionSetManager.eCollectionSet m_LastOfferTheme = cCollectionSetManager.eCollectionSet.NOT_SET;
  /// <summary>
  /// Hashed once so the trigger call doesn't hash the string each time.
  /// </summary>
  readonly int ANIM_CHARACTER_IDLE = Animator.StringToHash("Purchase_Idle");

  public TextMeshProUGUI m_CharacterButtonText;

  // - - - - - - - - - - - - - - - - - - - 

  [Header("- Ads Offer -")]
  public TextMeshProUGUI m_AdsButtonText;

  // - - - - - - - - - - - - - - - - - - - 

  [Header("- Bat Offer -")]
  public Transform m_BatHolderTransform;
  private int m_nLastBatOfferIndex = -1;

  public TextMeshProUGUI m_BatButtonText;

  /// <summary>
  /// Indices into the collection manager's bat array, refilled by UpdateSpecialBatsList.
  /// </summary>
  private cShuffleBag<int> m_SpecialBats = new cShuffleBag<int>();
  /// <summary>
  /// Store id of the purchase started from this screen; OnPurchaseSuccess ignores results while it
  /// is empty.
  /// </summary>
  private string m_PurchaseBatSoomla = string.Empty;
  /// <summary>
  /// Only bats whose name is a key here can be listed, offered or bought; the value is the store
  /// item id.
  /// </summary>
  private readonly Dictionary<string, string> m_ItemNameToSoomlaID =
    new Dictionary<string, string>()
    {
      { "#Karat", "baseball_bat_golden" },
      { "#Freedom", "baseball_bat_freedom" }
    };

  /// <summary>
  /// Position in the 0 to 5 offer rotation read by PickOfferToShow.
  /// </summary>
  private int m_nOfferCounter;

  // -------------------------------------------------------------------------------------------------
  // -------------------------------------------------------------------------------------------------
  void Awake()
  {
    // Fills the bat bag here, before the first OnEnable picks an offer.
    m_LevelScroller.Setup();

    UpdateSpecialBatsList();
  }

  // Use this for initialization
  void OnEnable()
  {
    int runsCompleted = cMasterManager.GetInstance().m_SaveDataStats.GetSaveData().GetNumberOfCompletedRuns();
    // Only a newly completed run rebuilds the review, so reopening the screen doesn't re-record
    // bests or replay the scroller; the offer is still re-picked on every enable.
    if (m_nRunsCompleted != runsCompleted)
    {
      m_nRunsCompleted = runsCompleted;
      SetupGameReview();
    }

    PickOfferToShow();
  }

  private void SetupGameReview()
  {
    cRunData runData = cMasterManager.GetInstance().m_GameManager.m_RunData;

    int runStartLevel = runData.m_nRunStartLevel;
    int runEndLevel = runData.m_nLevel;
    int balls = runData.m_nBallsHit;
    int homeruns = runData.m_nHomeruns;
    int firestreaks = runData.m_nFireStreaks;

    m_BallsHitValue.SetText(balls.ToString());
    m_HomerunsValue.SetText(homeruns.ToString());
    m_FirestreaksValue.SetText(firestreaks.ToString());

    cSaveDataComponent_Player.cSaveDataPlayer player = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();

    // Set if any of the three stats beats its saved best, so the sound plays at most once.
    bool newBestValue = false;
    // Balls
    if (balls > player.GetMostBallsHit())
    {
      player.TrySetMostBallsHit(balls);
      m_BallsHitNewBest.gameObject.SetActive(true);
      newBestValue = true;
      // Any new best also marks the rate-me extra conditions as passed.
      cMasterManager.GetInstance().m_RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
    }
    else
    {
      m_BallsHitNewBest.gameObject.SetActive(false);
    }

    // Homeruns
    if (runData.m_nHomeruns > player.GetMostHomeruns())
    {
      player.TrySetMostHomeruns(homeruns);
      m_HomerunsNewBest.gameObject.SetActive(true);
      newBestValue = true;
      cMasterManager.GetInstance().m_RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
    }
    else
    {
      m_HomerunsNewBest.gameObject.SetActive(false);
    }

    // Firestreaks
    if (runData.m_nFireStreaks > player.GetMostFirestreaks())
    {
      player.TrySetMostFirestreaks(firestreaks);
      m_FirestreaksNewBest.gameObject.SetActive(true);
      newBestValue = true;
      cMasterManager.GetInstance().m_RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
    }
    else
    {
      m_FirestreaksNewBest.gameObject.SetActive(false);
    }

    if(newBestValue)
    {
      cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HOMERUN_METER_FULL, null, true, true, 1f);
    }

    // Saves once, after all three bests are written, then animates the scroller from the run's
    // start level to its end level.
    cSaveDataManager.GetInstance().SaveGame();

    m_LevelScroller.PlayFromLevel(runStartLevel, runEndLevel);
  }

  private void PickOfferToShow()
  {
    // Hides every holder first so only the chosen offer shows; the coming-soon path then hides the
    // name text too.
    m_OfferNameText.gameObject.SetActive(true);
    m_RemoveAdsOfferHolder.SetActive(false);
    m_SpecialBatOfferHolder.SetActive(false);
    m_CharacterOfferHolder.SetActive(false);
    m_ComingSoonOfferHolder.SetActive(false);

    // Check for 2=Adblocking OR 5=SpecialBat OR (0,1,3,4)=Character
    //   By de-priotise offering adblock removal (don't offer it back to back),
    //   -It prevents ad blocking people from bombarding with the same offer each game,
    //   -Prioritises special bats
    if (m_nOfferCounter == 2 && cMasterManager.GetInstance().m_StoreManager.GetItemBalance("remove_adverts_01") <= 0 && PlayerPrefs.HasKey("prefs_disable_ads_popup_seen"))
    {
      SetupAdsOffer();
    }
    else if (m_nOfferCounter == 5 && m_SpecialBats.GetNumberOfElements() > 0)
    {
      SetupSpecialBatOffer();
    }
    else if (cMasterManager.GetInstance().m_CharacterManager.GetNumUnlockedCharacters(true) < cMasterManager.GetInstance().m_CharacterManager.m_Characters.Length)
    {
      SetupCharacterOffer();
    }
    else
    {
      SetupComingSoon();
    }
    // Advances after every pick, so a fallback inside SetupSpecialBatOffer, which advances and
    // picks again itself, moves the counter more than one step.
    IncreaseOfferIndex();
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void SetupCharacterOffer()
  {
    int index = cMasterManager.GetInstance().m_CharacterManager.GetRandomLockedCharacterIndex();
    // An index outside the character array hides every offer and leaves the panel empty.
    if (index < 0 || index >= cMasterManager.GetInstance().m_CharacterManager.m_Characters.Length)
    {
      HideAllOffers();
      return;
    }
    m_CharacterOfferHolder.SetActive(true);

    cCharacterManager.cCharacterItem characterBeingShown = cMasterManager.GetInstance().m_CharacterManager.m_Characters[index];

    m_OfferNameText.SetText(cMasterManager.GetInstance().m_CharacterManager.GetCharacterName(index));
    if (m_LastOfferTheme != characterBeingShown.m_Theme)
    {
      cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.SetTextUGUITheme(m_OfferNameText, characterBeingShown);
      m_LastOfferTheme = characterBeingShown.m_Theme;
    }

    if (m_nLastOfferCharacterIndex != index)
    {
      // Removes the previous model before spawning the new one; Destroy is deferred to the end of
      // the frame, so the children are still present while this loop runs.
      if (m_OfferCharacterHolder.childCount > 0)
      {
        int count = m_OfferCharacterHolder.childCount;
        for (int i = (count - 1); i >= 0; i--)
        {
          GameObject.Destroy(m_OfferCharacterHolder.GetChild(i).gameObject);
        }
      }

      GameObject offerCharacter = GameObject.Instantiate(characterBeingShown.m_CharacterPrefab, m_OfferCharacterHolder);

      // Setup transform
      Transform offerCharacterTransform = offerCharacter.transform;
      offerCharacterTransform.localPosition = new Vector3(0, 0, 0);
      offerCharacterTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
      // The model is placed at the holder's origin, unrotated, at 95% scale, and on the holder's
      // layer.
      offerCharacterTransform.localScale = Vector3.one * 0.95f;
      cGlobalData.SetLayerRecursively(offerCharacterTransform, m_OfferCharacterHolder.gameObject.layer);

      cCharacterSetup characterSetup = offerCharacter.GetComponent<cCharacterSetup>();
      if (characterSetup != null)
      {
        // Applies the character's material and starts its idle animation only when the prefab has
        // a cCharacterSetup.
        characterSetup.m_Renderer.sharedMaterial = characterBeingShown.m_Material;
        cGlobalData.OptimizeRenderer(characterSetup.m_Renderer, true);
        
        characterSetup.m_Animator.SetTrigger(ANIM_CHARACTER_IDLE);
      }
    }

    m_nLastOfferCharacterIndex = index;

    // The button shows the store price for the character's id.
    m_CharacterButtonText.SetText(cMasterManager.GetInstance().m_StoreManager.GetItemCost(characterBeingShown.m_SoomlaID));
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void SetupSpecialBatOffer(bool bFistIt = true)
  {
    // Clear bat holder
    int count = m_BatHolderTransform.childCount;
    // Clears any previous bat model before the next one is chosen.
    for (int i = count - 1; i >= 0; i--)
    {
      Destroy(m_BatHolderTransform.GetChild(i).gameObject);
    }

    // Cleared here; BuySpecialBat sets the id when the button is tapped.
    m_PurchaseBatSoomla = string.Empty;

    m_nLastBatOfferIndex = m_SpecialBats.GetNext();

    // An index of 0 or less counts as no bat, and the rotation moves on to another offer.
    if (m_nLastBatOfferIndex <= 0)
    {
      IncreaseOfferIndex();
      PickOfferToShow();
      return;
    }

    cCollectionSetManager.cBatBall bat = cMasterManager.GetInstance().m_CollectionSetManager.m_Bats[m_nLastBatOfferIndex];

    // If the bat is already owned, the first pass rebuilds the bag and tries once more with
    // bFistIt false; on that second pass, an owned bat makes it move on to another offer.
    if (m_ItemNameToSoomlaID.ContainsKey(bat.m_Name))
    {
      if(cMasterManager.GetInstance().m_StoreManager.GetItemBalance(m_ItemNameToSoomlaID[bat.m_Name]) > 0)
      {
        if(bFistIt)
        {
          UpdateSpecialBatsList();
          SetupSpecialBatOffer(false);
        }
        else
        {
          IncreaseOfferIndex();
          PickOfferToShow();
        }
        return;
      }
    }
    else
    {
      // Example: the counter is 5 and the bag yields a bat with no store id. The counter advances
      // to 0, the inner pick shows a character and advances to 1, and the outer pick advances to
      // 2, so the next showing can be the ads offer.
      IncreaseOfferIndex();
      PickOfferToShow();
      return;
    }

    m_SpecialBatOfferHolder.SetActive(true);
    
    GameObject offerBat = Instantiate(bat.m_Prefab, m_BatHolderTransform);
    // Setup transform
    Transform offerBatTransform = offerBat.transform;
    offerBatTransform.localPosition = Vector3.zero;
    offerBatTransform.localEulerAngles = Vector3.zero;
    offerBatTransform.localScale = Vector3.one;
    // Placed on the UI layer, spun at 120 degrees per second about its local y axis, with its
    // trail effects turned off for display.
    cGlobalData.SetLayerRecursively(offerBatTransform, cGlobalData.Layer_UI);

    Renderer render = offerBat.GetComponent<Renderer>();

    if (render != null)
    {
      cGlobalData.OptimizeRenderer(render, false);
    }
    
    cRotateLocally rotateScript = offerBat.AddComponent<cRotateLocally>();
    rotateScript.m_EulerAnglePerSecond.y = 120f;

    cTrail[] trailComponents = offerBat.GetComponentsInChildren<cTrail>(true);
    foreach (cTrail trail in trailComponents)
    {
      trail.enabled = false;
    }

    m_BatButtonText.SetText(cMasterManager.GetInstance().m_StoreManager.GetItemCost(m_ItemNameToSoomlaID[bat.m_Name]));
    // The title names the doubler effect when the bat has one, checking coin before star;
    // otherwise it shows the bat's own name.
    if(bat.m_bCoinDoubler)
    {
      m_OfferNameText.SetText(ScriptLocalization.UI_ResultScreen.CoinDoubler);
    }
    else if (bat.m_bStarDoubler)
    {
      m_OfferNameText.SetText(ScriptLocalization.UI_ResultScreen.StarDoubler);
    }
    else
    {
      m_OfferNameText.SetText(bat.m_Name);
    }
    // Resets the name text to the default theme, since a character offer may have applied another.
    if(m_LastOfferTheme != cCollectionSetManager.eCollectionSet.DEFAULT)
    {
      cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.SetTextUGUITheme(m_OfferNameText, cCollectionSetManager.eCollectionSet.DEFAULT);
      m_LastOfferTheme = cCollectionSetManager.eCollectionSet.DEFAULT;
    }
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void SetupAdsOffer()
  {
    m_RemoveAdsOfferHolder.SetActive(true);
    // Stores the remove-ads id when the offer is shown, as well as when it is tapped.
    m_PurchaseBatSoomla = "remove_adverts_01";
    m_AdsButtonText.SetText(cMasterManager.GetInstance().m_StoreManager.GetItemCost(m_PurchaseBatSoomla));
    m_OfferNameText.SetText(I2.Loc.ScriptLocalization.UI_Deals.Remove_Ads);
    if(m_LastOfferTheme != cCollectionSetManager.eCollectionSet.DEFAULT)
    {
      cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.SetTextUGUITheme(m_OfferNameText, cCollectionSetManager.eCollectionSet.DEFAULT);
      m_LastOfferTheme = cCollectionSetManager.eCollectionSet.DEFAULT;
    }
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void SetupComingSoon()
  {
    m_ComingSoonOfferHolder.SetActive(true);
    // Coming-soon has no name, so the name text is hidden entirely.
    m_OfferNameText.gameObject.SetActive(false);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  public void BuyCharacter()
  {
    // Uses the index stored by SetupCharacterOffer, so it requires a character offer to have been
    // shown.
    cMasterManager.GetInstance().m_CharacterManager.PurchaseCharacter(cMasterManager.GetInstance().m_CharacterManager.m_Characters[m_nLastOfferCharacterIndex].m_SoomlaID);
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  public void BuyRemoveAds()
  {
    m_PurchaseBatSoomla = "remove_adverts_01";
    // Success and failure both return through this screen's callbacks, which re-enable the
    // buttons.
    cMasterManager.GetInstance().m_StoreManager.StartPurchaseItem(m_PurchaseBatSoomla, true, OnPurchaseStarted, OnPurchaseSuccess, OnPurchaseFailed);
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  public void BuySpecialBat()
  {
    string name = cMasterManager.GetInstance().m_CollectionSetManager.m_Bats[m_nLastBatOfferIndex].m_Name;
    if (m_ItemNameToSoomlaID.ContainsKey(name))
    {
      m_PurchaseBatSoomla = m_ItemNameToSoomlaID[name];
    }
    else
    {
      // A bat name with no store id buys nothing and leaves the buttons enabled.
      m_PurchaseBatSoomla = string.Empty;
      return;
    }

    cMasterManager.GetInstance().m_StoreManager.StartPurchaseItem(m_PurchaseBatSoomla, true, OnPurchaseStarted, OnPurchaseSuccess, OnPurchaseFailed);
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(false);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void OnPurchaseStarted()
  {
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void OnPurchaseSuccess(string itemId)
  {
    // Results are ignored when this screen isn't showing or has no pending purchase; the buttons
    // are then left as they are.
    if (!cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.RESULTS_SCREEN))
    {
      return;
    }

    if (string.IsNullOrEmpty(m_PurchaseBatSoomla))
    {
      return;
    }

    // Only a matching id counts, and only a bat purchase (not the remove-ads one) unlocks and
    // equips the offered bat.
    if (itemId.Equals(m_PurchaseBatSoomla))
    {
      if (!itemId.Equals("remove_adverts_01"))
      {
        // Unlocks and equips the offered bat by its index, then saves and refreshes the player's
        // bat.
        cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().UnlockBat(m_nLastBatOfferIndex);
        cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().EquipBat(m_nLastBatOfferIndex);

        cSaveDataManager.GetInstance().SaveGame();
        cMasterManager.GetInstance().m_PlayerManager.UpdateBat(false);
      }

      m_PurchaseBatSoomla = string.Empty;
      m_nLastBatOfferIndex = -1;
      
      // The rebuild drops the bought bat from the bag, and the next offer replaces the one just
      // sold.
      UpdateSpecialBatsList();

      IncreaseOfferIndex();
      PickOfferToShow();
    }
    // Runs for any result that passed the checks above, whether or not the id matched.
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(true);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void OnPurchaseFailed()
  {
    // Clearing the pending id makes a later success callback return early.
    m_PurchaseBatSoomla = string.Empty;
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.RESULTS_SCREEN).SetButtonsInteractable(true);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void IncreaseOfferIndex()
  {
    m_nOfferCounter++;
    // Wraps 5 back to 0, giving six steps; only steps 2 and 5 select the ads and bat offers.
    m_nOfferCounter %= 6; // Hard set the number of offer types
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void HideAllOffers()
  {
    m_RemoveAdsOfferHolder.SetActive(false);
    m_SpecialBatOfferHolder.SetActive(false);
    m_CharacterOfferHolder.SetActive(false);
    // Leaves the coming-soon holder as it is.
    m_OfferNameText.gameObject.SetActive(false);
  }

  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
  private void UpdateSpecialBatsList()
  {
    // Rebuilt from scratch on every call, so a bat bought since the last call drops out.
    if (m_SpecialBats == null)
    {
      m_SpecialBats = new cShuffleBag<int>();
    }
    else
    {
      m_SpecialBats.Clear();
    }

    cCollectionSetManager.cBatBall[] allBats = cMasterManager.GetInstance().m_CollectionSetManager.m_Bats;

    cCollectionSetManager.cBatBall bat = null;
    for (int i = 0, count = allBats.Length; i < count; i++)
    {
      bat = allBats[i];
      if (bat.m_bCoinDoubler || bat.m_bStarDoubler)
      {
        if (m_ItemNameToSoomlaID.ContainsKey(bat.m_Name))
        {
          // A balance of 0 or less means the bat isn't owned, so only unowned doubler bats are
          // added, by their index in the collection array.
          if (cMasterManager.GetInstance().m_StoreManager.GetItemBalance(m_ItemNameToSoomlaID[bat.m_Name]) <= 0)
          {
            m_SpecialBats.Add(i);
          }
        }
      }
    }
  }
}
