using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A screen whose content sits under its first child. Buttons and sliders stay non-interactable
/// from Awake until a transition-in completes.
/// </summary>
public class cPage : MonoBehaviour
{
    public enum ePage
    {
        NOT_SET,
        VIDEO_LOADING_SCREEN,
        REMOVE_ADS_SCREEN,
        TITLE_SCREEN,
        TRANSITION_SCREEN,
        SETTINGS_SCREEN,
        CREDITS_SCREEN,
        FREE_GIFT_SCREEN,
        GAMEPLAY_SCREEN,
        LOCKER_SCREEN,
        RESULTS_SCREEN,
        CONTINUE_SCREEN,
        ADS_PAGE,
        GAME_OVER_SCREEN,
        FRAMERATE_OVERALL_SCREEN,
        RATE_ME_SCREEN,
        CHARACTER_SELECT_SCREEN,
        DISABLE_ADS_SCREEN,
        ELNEREX_MESSAGE_SCREEN,
        CHARACTER_WON_SCREEN,
        FREE_GEMS_SCREEN,
        COLLECTIONS_SCREEN,
        COUNTDOWN_SCREEN,
        LOCKER_KEY_SCREEN,
        PAINT_SPLAT,
        COIN_SCREEN,
        CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN,
        CRACK_SCREEN,
        GAME_EFFECTS_SCREEN,
        GOOGLE_SETTINGS,
        APPLE_SETTINGS,
        ALLOW_NOTIFICATIONS_SCREEN,
        REMOVE_ADS_PURCHASE_SCREEN,
        BASEBALL_TUTORIAL_SCREEN,
        CHARACTER_SELECT_TUTORIAL_SCREEN,
        COLLECTION_SET_TUTORIAL_SCREEN,
        TITLE_TUTORIAL_SCREEN,
        PURCHASE_IN_PROGRESS_SCREEN,
    }

    /// <summary>
    /// Awake registers the page under this value, so it must already hold the right page before
    /// Awake runs.
    /// </summary>
    [HideInInspector]
    public ePage m_Page;
    GameObject m_PageObject;

    // Animations
    public RuntimeAnimatorController m_AnimatorController;
    Animator m_Animator; // From the controller
    bool m_bIsTransitioningIN;
    bool m_bIsTransitioningOUT;
    /// <summary>
    /// These names must match trigger parameters in the animator controller.
    /// </summary>
    int m_TransitionInTrigger = Animator.StringToHash("TransitionIn");
    int m_TransitionOutTrigger = Animator.StringToHash("TransitionOut");
    List<Animation> m_Animations = new List<Animation>();

    // Game management
    int m_nShownCount;

    // Text refernce
    List<cTextUpdater> m_TextToUpdate = new List<cTextUpdater>();

    // Button refernce
    cButton[] m_Buttons;
    Dictionary<int, cButton> m_ButtonReferences = new Dictionary<int, cButton>();

    // Slider refernce
    cSlider[] m_Sliders;
    Dictionary<int, cSlider> m_SliderReferences = new Dictionary<int, cSlider>();

    // Cache
    cGameManager m_GameManager;
    cUIManager m_UIManager;

    void Awake()
    {
        m_GameManager = cMasterManager.GetInstance().m_GameManager;
        m_UIManager = cMasterManager.GetInstance().m_UIManager;

        // GetChild(0) below throws if the page has no children, which stops the rest of Awake from
        // running.
        m_UIManager.RegisterPage(m_Page, this);

        // First child is page/group holding objects
        m_PageObject = transform.GetChild(0).gameObject;
        m_Animator = gameObject.GetComponent<Animator>();

        // Ensure there's an animator
        if (m_Animator == null)
        {
            m_Animator = gameObject.AddComponent<Animator>();
        }

        // Ensure there is a controller to animate
        if (m_AnimatorController == null && m_Animator == null)
        {
            Debug.LogError("Page " + m_Page + " Animator not assigned!", gameObject);
        }
        else if (m_AnimatorController != null)
        {
            // A controller assigned in the inspector replaces whatever the Animator already had.
            m_Animator.runtimeAnimatorController = m_AnimatorController;
        }
        else if (m_Animator != null)
        {
            // Otherwise the Animator's own controller is kept and remembered.
            m_AnimatorController = m_Animator.runtimeAnimatorController;
        }

        if (m_Animator.runtimeAnimatorController == null)
        {
            Debug.LogError("Page " + m_Page + " Animator not assigned!", gameObject);
        }

        // Animate in unscaled time and don't start active
        m_Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        // Unscaled time keeps transitions playing while time scale is zero. The animator stays off
        // until Show or Hide sets a trigger.
        m_Animator.enabled = false;

        // Each search includes inactive children, since the content object may start inactive.
        SetupButtonReferences();
        SetupSlidersReferences();
        SetupAnimationReferences();
        SetupTextToUpdate();
        AwakeScripts();

    }

    // Externals managers can show this page
    public void Show()
    {
        // Don't allow page to be shown if it is already shown
        // and it is not transitioning out
        if (m_PageObject.activeInHierarchy && !m_bIsTransitioningOUT)
        {
            return;
        }

        // Reaching here mid transition-out reverses it: the content stays active and the
        // in-trigger is set.
        m_PageObject.SetActive(true);

        // Stop from accepting button input until transition is complete
        SetButtonsInteractable(false);
        SetSlidersInteractable(false);
        // Off-screen animations keep playing while shown; TransitionOutComplete restores
        // renderer-based culling.
        SetAnimationsCulling(AnimationCullingType.AlwaysAnimate);

        // Immediately update text
        for (int i = 0, count = m_TextToUpdate.Count; i < count; i++)
        {
            m_TextToUpdate[i].Update();
        }

        // Trigger animator
        if (m_Animator)
        {
            m_Animator.enabled = true;
            m_Animator.SetTrigger(m_TransitionInTrigger);
            m_bIsTransitioningIN = true;
            // Clearing the out flag lets a later Hide be accepted again.
            m_bIsTransitioningOUT = false;
        }

        // Counts every Show that passes the guard, including one that cuts a transition-out short.
        m_nShownCount++;
    }

    public void Hide()
    {
        // Cannot hide if not already shown
        // Or we've already started to transition out
        if (!m_PageObject.activeInHierarchy || m_bIsTransitioningOUT)
        {
            return;
        }

        // Trigger animator
        if (m_Animator)
        {
            m_Animator.enabled = true;
            m_Animator.SetTrigger(m_TransitionOutTrigger);
            m_bIsTransitioningOUT = true;
        }
        else
        {
            // With no animator the content hides at once; only the transition-out start is
            // reported.
            m_PageObject.SetActive(false);
        }

        // Prevent input once we've started to transition out
        SetButtonsInteractable(false);
        SetSlidersInteractable(false);


        // In case user spams button once transition is cut off button will
        // be alive again once transition out is complete
        m_bIsTransitioningIN = false;
        // Reported on every accepted Hide, before the animation finishes.
        m_GameManager.PageTransitionOutStarted(m_Page);
    }

    // These are assigned as events in the animator
    // Accepts input on buttons and actives the page
    // once transition is complete
    public void TransitionInComplete()
    {
        // Only if we're actually transitioning in
        if (m_bIsTransitioningIN)
        {
            // cPageStaticOn calls this every frame in its state, so the flag limits this to once
            // per Show.
            SetButtonsInteractable(true);
            SetSlidersInteractable(true);

            m_GameManager.PageTransitionInEnded(m_Page);

            m_bIsTransitioningIN = false;
        }
    }

    // Event triggered in transition out animation
    public void TransitionOutComplete()
    {
        //Stop the animator from being enabled while hidden
        if (m_Animator)
        {
            // Disabling the animator also stops cPageStaticOff from calling this again each frame.
            m_Animator.enabled = false;
        }

        // Select new item
        m_GameManager.PageTransitionOutEnded(m_Page);
        m_bIsTransitioningOUT = false;

        // Deactivate page
        if (m_PageObject)
        {
            m_PageObject.SetActive(false);
        }

        // Back to renderer-based culling so hidden animations stop evaluating.
        SetAnimationsCulling(AnimationCullingType.BasedOnRenderers);
    }

    public bool IsInTransition()
    {
        return (m_bIsTransitioningIN || m_bIsTransitioningOUT);
    }

    public bool IsPageActive()
    {
        if (m_PageObject)
        {
            return m_PageObject.activeInHierarchy;
        }

        return false;
    }

    // For controller to access
    public int GetShownCount()
    {
        return m_nShownCount;
    }

    public Animator GetAnimator()
    {
        return m_Animator;
    }

    // Access buttons
    public cButton TryGetButton(cButton.eButton type)
    {
        // Returns null when this page has no globally accessible button of that type.
        int iType = (int)type;
        if (m_ButtonReferences.ContainsKey(iType))
        {
            return m_ButtonReferences[iType];
        }

        return null;
    }

    // Access sliders
    public cSlider TryGetSlider(cSlider.eSlider type)
    {
        int iType = (int)type;
        if (m_SliderReferences.ContainsKey(iType))
        {
            return m_SliderReferences[iType];
        }

        return null;
    }

    public void SetButtonsInteractable(bool bInteractable)
    {
        if (m_Buttons == null)
        {
            return;
        }

        for (int i = 0, count = m_Buttons.Length; i < count; i++)
        {
            if (m_Buttons[i] != null)
            {
                m_Buttons[i].SetInteractable(bInteractable);
            }
        }
    }

    // Access sliders
    private void SetSlidersInteractable(bool bInteractable)
    {
        if (m_Sliders == null)
        {
            return;
        }

        for (int i = 0, count = m_Sliders.Length; i < count; i++)
        {
            if (m_Sliders[i] != null)
            {
                m_Sliders[i].SetInteractable(bInteractable);
            }
        }
    }

    // Enable culling on all animations so we can save performance
    // while the page is hidden
    void SetupAnimationReferences()
    {
        // Children tagged KeepAnimationCullingType keep their own culling type and are left out of
        // every later switch.
        Animation[] anims = GetComponentsInChildren<Animation>(true);
        for (int i = 0, count = anims.Length; i < count; i++)
        {
            // Only set if there isn't override
            if (anims[i].tag.CompareTo("KeepAnimationCullingType") != 0)
            {
                // Set up animation and add to list
                anims[i].cullingType = AnimationCullingType.BasedOnRenderers;
                m_Animations.Add(anims[i]);
            }
        }
    }

    void SetupButtonReferences()
    {
        // Cache buttons
        m_Buttons = GetComponentsInChildren<cButton>(true);

        for (int i = 0, count = m_Buttons.Length; i < count; i++)
        {
            cButton button = m_Buttons[i];

            if (!button.m_bAccessButtonGlobally)
            {
                continue;
            }

            // When several global buttons share a type, the first in hierarchy order is kept. All
            // of them are still gated by SetButtonsInteractable.
            if (!m_ButtonReferences.ContainsKey((int)button.m_Button))
            {
                m_ButtonReferences.Add((int)button.m_Button, button);
            }

        }

        // Ensure interactability is set
        SetButtonsInteractable(false);
    }

    void SetupSlidersReferences()
    {
        // Cache sliders
        m_Sliders = GetComponentsInChildren<cSlider>(true);

        for (int i = 0, count = m_Sliders.Length; i < count; i++)
        {
            cSlider slider = m_Sliders[i];

            if (!slider.m_bAccessSliderGlobally)
            {
                continue;
            }

            // Same first-found rule as buttons.
            if (!m_SliderReferences.ContainsKey((int)slider.m_Slider))
            {
                m_SliderReferences.Add((int)slider.m_Slider, slider);
            }

        }

        // Ensure interactability is set
        SetSlidersInteractable(false);
    }

    void SetupTextToUpdate()
    {
        cTextUpdater[] textToUpdate = GetComponentsInChildren <cTextUpdater>(true);
        for (int i = 0, count = textToUpdate.Length; i < count; i++)
        {
            // Only flagged texts are refreshed by Show; others rely on their own Update.
            if (textToUpdate[i].m_bRefreshOnPageTransition)
            {
                m_TextToUpdate.Add(textToUpdate[i]);
            }
        }
    }

    void SetAnimationsCulling(AnimationCullingType cullingType)
    {
        for (int i = 0, count = m_Animations.Count; i < count; i++)
        {
            m_Animations[i].cullingType = cullingType;
        }
    }

    public void GetButtonsRectTransforms(ref List<RectTransform> buttonsRectTransform) {
        // Appends every cButton found, not only global ones, without clearing the list. m_Buttons
        // is only set by Awake.
        for (int i = 0, count = m_Buttons.Length; i < count; ++i) {
            buttonsRectTransform.Add(m_Buttons[i].GetComponent<RectTransform>());
        }
    }

    public void AwakeScripts()
    {
        // Runs once per page, after buttons, sliders and texts are cached, including for inactive
        // children.
        IAwake[] awakeScripts = GetComponentsInChildren<IAwake>(true);
        for (int i = 0, count = awakeScripts.Length; i < count; ++i)
        {
            awakeScripts[i].OnAwake();
        }
    }
}
