/*
 * Drives a horizontally scrolling carousel of 3D characters, bats or balls, chosen by
 * m_SelectionType, built from instanced prefabs under a ScrollRect's content. Setup runs once,
 * from OnAwake or OnEnable. It builds one cSelectionItem per entry from the managers on
 * cMasterManager and sizes the content so that normalized scroll positions 0 to 1 span the first
 * to the last item. Each Update moves the view, either by lerping toward m_fTargetH or by pinning
 * it to m_nForceIndex, and snaps after drags. It then scales and shows holders by their screen
 * distance from the middle and refreshes texts, buy buttons and materials for the nearest item.
 * Arrow, drag, focus and coin-animation calls from outside only change the shared index and flag
 * fields that Update reads.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using ElneRex.Store;

// Should be responsible for managing the character selection item boxes
// Handles input and animates scrolling
public class cCharacterSelection : MonoBehaviour, IAwake
{
    [Header("-= Type =-")]
    public eSelectionType m_SelectionType = eSelectionType.NOT_SET;

    [Header("-= References =-")]
    public ScrollRect m_ScrollRect = null;
    /// <summary>
    /// Reassigned in Setup from m_ScrollRect, so any inspector value is replaced; Update tests
    /// holder screen points against this rectangle to decide visibility.
    /// </summary>
    public RectTransform m_ScrollRectRectTransform = null;
    [Space]
    public RectTransform m_ScreenHolder = null;
    /// <summary>
    /// Notified through SetScrollRectFocus with this carousel's type on arrow presses and at the
    /// start of each drag.
    /// </summary>
    public cCharacterSelectScreen m_CharacterSelectionScreen = null;
    [Space]
    public Transform m_ContentHolder = null;

    [Header("-= Buttons =-")]
    public Button m_LeftButton = null;
    public Button m_RightButton = null;
    /// <summary>
    /// Shown or hidden by RefreshElement according to item type and unlock state;
    /// SetCoinAnimPlaying toggles whether they are interactable.
    /// </summary>
    public Button m_PurchaseWithCoinsButton = null;
    public Button m_PurchaseWithRealMoneyButton = null;

    [Header("-= Texts =-")]
    public TMPro.TextMeshProUGUI m_ItemNameText = null;
    /// <summary>
    /// Every entry receives the same m_DisplayPrice string of the refreshed item.
    /// </summary>
    public TMPro.TextMeshProUGUI[] m_PriceText = null;
    /// <summary>
    /// Shows "position/count" for unlocked items and is emptied for locked ones.
    /// </summary>
    public TMPro.TextMeshProUGUI m_ItemCountText = null;
    /// <summary>
    /// Hidden by Update whenever a different item becomes nearest.
    /// </summary>
    public TMPro.TextMeshProUGUI m_NeedMoreCoinsText = null;
    /// <summary>
    /// Only the bat branch of RefreshElement writes to it, with the doubler descriptions or an
    /// empty string.
    /// </summary>
    public TMPro.TextMeshProUGUI m_BatInfoText = null;

    /// <summary>
    /// Degrees per second around Y for a cRotateLocally added to each item object; 0 adds no
    /// rotation component at all.
    /// </summary>
    public int m_nRotationSpeed = 0;

    /// <summary>
    /// Local Y given to every holder in CreateSelectionObjectInstance.
    /// </summary>
    public float m_fVerticalOffset = 0f;


    [Header("-= Variables =-")]
    public float m_fSnapSpeed = 4f;
    /// <summary>
    /// Drag snapping only begins once the absolute horizontal ScrollRect velocity falls below this
    /// value.
    /// </summary>
    public float m_fStartSnapSpeed = 4f;
    [Space]
    public float m_fScalePercentage = 0.4f; // How much before it gets size
    /// <summary>
    /// Holder scale outside the m_fScalePercentage band; inside it the scale blends up toward
    /// m_nLargeScale, which is reached only at the exact screen middle.
    /// </summary>
    public int m_nSmallScale = 200;
    public int m_nLargeScale = 200;
    [Space]
    public float m_fStepSize = 200f;
    [Space]
    public bool m_bDisableLineRenderers = true;
    /// <summary>
    /// When set, item particle systems stay off even for unlocked items, and RefreshElement never
    /// re-enables them.
    /// </summary>
    public bool m_bDisableParticleEffects = true;

    /// <summary>
    /// Distance from the first to the last holder center; dividing a holder's local X by it gives
    /// that holder's place in normalized scroll units.
    /// </summary>
    float m_fTotalWidth = 0f;
    /// <summary>
    /// -1 until Setup fills it from GetSelectionTypeCount.
    /// </summary>
    int m_nSelectionCount = -1;

    cSelectionItem[] m_SelectionItems = null;

    bool m_bIsSetup = false;
    /// <summary>
    /// Normalized scroll position the lerp in Update heads for while m_bLerpH is true.
    /// </summary>
    float m_fTargetH = -1f;
    bool m_bLerpH = false;

    /// <summary>
    /// Index the view is moving to or snapped on; GetSelectedIndex returns it, so it stays -1 until
    /// the first SetScrollIndex or ScrollToIndex with a valid index.
    /// </summary>
    int m_nTargetIndex = -1;
    /// <summary>
    /// While 0 or more, Update re-applies SetScrollIndex with it on every frame that evaluates no
    /// snap, holding the view in place; OnDrag and ScrollToNeighbour clear it to -1.
    /// </summary>
    int m_nForceIndex = -1;
    /// <summary>
    /// True between drags. OnDrag uses it to catch the first frame of a drag, and Update, while
    /// m_bStartedSnap is false, uses it to start snapping once the velocity drops.
    /// </summary>
    bool m_bDragInit = false;
    bool m_bStartedSnap = false;
    /// <summary>
    /// Item nearest the view center as of the last Update; a change plays the scroll sound and
    /// restarts the fidget wait.
    /// </summary>
    int m_nLastNearestIndex = -1;

    /// <summary>
    /// Nearest item at the first OnDrag of a drag; StartSnap compares against it to push at least
    /// one step when a drag ends back on the same item.
    /// </summary>
    int m_nDragStartNearest = -1;

    /// <summary>
    /// Set by KeepCurrentViewIndexForReturningFromCharacterUnlockScreen and consumed, then reset to
    /// -1, by the next OnEnable.
    /// </summary>
    int m_nFromCharacterUnlockedScreenIndex = -1;

    /// <summary>
    /// When a scroll arrow is pressed, index 0 = left button, index 1 = right button
    /// </summary>
    int m_nScrollArrowButtonHeldDown = -1;
    /// <summary>
    /// Holding an arrow repeats the step first after 0.79 s in total (0.75 + 0.04), then every
    /// further 0.04 s, because Update resets the timer to this delay after each repeat.
    /// </summary>
    float m_fScrollArrowInitialDelay = 0.75f;
    float m_fScrollArrowSubsequentDelay = 0.04f;
    float m_fScrollArrowTimer = 0f;

    [Space]
    public Material m_LockedMaterial = null;

    #region Focus

    [Header("Focus variables")]
    public float m_fFocusScaleMultiplier = 1.5f;
    /// <summary>
    /// Multiplies every holder's scale; it moves between 1 and m_fFocusScaleMultiplier over
    /// m_fFocusScaleDuration after OnFocus or OnUnfocus.
    /// </summary>
    float m_fCurrentScaleMultiplier = 1f;
    public float m_fFocusScaleDuration = 0.4f;

    bool m_bIsFocussed = false;
    /// <summary>
    /// Time left in the current focus scale transition; at 0 the multiplier stays where it is.
    /// </summary>
    float m_fFocusScaleTimer = 0f;

    #endregion

    #region Coins

    /// <summary>
    /// Set by SetCoinAnimPlaying; it blocks the arrow pointer handlers and keeps the arrows
    /// non-interactable in RefreshElement.
    /// </summary>
    bool m_bCoinAnimPlaying = false;

    #endregion

    #region Unlock

    /// <summary>
    /// Stopped in Setup and OnEnable and played by RefreshElement when the nearest item's unlock
    /// state changes; the parent of the first one also serves as the coin target.
    /// </summary>
    [Header("Unlock particle effect")]
    [SerializeField]
    ParticleSystem[] m_UnlockEffects;

    #endregion

    /// <summary>
    /// Cached in OnEnable; UpdateCoinPrices fetches its own reference from cMasterManager instead
    /// of using this one.
    /// </summary>
    cTweakablesManager m_Tweakables;

    #region Fidgit animations

    /// <summary>
    /// Animator trigger hashes computed once; the idle trigger is also re-sent whenever a character
    /// holder is reactivated.
    /// </summary>
    static readonly int ANIM_CHARACTER_IDLE = Animator.StringToHash("Character_Select_Idle");
    static readonly int[] ANIMS_CHARACTER_FIDGET = new int[] { 
        Animator.StringToHash("Character_Select_Fidget_1"),
        Animator.StringToHash("Character_Select_Fidget_2"),
        Animator.StringToHash("Character_Select_Fidget_3"),
    };

    /// <summary>
    /// Seconds the nearest character must stay nearest before its first fidget.
    /// </summary>
    const float m_fFidgetDelay = 1f;
    int m_nFidgetIndex = -1;
    float m_fFidgetDelayTimer = 0f;

    #endregion

    private void OnEnable()
    {
        // Returns before anything else when the store manager is absent, so Setup and the index
        // choice below are skipped on this enable.
        if (cMasterManager.GetInstance().m_StoreManager == null)
        {
            return;
        }

        // Before the first Setup this returns at once because m_bIsSetup is still false; on later
        // enables it reloads store prices into the existing items.
        UpdateSoomlaPrices();

        cMasterManager.GetInstance().m_CharacterManager.RecalculateNumUnlockedCharacters();

        if (m_Tweakables == null)
        {
            m_Tweakables = cMasterManager.GetInstance().m_TweakablesManager;
        }

        // Returns immediately if OnAwake has already built the items.
        Setup();

        // Order of preference: a view saved before the unlock screen, then the tutorial bat when
        // this is a bat carousel and the tutorial pref is 1, then the equipped item.
        if (m_nFromCharacterUnlockedScreenIndex >= 0)
        {
            m_nLastNearestIndex = m_nFromCharacterUnlockedScreenIndex;
            m_nFromCharacterUnlockedScreenIndex = -1;
        }
        else if (m_SelectionType == eSelectionType.BAT && PlayerPrefs.GetInt("prefs_tutorial_purchase_equipment") == 1)
        {
            m_nLastNearestIndex = cMasterManager.GetInstance().m_CollectionSetManager.GetRandomBatIndexForTutorial();
        }
        else
        {
            m_nLastNearestIndex = GetEquippedSelectionIndex(m_SelectionType);
        }

        // Jumps without a lerp; copying the target into m_nForceIndex makes Update keep
        // re-applying it until the user drags or presses an arrow.
        SetScrollIndex(m_nLastNearestIndex);
        m_nForceIndex = m_nTargetIndex;

        if (m_UnlockEffects != null)
        {
            for (int i = 0, imax = m_UnlockEffects.Length; i < imax; ++i)
            {
                m_UnlockEffects[i].Stop();
            }
        }

        // Refreshes every item so texts, buttons and lock materials match the current unlock state
        // before the first frame.
        RefreshAllElements();
    }

	/// <summary>
	/// Builds the carousel through the IAwake hook; the m_bIsSetup guard makes the later Setup call
	/// in OnEnable return at once.
	/// </summary>
	public void OnAwake()
    {
        Setup();
    }

	void Start()
	{
        // Characters only: caches each instance's Animator and starts it in idle, giving the
        // fidget code in Update an Animator to trigger. Items without an Animator keep m_Animator
        // null and never fidget. This relies on Setup having already filled m_SelectionItems.
        if (m_SelectionType == eSelectionType.CHARACTER)
        {
            for (int i = 0, imax = m_SelectionItems.Length; i < imax; ++i)
            {
                Animator tAnim = m_SelectionItems[i].m_Object.GetComponent<Animator>();
                
                if (tAnim != null)
                {
                    tAnim.SetTrigger(ANIM_CHARACTER_IDLE);
                    m_SelectionItems[i].m_Animator = tAnim;
                }
            }
        }
	}

	void Update()
    {
        // Nothing runs until Setup completes, because every step below indexes m_SelectionItems.
        if (!m_bIsSetup)
        {
            return;
        }

        #region Scroll arrow buttons check

        // Check if either up or down scroll button is being held
        if (m_nScrollArrowButtonHeldDown >= 0)
        {
            // Increment timer
            m_fScrollArrowTimer += Time.deltaTime;

            // The timer has passed the initial delay
            // and subsequent delay time has passed
            if (m_fScrollArrowTimer >= m_fScrollArrowInitialDelay &&
                m_fScrollArrowTimer - m_fScrollArrowInitialDelay >= m_fScrollArrowSubsequentDelay)
            {
                // Set the timer to the initial delay, so that its easier to "skip back"
                // when only the initial scroll has been done
                m_fScrollArrowTimer = m_fScrollArrowInitialDelay;

                // Value 0 is set by MoveToNextCharacter_PointerDown and steps to the higher index;
                // value 1 steps to the lower one.
                if (m_nScrollArrowButtonHeldDown == 0)
                {
                    ScrollToNeighbour(false);
                }
                else
                {
                    ScrollToNeighbour(true);
                }
            }
        }

        #endregion

        // Taken from the scroll position rather than m_nTargetIndex, so it changes as the view
        // passes items during a drag or lerp.
        int nearest = FindNearest();

        if (nearest != m_nLastNearestIndex)
        {
            if (m_NeedMoreCoinsText != null && m_NeedMoreCoinsText.gameObject.activeSelf)
            {
                m_NeedMoreCoinsText.gameObject.SetActive(false);
            }

            m_nLastNearestIndex = nearest;
            // Draws the next sound from the shared shuffle bag each time a different item becomes
            // nearest.
            cAudioManager.GetInstance().TryPlaySound(m_ScrollSfxBag.GetNext(), pVolMod: 1f);
        }

        if (m_bLerpH)
        {
            // Frame-rate-dependent exponential approach; the gap shrinks geometrically, so the
            // lerp ends only when Mathf.Approximately treats the two values as equal.
            m_ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(m_ScrollRect.horizontalNormalizedPosition, m_fTargetH, m_fSnapSpeed * Time.deltaTime);

            if (Mathf.Approximately(m_ScrollRect.horizontalNormalizedPosition, m_fTargetH))
            { 
                m_bLerpH = false;
            }
        }
        else
        {
            bool bSnapEvaluated = false;

            // After a release (DragEnd) and before a snap has begun, this waits for inertia to
            // slow below m_fStartSnapSpeed.
            if (m_bDragInit && !m_bStartedSnap)
            {
                Vector2 tVelocity = m_ScrollRect.velocity;

                if (Mathf.Abs(tVelocity.x) < m_fStartSnapSpeed)
                {
                    bSnapEvaluated = true;

                    // Snapping happens only strictly inside the range; at either end the
                    // ScrollRect is already clamped, so the nearest end item simply becomes the
                    // target.
                    if (m_ScrollRect.horizontalNormalizedPosition > 0f && m_ScrollRect.horizontalNormalizedPosition < 1f)
                    {
                        StartSnap();
                    }
                    else
                    {
                        m_nTargetIndex = nearest;
                    }
                }
            }

            // When no snap was evaluated, a pending forced index pins the view and overrides any
            // leftover inertia.
            if (!bSnapEvaluated && m_nForceIndex >= 0)
            {
                SetScrollIndex(m_nForceIndex);
            }
        }

        #region Focus Anim

        // Each frame moves the multiplier toward the focused or unfocused scale by the fraction of
        // m_fFocusScaleDuration already spent; for example, a duration of 0.4 with 0.1 left gives
        // t = 0.75, so focusing reaches 1 + 0.5 × 0.75 = 1.375 with the default 1.5.
        if (m_fFocusScaleTimer > 0f)
        {
            if (m_bIsFocussed)
            {
                m_fFocusScaleTimer = Mathf.Max(0f, m_fFocusScaleTimer - Time.deltaTime);
                m_fCurrentScaleMultiplier = Mathf.Lerp(1f, m_fFocusScaleMultiplier, 1f - (m_fFocusScaleTimer / m_fFocusScaleDuration));
            }
            else
            {
                m_fFocusScaleTimer = Mathf.Max(0f, m_fFocusScaleTimer - Time.deltaTime);
                m_fCurrentScaleMultiplier = Mathf.Lerp(m_fFocusScaleMultiplier, 1f, 1f - (m_fFocusScaleTimer / m_fFocusScaleDuration));
            }
        }

        #endregion

        int nScreenW = Screen.width;
        int nScreenH = Screen.height;

        Transform tHolder = null;
        Transform tItem = null;
        Camera tUIcam = cMasterManager.GetInstance().m_UIManager.m_UICamera;

        float fScreenMidPointX = nScreenW * 0.5f;

        // For each holder, the screen distance from the middle drives both its scale and whether
        // it is shown; the scale is set even for holders that are then hidden.
        for (int i = 0; i < m_nSelectionCount; ++i)
        {
            cSelectionItem tSelectionItem = m_SelectionItems[i];
            tHolder = tSelectionItem.m_Holder;
            tItem = tSelectionItem.m_Object.transform;

            float fScreenPosX = tUIcam.WorldToScreenPoint(tHolder.position).x;

            // Adjust scale
            float dist = Mathf.Abs(fScreenPosX - nScreenW * 0.5f);
            // Normalized so that 0 is the screen middle and 1 is either screen edge.
            dist /= nScreenW * 0.5f;

            // Example: on a 1000 px wide screen a holder at x 600 gives dist 0.2. With
            // m_fScalePercentage 0.4, tPercentage is 0.5, SmoothStep keeps 0.5, and scales of 150
            // and 250 give 200 before the focus multiplier. Items at 0.4 or beyond stay at
            // m_nSmallScale.
            if (dist >= m_fScalePercentage)
            {
                tHolder.localScale = Vector3.one * m_nSmallScale * m_fCurrentScaleMultiplier;
            }
            else
            {
                float tPercentage = 1f - (dist / m_fScalePercentage);
                tPercentage = Mathf.SmoothStep(0f, 1f, tPercentage);

                float scale = m_nSmallScale + ((float)m_nLargeScale - (float)m_nSmallScale) * tPercentage;
                scale *= m_fCurrentScaleMultiplier;

                tHolder.localScale = Vector3.one * scale;
            }

            // Enable or disable holders
            Vector2 tWorldScreenPos = (Vector2)tUIcam.WorldToScreenPoint(tHolder.position);
            // Holders within 65 px of the middle skip the edge test; all others must be at least
            // 130 px from both screen edges or they are deactivated and skipped.
            float xEdge = 130f;
            bool bIsBeingFocused = Mathf.Abs(tWorldScreenPos.x - fScreenMidPointX) <= 65f;
            bool bIsSurroundedByEdges = false;

            // Don't process if object is out of bounds
            if (!bIsBeingFocused)
            {
                bIsSurroundedByEdges = (tWorldScreenPos.x >= xEdge && tWorldScreenPos.x <= (Screen.width - xEdge));

                if (!bIsSurroundedByEdges)
                {
                    tSelectionItem.m_Holder.gameObject.SetActive(false);
                    continue;
                }
            }

            // A holder that passes the edge test is shown only if its screen point lies inside the
            // ScrollRect's rectangle, and its active state is written only when it differs.
            bool bShouldBeEnabled = RectTransformUtility.RectangleContainsScreenPoint(m_ScrollRectRectTransform, tWorldScreenPos, tUIcam);
            if (tSelectionItem.m_Holder.gameObject.activeInHierarchy != bShouldBeEnabled)
            {
                tSelectionItem.m_Holder.gameObject.SetActive(bShouldBeEnabled);

                // A character that becomes visible again gets the idle trigger so it restarts from
                // idle.
                if(bShouldBeEnabled && tSelectionItem.m_Animator != null)
                {
                    if (tSelectionItem.m_Animator != null)
					{
                        tSelectionItem.m_Animator.SetTrigger(ANIM_CHARACTER_IDLE);
					}
                }
            }
        }

        // Refresh the nearest hover item
        RefreshElement(nearest);

        #region Fidgeting

        // Only for characters
        if (m_SelectionType == eSelectionType.CHARACTER)
        {
            // A new nearest character restarts the 1 s wait. Once the wait runs out and the item
            // has an Animator, one of the three fidget triggers fires at random and the wait
            // becomes 8 s, the larger of 8 and 5 times m_fFidgetDelay.
            if (m_nLastNearestIndex != m_nFidgetIndex)
            {
                m_nFidgetIndex = m_nLastNearestIndex;
                m_fFidgetDelayTimer = m_fFidgetDelay;
            }
            else
            {
                m_fFidgetDelayTimer -= Time.deltaTime;

                if (m_fFidgetDelayTimer <= 0f && m_SelectionItems[m_nFidgetIndex].m_Animator != null)
                {
                    if (m_SelectionItems[m_nFidgetIndex].m_Animator != null)
                    {
                        int nTriggerIndex = Random.Range(0, ANIMS_CHARACTER_FIDGET.Length);
                        m_SelectionItems[m_nFidgetIndex].m_Animator.SetTrigger(ANIMS_CHARACTER_FIDGET[nTriggerIndex]);

                        m_fFidgetDelayTimer = Mathf.Max(m_fFidgetDelay * 8f, m_fFidgetDelay * 5f);
                    }
                }
            }
        }

        #endregion
    }

    #region Setup

    /// <summary>
    /// Builds all items once; the m_bIsSetup guard lets both OnAwake and OnEnable call it.
    /// </summary>
    private void Setup()
    {
        if (m_bIsSetup)
        {
            return;
        }

        // Forces inertia and horizontal scrolling on regardless of inspector settings; drag
        // snapping in Update depends on a velocity that decays after release.
        m_ScrollRect.inertia = true;
        m_ScrollRect.horizontal = true;

        // Find selection items
        m_nSelectionCount = GetSelectionTypeCount(m_SelectionType);
        m_SelectionItems = new cSelectionItem[m_nSelectionCount];

        m_ScrollRectRectTransform = m_ScrollRect.GetComponent<RectTransform>();

        RectTransform rtContentHolder = m_ContentHolder.GetComponent<RectTransform>();
        // Example: 5 items with step 200 give a width of 800, the span from the first holder at
        // -400 to the last at 400, so normalized 0 and 1 land on the end items.
        m_fTotalWidth = m_fStepSize * (m_nSelectionCount - 1);
        rtContentHolder.sizeDelta = new Vector2(m_fTotalWidth, rtContentHolder.rect.height);

        for (int i = 0; i < m_nSelectionCount; ++i)
        {
            CreateSelectionObjectInstance(i);
        }

        // The bag is static, so it is filled once and shared by every carousel instance.
        if (m_ScrollSfxBag == null)
        {
            m_ScrollSfxBag = new cShuffleBag<cAudioManager.eSound>();
            m_ScrollSfxBag.Add(cAudioManager.eSound.CHARACTER_SWITCH_1);
            m_ScrollSfxBag.Add(cAudioManager.eSound.CHARACTER_SWITCH_2);
            m_ScrollSfxBag.Add(cAudioManager.eSound.CHARACTER_SWITCH_3);
            m_ScrollSfxBag.Add(cAudioManager.eSound.CHARACTER_SWITCH_4);
        }

        // Replaces bat and ball prices with tweakable values right after creation and refreshes
        // all items.
        UpdateCoinPrices();

        if (m_UnlockEffects != null)
        {
            for (int i = 0, imax = m_UnlockEffects.Length; i < imax; ++i)
            {
                m_UnlockEffects[i].Stop();
            }
        }

        // Set last, so UpdateSoomlaPrices reached during the steps above returns early.
        m_bIsSetup = true;
    }

    /// <summary>
    /// Returns how many selection items there are for selection type
    /// </summary>
	private int GetSelectionTypeCount(eSelectionType type)
    {
        // The count is the length of the owning manager's array; NOT_SET yields -1.
        switch (type)
        {
            case eSelectionType.CHARACTER:
                return cMasterManager.GetInstance().m_CharacterManager.m_Characters.Length;

            case eSelectionType.BAT:
                return cMasterManager.GetInstance().m_CollectionSetManager.m_Bats.Length;

            case eSelectionType.BALL:
                return cMasterManager.GetInstance().m_CollectionSetManager.m_Balls.Length;

            default:
                return -1;
        }
    }

    /// <summary>
    /// Returns the current equipped item
    /// </summary>
	private int GetEquippedSelectionIndex(eSelectionType type)
    {
        // Bat and ball results are clamped to at least 0, so a negative equipped value shows the
        // first item; characters are looked up by the equipped character's m_SoomlaID.
        switch (type)
        {
            case eSelectionType.CHARACTER:
                return cMasterManager.GetInstance().m_CharacterManager.GetCharacterIndexWithSoomlaID(cMasterManager.GetInstance().m_CharacterManager.m_EquippedCharacter.m_SoomlaID);

            case eSelectionType.BAT:
                return Mathf.Max(0, cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBat());

            case eSelectionType.BALL:
                return Mathf.Max(0, cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBall());

            default:
                return -1;
        }
    }

    /// <summary>
    /// Creates the instances for the selection item object
    /// in the hierarchy.
    /// </summary>
    private void CreateSelectionObjectInstance(int i)
    {
        // Centers the row on the content holder: with 5 items and step 200 this is -400, which
        // puts the items at -400, -200, 0, 200 and 400.
        float firstX = (m_fStepSize * (m_nSelectionCount - 1)) / 2 * (-1);

        cSelectionItem tSelectionItem = new cSelectionItem();
        m_SelectionItems[i] = tSelectionItem;

        // Each item gets an empty parent holder that carries its carousel position, scale and
        // active state, while the prefab keeps a reset local transform inside it.
        GameObject container = new GameObject();
        Transform containerTR = container.transform;
        containerTR.SetParent(m_ContentHolder);
        tSelectionItem.m_Holder = containerTR;

        switch (m_SelectionType)
        {
            case eSelectionType.CHARACTER:
                // Characters take their price from the store by m_SoomlaID and use their own
                // locked material.
                cCharacterManager.cCharacterItem tCharacter = cMasterManager.GetInstance().m_CharacterManager.m_Characters[i];

                tSelectionItem.m_SoomlaID = tCharacter.m_SoomlaID;
                tSelectionItem.m_DisplayPrice = cMasterManager.GetInstance().m_StoreManager.GetItemCost(tCharacter.m_SoomlaID);

                tSelectionItem.m_DisplayName = cMasterManager.GetInstance().m_CharacterManager.GetCharacterName(i);
                tSelectionItem.m_bUnlocked = tCharacter.m_Unlocked;
                tSelectionItem.m_Theme = tCharacter.m_Theme;

                tSelectionItem.m_bCoinDoubler = false;
                tSelectionItem.m_bStarDoubler = false;

                // Create prefab and set 3D space positions
                GameObject characterPrefab = Instantiate(tCharacter.m_CharacterPrefab, tSelectionItem.m_Holder);
                tSelectionItem.m_Object = characterPrefab;

                // Setup animations and renderer
                Renderer tRenderer = characterPrefab.GetComponent<cCharacterSetup>().m_Renderer;
                cGlobalData.OptimizeRenderer(tRenderer, true);
                tSelectionItem.m_Renderer = tRenderer;

                tSelectionItem.m_OriginalMaterial = new Material[] { tCharacter.m_Material };
                tSelectionItem.m_LockedMaterial = tCharacter.m_LockedMaterial;
                ApplyCorrectMaterials(tSelectionItem);

                // The holder sits at z -200 in content space and is turned 180 degrees about Y;
                // bats also get -150 about Z.
                containerTR.localPosition = new Vector3((firstX + m_fStepSize * i), m_fVerticalOffset, -200f);
                containerTR.localEulerAngles = new Vector3(0f, 180f, 0f);
                containerTR.localScale = new Vector3(1f, 1f, 1f) * m_nSmallScale;

                // Sanitize localpos
                characterPrefab.transform.localPosition = new Vector3(0f, 0f, 0f);
                characterPrefab.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                characterPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

                cGlobalData.SetLayerRecursively(containerTR, cGlobalData.Layer_UI);
                break;

            case eSelectionType.BAT:
                cCollectionSetManager.cBatBall tbatSet = cMasterManager.GetInstance().m_CollectionSetManager.m_Bats[i];

                // Create prefab and set 3D space positions
                GameObject batPrefab = Instantiate(tbatSet.m_Prefab, tSelectionItem.m_Holder);
                tSelectionItem.m_Object = batPrefab;
                tSelectionItem.m_Theme = tbatSet.m_Theme;

                containerTR.localPosition = new Vector3((firstX + m_fStepSize * i), m_fVerticalOffset, -200f);
                containerTR.localEulerAngles = new Vector3(0f, 180f, -150f);
                containerTR.localScale = Vector3.one * m_nSmallScale;

                batPrefab.transform.localPosition = new Vector3(0f, 0f, 0f);
                batPrefab.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                batPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

                cGlobalData.SetLayerRecursively(containerTR, cGlobalData.Layer_UI);

                tSelectionItem.m_DisplayName = tbatSet.m_Name;
                tSelectionItem.m_PriceValue = tbatSet.m_nPrice;

                tSelectionItem.m_bCoinDoubler = tbatSet.m_bCoinDoubler;
                tSelectionItem.m_bStarDoubler = tbatSet.m_bStarDoubler;
                
                // Doubler bats map to fixed store IDs and show the store's cost. Plain bats get an
                // empty ID and show their numeric price, and that empty ID later makes
                // IsItemUnlocked check save-data ownership instead of the store balance.
                if (tSelectionItem.m_bCoinDoubler)
                {
                    tSelectionItem.m_SoomlaID = "baseball_bat_golden";
                    tSelectionItem.m_DisplayPrice = cMasterManager.GetInstance().m_StoreManager.GetItemCost(tSelectionItem.m_SoomlaID);
                }
                else if (tSelectionItem.m_bStarDoubler)
                {
                    tSelectionItem.m_SoomlaID = "baseball_bat_freedom";
                    tSelectionItem.m_DisplayPrice = cMasterManager.GetInstance().m_StoreManager.GetItemCost(tSelectionItem.m_SoomlaID);
                }
                else
                {
                    tSelectionItem.m_SoomlaID = string.Empty;
                    tSelectionItem.m_DisplayPrice = tSelectionItem.m_PriceValue.ToString();
                }

                // Must come after m_SoomlaID is assigned, because the BAT branch of IsItemUnlocked
                // reads it from this item.
                tSelectionItem.m_bUnlocked = IsItemUnlocked(i);

                Renderer tRendererB = batPrefab.GetComponent<Renderer>();
                cGlobalData.OptimizeRenderer(tRendererB, true);
                tSelectionItem.m_Renderer = tRendererB;

                // Only the bat's first material is kept as its unlocked look;
                // ApplyCorrectMaterials swaps between it and the locked material.
                tSelectionItem.m_OriginalMaterial = new Material[] { tRendererB.material };
                // A per-set locked material takes priority over the shared m_LockedMaterial.
                tSelectionItem.m_LockedMaterial = (tbatSet.m_UniqueLockedMaterial == null)? m_LockedMaterial : tbatSet.m_UniqueLockedMaterial;
                ApplyCorrectMaterials(tSelectionItem);
                break;

            case eSelectionType.BALL:
                cCollectionSetManager.cBatBall tballSet = cMasterManager.GetInstance().m_CollectionSetManager.m_Balls[i];

                // Create prefab and set 3D space positions
                GameObject ballPrefab = Instantiate(tballSet.m_Prefab, tSelectionItem.m_Holder);
                tSelectionItem.m_Object = ballPrefab;
                tSelectionItem.m_Theme = tballSet.m_Theme;

                containerTR.localPosition = new Vector3((firstX + m_fStepSize * i), m_fVerticalOffset, -200f);
                containerTR.localEulerAngles = new Vector3(0f, 180f, 0f);
                containerTR.localScale = Vector3.one * m_nSmallScale;

                // Balls are lifted 0.075 and tilted inside their holder rather than reset to zero
                // like characters and bats.
                ballPrefab.transform.localPosition = new Vector3(0f, 0.075f, 0f);
                ballPrefab.transform.localEulerAngles = new Vector3(-15f, 165f, 0f);
                ballPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

                cGlobalData.SetLayerRecursively(containerTR, cGlobalData.Layer_UI);

                tSelectionItem.m_DisplayName = tballSet.m_Name;
                tSelectionItem.m_PriceValue = tballSet.m_nPrice;
                tSelectionItem.m_DisplayPrice = tSelectionItem.m_PriceValue.ToString();
                tSelectionItem.m_bUnlocked = IsItemUnlocked(i);

                tSelectionItem.m_bCoinDoubler = tballSet.m_bCoinDoubler;
                tSelectionItem.m_bStarDoubler = tballSet.m_bStarDoubler;

                // Uses the first Renderer found among the children, inactive ones included, and
                // keeps its whole materials array as the unlocked look.
                Renderer tRendererBa = ballPrefab.GetComponentInChildren<Renderer>(true);
                cGlobalData.OptimizeRenderer(tRendererBa, true);
                tSelectionItem.m_Renderer = tRendererBa;

                tSelectionItem.m_OriginalMaterial = tRendererBa.materials;
                tSelectionItem.m_LockedMaterial = (tballSet.m_UniqueLockedMaterial == null) ? m_LockedMaterial : tballSet.m_UniqueLockedMaterial;
                ApplyCorrectMaterials(tSelectionItem);
                break;
        }

        // Find all the line renderers and disable them
        if (m_bDisableLineRenderers)
        {
            LineRenderer[] LineRenderers = tSelectionItem.m_Holder.GetComponentsInChildren<LineRenderer>(true);
            int imax = LineRenderers.Length;
            for (int j = 0; j < imax; ++j)
            {
                LineRenderers[j].enabled = false;
            }

            // Find all the cTrails renderers and disable them
            cTrail[] Trails = tSelectionItem.m_Holder.GetComponentsInChildren<cTrail>(true);
            imax = Trails.Length;
            for (int j = 0; j < imax; ++j)
            {
                Trails[j].enabled = false;
            }
        }

        // Turn off all the particle effects
        if (!IsItemUnlocked(i) || m_bDisableParticleEffects)
        {
            // Particles are collected only here, so m_Particles stays null for items that start
            // unlocked while effects are allowed; RefreshElement can switch particles on later
            // only if they were stored here.
            ParticleSystem[] Particles = tSelectionItem.m_Holder.GetComponentsInChildren<ParticleSystem>(true);
            if (Particles != null && Particles.Length > 0)
            {
                for (int j = 0, imax = Particles.Length; j < imax; ++j)
                {
                    Particles[j].Stop();
                    Particles[j].gameObject.SetActive(false);
                }

                tSelectionItem.m_Particles = Particles;
            }
        }

        // Rotation script
        if (m_nRotationSpeed != 0)
        {
            // Added to the prefab object rather than the holder, so the spin happens inside the
            // scaled holder.
            tSelectionItem.m_RotationScript = tSelectionItem.m_Object.AddComponent<cRotateLocally>();
            tSelectionItem.m_RotationScript.m_EulerAnglePerSecond = new Vector3(0f, m_nRotationSpeed, 0f);
        }
    }

	/// <summary>
	/// Jumps straight to the index's normalized position, e.g. index 2 of 5 gives 2 / 4 = 0.5;
	/// indices out of range, including -1, change nothing. Marking the snap as started keeps Update
	/// from snapping right afterwards.
	/// </summary>
	private void SetScrollIndex(int index)
    {
        if (index >= 0 && index < m_nSelectionCount)
        {
            m_nTargetIndex = index;

            if (m_nTargetIndex == 0)
            {
                m_ScrollRect.horizontalNormalizedPosition = 0;
            }
            else if (m_nTargetIndex == m_nSelectionCount - 1)
            {
                m_ScrollRect.horizontalNormalizedPosition = 1;
            }
            else
            {
                float pos = ((float)m_nTargetIndex / ((float)(m_nSelectionCount - 1)));
                m_ScrollRect.horizontalNormalizedPosition = pos;
            }

            m_bLerpH = false;
            m_bDragInit = true;
            m_bStartedSnap = true;
        }
    }

	//Continuous scroll
	private void ScrollToIndex(int index)
    {
        // Uses the same target math as SetScrollIndex but hands the value to Update's lerp.
        // Clearing m_bStartedSnap with m_bDragInit set lets Update run StartSnap once the lerp
        // ends and velocity is low, which settles on the nearest item.
        if (index >= 0 && index < m_nSelectionCount)
        {
            m_nTargetIndex = index;

            if (m_nTargetIndex == 0)
            {
                m_fTargetH = 0;
            }
            else if (m_nTargetIndex == m_nSelectionCount - 1)
            {
                m_fTargetH = 1;
            }
            else
            {
                m_fTargetH = ((float)m_nTargetIndex / ((float)(m_nSelectionCount - 1)));
            }

            m_bLerpH = true;
            m_bDragInit = true;
            m_bStartedSnap = false;
        }
    }

    #endregion

    #region Nav

    /// <summary>
    /// Steps toward the higher index with a lerp and reports this carousel's focus to the select
    /// screen.
    /// </summary>
    public void MoveToNextCharacter()
    {
        ScrollToNeighbour(false);
        m_CharacterSelectionScreen.SetScrollRectFocus(m_SelectionType);
    }

    public void MoveToPreviousCharacter()
    {
        ScrollToNeighbour(true);
        m_CharacterSelectionScreen.SetScrollRectFocus(m_SelectionType);
    }

    // #START - PC only, called by buttons pointer down and pointer up events

    // PC only
    public void MoveToNextCharacter_PointerDown()
    {
        // Does nothing while the coin animation plays; otherwise scrolls once now and records the
        // hold so Update repeats the step.
        if (m_bCoinAnimPlaying)
        {
            return;
        }

        m_nScrollArrowButtonHeldDown = 0;
        m_fScrollArrowTimer = 0f;

        ScrollToNeighbour(false);
        m_CharacterSelectionScreen.SetScrollRectFocus(m_SelectionType);
    }

    // PC only
    public void MoveToNextCharacter_PointerUp()
    {
        // Like the pointer-down handler, does nothing while m_bCoinAnimPlaying is set; otherwise
        // it ends the hold and resets the repeat timer.
        if (m_bCoinAnimPlaying)
        {
            return;
        }

        m_nScrollArrowButtonHeldDown = -1;
        m_fScrollArrowTimer = 0f;
    }

    // PC only
    public void MoveToPreviousCharacter_PointerDown()
    {
        if (m_bCoinAnimPlaying)
        {
            return;
        }

        m_nScrollArrowButtonHeldDown = 1;
        m_fScrollArrowTimer = 0f;

        ScrollToNeighbour(true);
        m_CharacterSelectionScreen.SetScrollRectFocus(m_SelectionType);
    }

    // PC only
    public void MoveToPreviousCharacter_PointerUp()
    {
        if (m_bCoinAnimPlaying)
        {
            return;
        }

        m_nScrollArrowButtonHeldDown = -1;
        m_fScrollArrowTimer = 0f;
    }

    // #END - PC only, called by buttons pointer down and pointer up events

    void ScrollToNeighbour(bool bLeft)
    {
        // Moves m_nTargetIndex one step unless it is already at an end, then ScrollToIndex
        // recomputes the target and starts the lerp; at an end the index stays the same and the
        // lerp restarts toward the current item.
        if (bLeft)
        {
            if (m_nTargetIndex > 0)
            {
                --m_nTargetIndex;
                m_fTargetH = ((float)m_nTargetIndex) / ((float)(m_nSelectionCount - 1));
                m_bLerpH = true;
                // Clearing the forced index stops Update from pinning the view back to the old
                // position.
                m_nForceIndex = -1;
            }
        }
        else
        {
            if (m_nTargetIndex < m_nSelectionCount - 1)
            {
                ++m_nTargetIndex;
                m_fTargetH = ((float)m_nTargetIndex) / ((float)(m_nSelectionCount - 1));
                m_bLerpH = true;
                m_nForceIndex = -1;
            }
        }

        ScrollToIndex(m_nTargetIndex);
    }

    /// <summary>
    /// Updates the visuals of the current item
    /// </summary>
    public void RefreshElement(int index)
    {
        // Called every frame for the nearest item and for all items on enable and after price
        // updates. The unlock state cached on the item is compared with a fresh check, and
        // ReevaluateItem at the end stores the new state, so it must stay last for the change
        // checks here to see the difference.
        cSelectionItem tSelectionItem = m_SelectionItems[index];

        bool bOldUnlockState = tSelectionItem.m_bUnlocked;

        bool bIsUnlocked = IsItemUnlocked(index);

        if (m_LeftButton != null)
        {
            // The arrows grey out at the first or last item and while the coin animation plays.
            m_LeftButton.interactable = index > 0 && !m_bCoinAnimPlaying;
        }

        if (m_RightButton != null)
        {
            m_RightButton.interactable = index < m_nSelectionCount - 1 && !m_bCoinAnimPlaying;
        }

		if (m_ItemNameText != null)
		{

            m_ItemNameText.SetText(tSelectionItem.m_DisplayName);

            // The theme styling from the character style lookup is applied to the name for every
            // item type.
            cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.SetTextUGUITheme(m_ItemNameText, tSelectionItem.m_Theme);
        }

        if (m_PriceText != null)
        {
            for (int i = 0; i < m_PriceText.Length; ++i)
            {
                m_PriceText[i].SetText(tSelectionItem.m_DisplayPrice);
            }
        }

        // Display left/right button
        if (!bIsUnlocked)
        {
            // Locked characters are bought only with real money and locked balls only with coins.
            // Locked bats use real money when they are coin or star doublers and coins otherwise.
            // Unlocked items hide both buttons.
            bool bHasCoinBuyButton = false;
            bool bHasRealMoneyBuyButton = false;

            switch (m_SelectionType)
            {
                case eSelectionType.CHARACTER:
                    bHasRealMoneyBuyButton = true;
                    bHasCoinBuyButton = false;
                    break;
                case eSelectionType.BALL:
                    bHasCoinBuyButton = true;
                    bHasRealMoneyBuyButton = false;
                    break;
                case eSelectionType.BAT:
                    // The if chain below sets the same two flags again and also fills
                    // m_BatInfoText.
                    bHasRealMoneyBuyButton = tSelectionItem.m_bCoinDoubler || tSelectionItem.m_bStarDoubler;
                    bHasCoinBuyButton = !tSelectionItem.m_bCoinDoubler && !tSelectionItem.m_bStarDoubler;

                    if (tSelectionItem.m_bCoinDoubler)
                    {
                        bHasRealMoneyBuyButton = true;
                        bHasCoinBuyButton = false;

                        m_BatInfoText.SetText(ScriptLocalization.UI_SelectScreen.CoinDoublerDescription);
                    }
                    else if (tSelectionItem.m_bStarDoubler)
                    {
                        bHasRealMoneyBuyButton = true;
                        bHasCoinBuyButton = false;

                        m_BatInfoText.SetText(ScriptLocalization.UI_SelectScreen.StarDoubler);
                    }
                    else
                    {
                        bHasRealMoneyBuyButton = false;
                        bHasCoinBuyButton = true;

                        m_BatInfoText.SetText(string.Empty);
                    }

                    break;
            }

            if (m_PurchaseWithRealMoneyButton != null)
            {
                m_PurchaseWithRealMoneyButton.gameObject.SetActive(bHasRealMoneyBuyButton);
            }

            if (m_PurchaseWithCoinsButton != null)
            {
                m_PurchaseWithCoinsButton.gameObject.SetActive(bHasCoinBuyButton);
            }
        }
        else
        {
            if (m_PurchaseWithRealMoneyButton != null)
            {
                m_PurchaseWithRealMoneyButton.gameObject.SetActive(false);
            }

            if (m_PurchaseWithCoinsButton != null)
            {
                m_PurchaseWithCoinsButton.gameObject.SetActive(false);
            }
        }

        // Enable and disable particle system
        if(bOldUnlockState != bIsUnlocked)
        {
            // Runs only on the call where the cached state and the live check differ; item
            // particles follow the new state, while the shared unlock effects play whichever way
            // the state changed.
            if (!m_bDisableParticleEffects && tSelectionItem.m_Particles != null)
            {
                for (int i = 0, imax = tSelectionItem.m_Particles.Length; i < imax; ++i)
                {
                    if (bIsUnlocked)
                    {
                        tSelectionItem.m_Particles[i].gameObject.SetActive(true);
                        tSelectionItem.m_Particles[i].Play();
                    }
                    else
                    {
                        tSelectionItem.m_Particles[i].Stop();
                        tSelectionItem.m_Particles[i].gameObject.SetActive(false);
                    }
                }

                
            }

            // Play unlock effects
            if (m_UnlockEffects != null)
            {
                for (int i = 0, imax = m_UnlockEffects.Length; i < imax; ++i)
                {
                    m_UnlockEffects[i].Play();
                }
            }
        }

        if (m_ItemCountText != null)
        {
            if (bIsUnlocked)
            {
                // Example: the third of five items, when unlocked, shows "3/5".
                m_ItemCountText.SetText("{0}/{1}", index + 1, m_nSelectionCount);
            }
            else
            {
                m_ItemCountText.SetText(string.Empty);
            }
        }

        ReevaluateItem(index);
    }

    private void RefreshAllElements()
    {
        for (int i = 0; i < m_nSelectionCount; ++i) 
        {
            RefreshElement(i);
        }
    }

    private int FindNearest()
    {
        // Each holder's local X over m_fTotalWidth runs from -0.5 to 0.5; subtracting the first
        // item's -0.5 maps item i to i / (count - 1). With 5 items, position 0.55 is 0.05 from
        // item 2 at 0.5 and 0.2 from item 3 at 0.75, so item 2 wins; ties keep the lower index,
        // since only a strictly smaller difference replaces it.
        float current = m_ScrollRect.horizontalNormalizedPosition;
        float firstPosPct = GetSelectionItemPositionPercentage(0);

        float closestValue = float.PositiveInfinity;
        int closestIndex = 0;

        for (int i = 0; i < m_nSelectionCount; ++i)
        {
            float diff = Mathf.Abs(GetSelectionItemPositionPercentage(i) - firstPosPct - current);
            if (diff < closestValue)
            {
                closestValue = diff;
                closestIndex = i;
            }
        }

        return closestIndex;
    }

    private float GetSelectionItemPositionPercentage(int index)
    {
        return m_SelectionItems[index].m_Holder.transform.localPosition.x / m_fTotalWidth;
    }

    /// <summary>
    /// Chooses the item to settle on after a drag slows and starts the lerp toward it; a negative
    /// velocity.x means the content is moving left, toward higher indices.
    /// </summary>
    private void StartSnap()
    {
        // We need to find the index of the nearest cell to our current
        // scroll position
        m_nTargetIndex = FindNearest();

        // When we try to drag between menu items, we return to the start of the drag
        if (m_nTargetIndex == m_nDragStartNearest)
        {
            // If we are dragging left or right, lets go to the next item in that direction.
            if (m_ScrollRect.velocity.x < 0f)
            {
                // Pushes one item in the drag direction, clamped to the ends below; a velocity
                // between 0 and 1 pushes nothing.
                m_nTargetIndex = m_nDragStartNearest + 1;
            }
            else if (m_ScrollRect.velocity.x > 1f)
            {
                m_nTargetIndex = m_nDragStartNearest - 1;
            }

            // Clamp ensure that was pressed to the right side on the last menu item, 
            // the Target Index does not go out of bounds.
            m_nTargetIndex = Mathf.Clamp(m_nTargetIndex, 0, m_nSelectionCount - 1);

            // Refresh the focus box when we pan it manually
            RefreshElement(m_nTargetIndex);
        }
        else
        {
            // Example with 5 items: one step is 0.25 normalized, so the margin is 0.0625. With
            // nearest item 2 at 0.5, position 0.57 and leftward velocity, 0.5 < 0.5075, so the
            // target moves on to 3.
            float nearestPos = ((float)m_nTargetIndex) / ((float)(m_nSelectionCount - 1));

            // Selection percentage
            float selectionPercentage = 1f / (m_nSelectionCount - 1);
            selectionPercentage *= 0.25f;

            // This means the user dragged past the item he was trying to get to
            if (m_ScrollRect.velocity.x < 0f)
            {
                if (nearestPos < m_ScrollRect.horizontalNormalizedPosition - selectionPercentage)
                {
                    ++m_nTargetIndex;
                }
            }
            else if(m_ScrollRect.velocity.x > 1f)
            {
                if (nearestPos > m_ScrollRect.horizontalNormalizedPosition + selectionPercentage)
                {
                    --m_nTargetIndex;
                }
            }
        }

        //Only start lerping h if scroll is possible
        if (m_ScrollRect.horizontal && m_ScrollRect.horizontalNormalizedPosition > 0f && m_ScrollRect.horizontalNormalizedPosition < 1f)
        {
            // The lerp starts only when horizontal scrolling is allowed, which SetCoinAnimPlaying
            // can turn off, and the view is not at an end; otherwise only the target index
            // changes.
            m_fTargetH = ((float)m_nTargetIndex) / ((float)(m_nSelectionCount - 1));
            m_bLerpH = true;
        }

        // Marks the snap as done so Update does not run StartSnap again until the next drag or
        // ScrollToIndex.
        m_bStartedSnap = true;
    }

    public void DragEnd()
    {
        // Arms Update's snap check; OnDrag has already cleared m_bStartedSnap during the drag.
        m_bDragInit = true;
    }

    public void OnDrag()
    {
        // The first call after DragEnd or a scroll records the starting item and notifies the
        // screen. Every call cancels any lerp, pending snap and forced index, so the drag alone
        // moves the view.
        if (m_bDragInit)
        {
            m_nDragStartNearest = FindNearest();
            m_bDragInit = false;
            m_CharacterSelectionScreen.SetScrollRectFocus(m_SelectionType);
        }

        m_bLerpH = false;
        m_bStartedSnap = false;
        m_nForceIndex = -1;
    }

    /// <returns>-1 on failure, otherwise a selection index</returns>
    public int GetSelectedIndex()
	{
        return m_nTargetIndex;
    }

    public cSelectionItem GetItem(int index)
    {
        // Returns null instead of throwing for indices outside 0 to count - 1.
        if (index < 0 || index >= m_nSelectionCount)
        {
            return null;
        }

        return m_SelectionItems[index];
    }
    
    private void ReevaluateAllItems()
    {
        for(int i = 0; i < m_nSelectionCount; ++i)
        {
            ReevaluateItem(i);
        }
    }

    private void ReevaluateItem(int index)
    {
        // Stores the live unlock state and swaps materials only when it changed, so the per-frame
        // refresh does not reassign materials.
        cSelectionItem tSelectionItem = m_SelectionItems[index];
        bool oldUnlockState = tSelectionItem.m_bUnlocked;
        bool newUnlockState = IsItemUnlocked(index);
        tSelectionItem.m_bUnlocked = newUnlockState;

        if (oldUnlockState != tSelectionItem.m_bUnlocked)
        {
            ApplyCorrectMaterials(tSelectionItem);
        }
    }

    private bool IsItemUnlocked(int index)
    {
        // Characters read the manager flag. Bats with an empty ID read save-data ownership, while
        // store bats count as unlocked when their store balance is above 0. Balls read save-data
        // ownership. NOT_SET is never unlocked.
        switch (m_SelectionType)
        {
            case eSelectionType.CHARACTER:
                return cMasterManager.GetInstance().m_CharacterManager.m_Characters[index].m_Unlocked;

            case eSelectionType.BAT:
                cSelectionItem SelectionItem = m_SelectionItems[index];
                if (string.IsNullOrEmpty(SelectionItem.m_SoomlaID))
                {
                    return cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsBatOwned(index);
                }
                else
                {
                    bool bBat = cMasterManager.GetInstance().m_StoreManager.GetItemBalance(SelectionItem.m_SoomlaID) > 0;
                    return bBat;
                }

            case eSelectionType.BALL:
                return cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsBallOwned(index);
        }

        return false;
    }

    public void KeepCurrentViewIndexForReturningFromCharacterUnlockScreen()
    {
        // Stores the currently nearest item so the next OnEnable returns the view there instead of
        // to the equipped item.
        m_nFromCharacterUnlockedScreenIndex = m_nLastNearestIndex;
    }

    #endregion

    #region Materials

    /// <summary>
    /// Switches the item's renderer between its original materials and its locked material
    /// according to the cached m_bUnlocked, so callers must update that flag first.
    /// </summary>
    void ApplyCorrectMaterials(cSelectionItem item)
    {
        if (item == null)
        {
            return;
        }

        bool isUnlocked = item.m_bUnlocked;
        // Read before any swap, so it reflects the renderer's current slot count.
        int matLength = item.m_Renderer.materials.Length;

        if (isUnlocked)
        {
            item.m_Renderer.materials = item.m_OriginalMaterial;

            // The bat whose display name is "#Grabber" also has every child renderer, inactive
            // ones included, set to its first original material, or to the locked material in the
            // branch below.
            if (m_SelectionType == eSelectionType.BAT && item.m_DisplayName.Equals("#Grabber"))
            {
                Renderer[] childrenRenderers = item.m_Holder.GetComponentsInChildren<Renderer>(true);

                foreach (Renderer child in childrenRenderers)
                {
                    child.material = item.m_OriginalMaterial[0];
                }
            }
        }
        else
        {
            if (matLength == 1)
            {
                item.m_Renderer.material = item.m_LockedMaterial;
            }
            else if (matLength > 1)
            {
                // Renderers with more than one slot get a two-slot locked array whatever their
                // original count.
                item.m_Renderer.materials = new Material[] { item.m_LockedMaterial, item.m_LockedMaterial };
            }

            if (m_SelectionType == eSelectionType.BAT && item.m_DisplayName.Equals("#Grabber"))
            {
                Renderer[] childrenRenderers = item.m_Holder.GetComponentsInChildren<Renderer>(true);

                foreach (Renderer child in childrenRenderers)
                {
                    child.material = item.m_LockedMaterial;
                }
            }
        }
    }

    #endregion

    #region Focus

    public void OnFocus()
    {
        m_bIsFocussed = true;
        // Starting from the time left on the opposite transition keeps the multiplier continuous:
        // with duration 0.4 and 0.1 s left of an unfocus (multiplier 1.125), the focus timer
        // becomes 0.3 and also starts at 1.125. After a finished transition the timer is 0, so the
        // full duration is used.
        m_fFocusScaleTimer = m_fFocusScaleDuration - m_fFocusScaleTimer;
    }

    public void OnUnfocus()
    {
        m_bIsFocussed = false;
        m_fFocusScaleTimer = m_fFocusScaleDuration - m_fFocusScaleTimer;
    }

    #endregion

    #region Unlock

    public void ReturnToEquippedItem()
    {
        // Unlike GetEquippedSelectionIndex, the results are not clamped, so a negative equipped
        // value makes ScrollToIndex leave the view where it is; a valid index lerps to that item.
        int targetIndex = 0;

        switch(m_SelectionType)
        {
            case eSelectionType.CHARACTER:
                targetIndex = cMasterManager.GetInstance().m_CharacterManager.GetEquippedCharacterIndex();
                break;
            case eSelectionType.BAT:
                targetIndex = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBat();
                break;
            case eSelectionType.BALL:
                targetIndex = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBall();
                break;
        }

        ScrollToIndex(targetIndex);
    }

    public bool GetIsScrolling()
    {
        // True while the item nearest the view differs from the target, that is, during a lerp or
        // snap toward another item.
        return m_nLastNearestIndex != m_nTargetIndex;
    }

    #endregion

    #region Coins

    public void SetCoinAnimPlaying(bool bPlaying)
    {
        // Locks the purchase buttons, arrows and dragging for the duration of the animation;
        // because RefreshElement runs every frame, m_bCoinAnimPlaying is also what keeps the
        // arrows locked there.
        bool bCanBuy = !bPlaying;

        if(m_PurchaseWithCoinsButton != null)
        {
            m_PurchaseWithCoinsButton.interactable = bCanBuy;
        }

        if (m_PurchaseWithRealMoneyButton != null)
        {
            m_PurchaseWithRealMoneyButton.interactable = bCanBuy;
        }

        m_LeftButton.interactable = bCanBuy;
        m_RightButton.interactable = bCanBuy;

        // Turning horizontal off also stops StartSnap from starting a lerp until it is turned back
        // on.
        m_ScrollRect.horizontal = bCanBuy;

        m_bCoinAnimPlaying = bPlaying;
    }

    public void UpdateCoinPrices()
    {
        // Prices come from tweakables looked up by m_DisplayName; carousels of other types change
        // nothing and skip the refresh.
        cTweakablesManager tTweakables = cMasterManager.GetInstance().m_TweakablesManager;

        cSelectionItem tItem = null;
        int imax = m_SelectionItems.Length;

        if (m_SelectionType == eSelectionType.BALL)
        {
            for (int i = 0; i < imax; ++i)
            {
                tItem = m_SelectionItems[i];

                // Balls are created with an empty ID, so each of them takes the tweakable price.
                if(string.IsNullOrEmpty(tItem.m_SoomlaID))
                {
                    tItem.m_PriceValue = tTweakables.GetBallPrice(tItem.m_DisplayName);
                    tItem.m_DisplayPrice = tItem.m_PriceValue.ToString();
                }
            }

            RefreshAllElements();
        }
        else if(m_SelectionType == eSelectionType.BAT)
        {
            for (int i = 0; i < imax; ++i)
            {
                tItem = m_SelectionItems[i];
                // m_PriceValue is updated for every bat, including store-priced doublers.
                tItem.m_PriceValue = tTweakables.GetBatPrice(tItem.m_DisplayName);
                // Store-priced bats keep the store's price on their label.
                if (string.IsNullOrEmpty(tItem.m_SoomlaID))
                {
                    tItem.m_DisplayPrice = tItem.m_PriceValue.ToString();
                }
            }

            RefreshAllElements();
        }
    }

    /// <summary>
    /// Updates the price of ball/bat/character with soomla's dynamic value
    /// </summary>
    public void UpdateSoomlaPrices()
    {
        // Returns before Setup. After Setup, characters take every display price from the store,
        // bats only those with a store ID, and balls none. The selected item is then refreshed so
        // its labels update.
        if (!m_bIsSetup)
        {
            return;
        }

        cFatStoreManager tStore = cMasterManager.GetInstance().m_StoreManager;

        cSelectionItem tItem = null;
        int i, imax;

        if (m_SelectionType == eSelectionType.CHARACTER)
        {
            for (i = 0; i < m_nSelectionCount; ++i)
            {
                tItem = m_SelectionItems[i];
                tItem.m_DisplayPrice = tStore.GetItemCost(tItem.m_SoomlaID);
            }
        }
        else if (m_SelectionType == eSelectionType.BAT)
        {
            for (i = 0; i < m_nSelectionCount; ++i)
            {
                tItem = m_SelectionItems[i];
                if (!string.IsNullOrEmpty(tItem.m_SoomlaID))
                {
                    tItem.m_DisplayPrice = tStore.GetItemCost(tItem.m_SoomlaID);
                }
            }
        }

        int selectedIndex = GetSelectedIndex();
        if (selectedIndex >= 0 && selectedIndex < m_nSelectionCount)
        {
            RefreshElement(selectedIndex);
        }
    }

    public Transform GetSelectedItemCoinTarget()
    {
        // When m_UnlockEffects is assigned, the target is the parent of its first effect;
        // otherwise it is the holder of the selected item.
        if (m_UnlockEffects != null)
        {
            return m_UnlockEffects[0].transform.parent.transform;
        }

        int index = GetSelectedIndex();

        return m_SelectionItems[index].m_Holder.transform;
    }

    #endregion

    #region Public data

    /// <summary>
    /// NOT_SET is the default of m_SelectionType, and every switch in this class treats it as
    /// having no items or unlocks.
    /// </summary>
    public enum eSelectionType
    {
        NOT_SET,
        CHARACTER,
        BAT,
        BALL
    }

    /// <summary>
    /// Per-item state built in CreateSelectionObjectInstance; m_bUnlocked caches the last unlock
    /// check so RefreshElement and ReevaluateItem can detect changes.
    /// </summary>
    public class cSelectionItem
    {
        // DisplayName comes from Soomla's name field. Should be the same as localised names.
        public cCollectionSetManager.eCollectionSet m_Theme = cCollectionSetManager.eCollectionSet.NOT_SET;
        public bool m_bUnlocked = true;
        public string m_SoomlaID = string.Empty;
        public string m_DisplayName = string.Empty;
        public string m_DisplayPrice = string.Empty;

        /// <summary>
        /// Characters never set it here, so it keeps 100; bats and balls overwrite it with their
        /// set price and then with the tweakable price.
        /// </summary>
        public int m_PriceValue = 100;

        /// <summary>
        /// The empty parent created per item, which carries its carousel position, scale and active
        /// state; m_Object is the prefab instance inside it.
        /// </summary>
        public Transform m_Holder = null;

        public GameObject m_Object = null;
        public Animator m_Animator = null;

        /// <summary>
        /// The unlocked-look materials that ApplyCorrectMaterials restores.
        /// </summary>
        public Material[] m_OriginalMaterial = null;
        public Material m_LockedMaterial = null;

        public bool m_bCoinDoubler = false;
        public bool m_bStarDoubler = false;

        public  cRotateLocally m_RotationScript = null;

        public Renderer m_Renderer = null;
        /// <summary>
        /// Filled only when particles were switched off at creation; otherwise it stays null and
        /// RefreshElement leaves particles alone.
        /// </summary>
        public ParticleSystem[] m_Particles = null;
    }

    #endregion

    #region BatchingForSfx

    /// <summary>
    /// Static, so the four switch sounds are added once and shared by every carousel instance.
    /// </summary>
    static cShuffleBag<cAudioManager.eSound> m_ScrollSfxBag = null;

    #endregion
}
