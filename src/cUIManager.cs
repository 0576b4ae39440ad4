/*
 * Builds the UI at start-up and routes calls to its pages by page type. Start finds the UI camera
 * by name if none is assigned. It then instantiates each page prefab listed in m_PageDrawOrder
 * under the canvas named UI and orders the instances by their list positions. Pages, text labels
 * and gem displays are added through the Register methods. The lookup methods go through those
 * registrations and log an error or return null, false or 0 when a type was never registered.
 */
#region Includes

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

#endregion

public class cUIManager : MonoBehaviour 
{
    #region inner types
    /// <summary>
    /// One draw-order entry: a page type and the Resources path of its prefab.
    /// </summary>
    [System.Serializable]
    public struct sPageResource
    {
        public cPage.ePage m_Type;
        public string m_Path;
    }
    #endregion

    #region Properties

    [HideInInspector]
    public Camera m_UICamera = null;
    
    #endregion

    #region Fields

    /// <summary>
    /// Keyed by page type, so RegisterPage throws on a second page of the same type; m_PageList
    /// holds the same pages for loops over all of them.
    /// </summary>
    private Dictionary<cPage.ePage, cPage> m_Pages = new Dictionary<cPage.ePage, cPage>();
    private Dictionary<cTextUpdater.eText, cTextUpdater> m_TextToUpdate = new Dictionary<cTextUpdater.eText, cTextUpdater>();
    private List<cPage> m_PageList = new List<cPage>();
    private List<cGemsDisplay> m_GemsList = new List<cGemsDisplay>();

    /// <summary>
    /// Serialized with the component but hidden from the default Inspector; its order sets the
    /// sibling order of the pages.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<sPageResource> m_PageDrawOrder = new List<sPageResource>();

    #endregion

    #region Methods: unity overrides

    private void Awake() 
    {
        // Requires cMasterManager.GetInstance() to return an object by the time this Awake runs.
        cMasterManager.GetInstance().m_UIManager = this;
    }
        
	void Start()
	{
        // Only the first camera named exactly UICamera is taken; if none matches, the field stays
        // null.
        if (m_UICamera == null)
        {
            Camera [] cameras = FindObjectsOfType<Camera>();
            int numCameras = cameras.Length;
            for (int i = 0; i < numCameras; ++i)
            {
                if (cameras[i].name.CompareTo("UICamera") == 0)
                {
                    m_UICamera = cameras[i];
                    break;
                }
            }
        }

        Transform uiHolder = FindUIHolder();

        List<Transform> pageTransforms = new List<Transform>();
        
        Dictionary<cPage.ePage, int> pageIndex = new Dictionary<cPage.ePage, int>();


        for (int i = 0; i < m_PageDrawOrder.Count; ++i)
        {
            // APPLE_SETTINGS entries are never loaded, but their positions still count in the
            // indices recorded below.
            if (m_PageDrawOrder[i].m_Type == cPage.ePage.APPLE_SETTINGS)
            {
                continue;
            }

            GameObject pageResource = Resources.Load<GameObject>(m_PageDrawOrder[i].m_Path);
            if (pageResource == null)
            {
                Debug.LogError("UI page prefab not found: " + m_PageDrawOrder[i].m_Type + " at path: " + m_PageDrawOrder[i].m_Path);
            }
            else
            {
                // This changes the loaded prefab before cloning, so the new instance starts with
                // its first child inactive.
                pageResource.transform.GetChild(0).gameObject.SetActive(false);
                GameObject page = Instantiate(pageResource) as GameObject;
                // Throws if the same page type is listed twice.
                pageIndex.Add(m_PageDrawOrder[i].m_Type, i);
                pageTransforms.Add(page.transform);
                // With worldPositionStays false the page keeps its local layout; if no UI holder
                // was found, it goes to the scene root.
                page.transform.SetParent(uiHolder, false);
            }
        }

        int numPages = pageTransforms.Count;
        for (int i = 0; i < numPages; ++i)
        {
            // Children without a cPage keep their place. A prefab's m_Page must match its
            // draw-order type or the lookup throws; e.g. with order [A, APPLE_SETTINGS, B], A gets
            // index 0 and B index 2.
            cPage page = pageTransforms[i].GetComponent<cPage>();
            if (page != null)
            {
                pageTransforms[i].SetSiblingIndex(pageIndex[page.m_Page]);
            }
        }
    }
    
    #endregion

    #region Methods

    /// <summary>
    /// Call this method to show a page in our UI.
    /// </summary>
    public void ShowPage(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            m_Pages[page].Show();
        }
        else
        {
            Debug.LogError("[ShowPage] Page " + page + " doesn't exist in the scene!", gameObject);
        }
    }

    /// <summary>
    /// Call this method to hide a specific page
    /// </summary>
    public void HidePage(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            m_Pages[page].Hide();
        }
        else
        {
            Debug.LogError("[HidePage] Page " + page + " doesn't exist in the scene!", gameObject);
        }
    }

    /// <summary>
    /// As in ShowPage and HidePage, an unknown page is logged; here it also yields false.
    /// </summary>
    public bool IsPageActive(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].IsPageActive();
        }
        else
        {
            Debug.LogError("[IsPageActive] Page " + page + " doesn't exist in the scene!", gameObject);
        }
        
        return false;
    }

    /// <summary>
    /// How many pages are currently showing or ready to show?
    /// </summary>
    public int GetActivePageCount()
    {
        int ret = 0;
        int numPages = m_PageList.Count;
        for (int i = 0; i < numPages; ++i)
        {
            if (m_PageList[i].IsPageActive())
            {
                ret += 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Call this method to check how many times
    /// a page was shown to the player.
    /// </summary>
    public int GetPageShownCount(cPage.ePage page)
    {
        // No error is logged here; an unregistered page counts as never shown.
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].GetShownCount();
        }
        return 0;
    }

    public void RegisterPage(cPage.ePage page, cPage pageObject)
    {
        m_Pages.Add(page, pageObject); 
        m_PageList.Add(pageObject);
    }

    public void RegisterText(cTextUpdater.eText text, cTextUpdater textUpdater)
    {
        m_TextToUpdate.Add(text, textUpdater);
    }

    /// <summary>
    /// Publicly callable method for updating a text label
    /// </summary>
    public void UpdateText(cTextUpdater.eText text, string value)
    {
        // Labels that were never registered are ignored silently.
        if (m_TextToUpdate.ContainsKey(text))
        {
            m_TextToUpdate[text].UpdateText(value);
        }
    }

    /// <summary>
    /// Returns true as soon as any registered page reports a transition.
    /// </summary>
    public bool IsTransitioning()
    {
        int numPages = m_PageList.Count;
        for (int i = 0; i < numPages; ++i)
        {
            if (m_PageList[i].IsInTransition())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null if there is no page of this type
    /// </summary>
    public Animator TryGetPageAnimator(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page].GetAnimator();
        }
        return null;
    }

    /// <summary>
    /// Returns null if there is no page of this type
    /// </summary>
    public cPage TryGetPage(cPage.ePage page)
    {
        if (m_Pages.ContainsKey(page))
        {
            return m_Pages[page];
        }

        return null;
    }

    public void RegisterGemsDisplay(cGemsDisplay item)
    {
        m_GemsList.Add(item);
    }

    /// <summary>
    /// Refreshes every registered gem display at once; the after-purchase variant below calls the
    /// purchase refresh instead.
    /// </summary>
    public void RefreshGemsDisplay()
    {
        int numGems = m_GemsList.Count;
        for (int i = 0; i < numGems; ++i)
        {
            m_GemsList[i].RefreshWithoutDelay();
        }
    }

    public void RefreshGemsDisplayAfterPurchase()
    {
        int numGems = m_GemsList.Count;
        for (int i = 0; i < numGems; ++i)
        {
            m_GemsList[i].RefreshAfterPurchase();
        }
    }

    public Transform FindUIHolder()
    {
        // Finds the first CanvasScaler on an object named exactly UI; Start parents every page
        // under it.
        CanvasScaler [] holders = FindObjectsOfType<CanvasScaler>();
        int numHolders = holders.Length;

        for (int i = 0; i < numHolders; ++i)
        {
            if (holders[i].name.CompareTo("UI") == 0)
            {
                return holders[i].transform;
            }
        }

        Debug.LogError("Couldn't find UI holder object, make sure that it is present in the scene and has Canvas Scaler component assigned");
        
        return null;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changes the caller makes alter this component's
    /// draw order.
    /// </summary>
    public List<sPageResource> GetPageDrawOrder()
    {
        return m_PageDrawOrder;
    }

    #endregion
}
