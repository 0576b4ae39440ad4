/*
 * Wraps a UI Slider tagged with an eSlider kind, so pages can look it up and toggle whether it is
 * interactable. The graphics quality slider is set to the current quality level each time it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSlider : MonoBehaviour
{
    public enum eSlider
    {
        NOT_SET,
        GRAPHICS_QUALITY,
        COUNT,
    }

    public eSlider m_Slider;
    public bool m_bAccessSliderGlobally;
    private Slider m_SliderComponent;

    void Awake()
    {
        m_SliderComponent = GetComponent<Slider>();
        m_SliderComponent.onValueChanged.AddListener(SliderValueChanged);
    }

    void OnEnable()
    {
        // Set the current value when you enable
        if(m_Slider == eSlider.GRAPHICS_QUALITY)
        {
            m_SliderComponent.value = (float)cMasterManager.GetInstance().GetQualityLevel();
        }
    }

    void SliderValueChanged(float value)
    {
        switch (m_Slider)
        {
            case eSlider.GRAPHICS_QUALITY:
                // Handle in save data
                break;
            case eSlider.NOT_SET:
                {
                    // Do nothing
                    break;
                }
        }
    }

    public void SetInteractable(bool bInteractable)
    {
        // A page's Awake can call this on inactive children whose own Awake has not run yet, so
        // the Slider is fetched here too.
        if (m_SliderComponent == null)
        {
            m_SliderComponent = GetComponent<Slider>();
        }

        m_SliderComponent.interactable = bInteractable;
    }

    public float GetSliderValue()
    {
        if (m_SliderComponent == null)
        {
            // Callers get -1 instead of an exception while no Slider has been cached.
            return -1;
        }

        return m_SliderComponent.value;
    }
}
