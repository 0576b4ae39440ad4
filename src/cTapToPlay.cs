using UnityEngine;
using System.Collections.Generic;

public class cTapToPlay : MonoBehaviour
{
  public cPage.ePage[] m_Pages;
  private List<RectTransform> m_Buttons = null;
  private Vector2 m_InputStart = new Vector2();

  public float m_fInputDelayTime;
  private float m_fDelayTimer;

  private int m_nPageCount = 0;

  void OnEnable()
  {
    m_fDelayTimer = m_fInputDelayTime;
    m_nPageCount = m_Pages.Length;
  }

  // Update is called once per frame
  void Update()
  {
    if (cMasterManager.GetInstance().m_UIManager.IsTransitioning())
    {
      return;
    }

    if (InputTriggered())
    {
      cPage.ePage currentPage;
      for (int i = 0; i < m_nPageCount; i++)
      {
        currentPage = m_Pages[i];
        switch (currentPage)
        {
          case cPage.ePage.TITLE_SCREEN:
            if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TITLE_TUTORIAL_SCREEN))
            {
              return;
            }

            cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RUN_STARTING, false);
            break;
        }
      }
    }
  }

  public bool TappedToPlay(Vector2 inputPos)
  {
    int pageCount = cMasterManager.GetInstance().m_UIManager.GetActivePageCount();
    if (pageCount > m_nPageCount)
    {
      return false;
    }

    cPage page = null;
    if (m_Buttons == null)
    {
      m_Buttons = new List<RectTransform>();

      bool noButtonsFound = true;
      for (int i = 0; i < m_nPageCount; i++)
      {
        page = cMasterManager.GetInstance().m_UIManager.TryGetPage(m_Pages[i]);
        if (page)
        {
          page.GetButtonsRectTransforms(ref m_Buttons);
          if (m_Buttons.Count > 0)
          {
            noButtonsFound = false;
          }
        }
        else
        {
          Debug.LogError("Page not found -> " + m_Pages[i], this.gameObject);
        }
        if (m_Buttons.Count == 0)
        {
          Debug.LogWarning("No buttons found in cTapToPlay on page " + m_Pages[i], this.gameObject);
        }
      }

      if (noButtonsFound)
      {
        return true;
      }
    }

    int count = m_Buttons.Count;
    for (int i = 0; i < count; i++)
    {
      if (m_Buttons[i] == null)
      {
        continue;
      }

      if (!m_Buttons[i].gameObject.activeInHierarchy)
      {
        continue;
      }

      if (RectTransformUtility.RectangleContainsScreenPoint(m_Buttons[i], inputPos, cMasterManager.GetInstance().m_UIManager.m_UICamera))
      {
        return false;
      }
    }

    // To stop android when you swipe down notification bar and let go over a none button
    int waveHeight = Screen.height / 16;
    if ((m_InputStart.y < waveHeight || Screen.height - m_InputStart.y <= waveHeight))
    {
      return false;
    }

#if UNITY_IOS && !NO_DEVICE
    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
#endif

    return true;
  }

  private bool InputTriggered()
  {
    if (m_fDelayTimer > 0)
    {
      m_fDelayTimer -= Time.unscaledDeltaTime;
      if (m_fDelayTimer > 0)
      {
        return false;
      }
    }

    Vector2 inputPosition = new Vector2();
    cMasterManager.GetInstance().m_InputManager.IsPressed(ref m_InputStart, true);

    return (cMasterManager.GetInstance().m_InputManager.IsPressed(ref inputPosition, false)) && TappedToPlay(inputPosition);
  }
}
