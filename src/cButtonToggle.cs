using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the on/off sprites of an audio toggle in step with the saved setting; only the music and
/// SFX button types change anything.
/// </summary>
public class cButtonToggle : MonoBehaviour 
{
	public GameObject m_ToggleOnSprite = null;
	public GameObject m_ToggleOffSprite = null;
	public cButton.eButton m_ButtonType = cButton.eButton.NOT_SET;
	
	// Use this for initialization
	void OnEnable () 
	{
		// Refreshing on enable picks up setting changes made while the button was hidden.
		Refresh();
	}

	void Start()
	{
		//set up our click event
		Button button = GetComponent<Button>();
		// The Button's own handler is expected to flip the setting, and this listener redraws
		// afterwards; it assumes a Button on the same object.
		button.onClick.AddListener(Refresh);
	}

	public void Refresh()
	{
		switch(m_ButtonType)
		{
			case(cButton.eButton.TOGGLE_MUSIC):
				// The saved flag means audio is disabled, so "on" here shows the disabled state.
				bool bMusicDisabled = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO);
				m_ToggleOnSprite.SetActive(bMusicDisabled); //- "isMusicOff" is the setting for the off screen, so toggle on must be when music is off.
				m_ToggleOffSprite.SetActive(!bMusicDisabled);
				break;

			case(cButton.eButton.TOGGLE_SFX):
				bool bSFXDisabled = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX);
				m_ToggleOnSprite.SetActive(bSFXDisabled);
				m_ToggleOffSprite.SetActive(!bSFXDisabled);
				break;
		}
	}
}
