/*
 * Shows a progress bar while the "Main" scene loads in the background. Update first keeps the
 * screen's children hidden for a few frames, then waits a short delay before starting the load.
 * When the load passes halfway it warms up shader variants from Resources, then waits for the load
 * to finish. The bar's right edge follows the load progress on every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class cLoadingScreen : MonoBehaviour {
	private enum eState {
		INIT,
		SHADERS,
		MAIN_SCENE,
		DONE
	}
	
	private eState m_State;
	private float m_fTimer;
	public float m_DelayLoadingTime = 0.2f;
	public Image m_ProgressBarFillImage;
	private AsyncOperation m_LoadingProgress;
	/// <summary>
	/// Start hides the children; the fourth Update takes this below zero and shows them.
	/// </summary>
	private int m_BlankingCounter = 3;
	
	private void Start() {
		Vector2 fillOffset = m_ProgressBarFillImage.rectTransform.offsetMax;
		fillOffset.x = -75f;
		m_ProgressBarFillImage.rectTransform.offsetMax = fillOffset;
		
		SetLoadingScreenVisible(false);
	}
	
	private void SetLoadingScreenVisible(bool visible) {
		foreach ( Transform child in transform ) {
			child.gameObject.SetActive(visible);
		}
	}
	
	void Update() {
		if ( m_BlankingCounter >= 0 ) {
			if ((--m_BlankingCounter) < 0 ) {
				SetLoadingScreenVisible(true);
			}
		}


		switch ( m_State ) {
			case eState.INIT:
				// Clamping with Min lets the timer equal m_DelayLoadingTime exactly, so the
				// equality check below fires.
				m_fTimer = Mathf.Min(m_fTimer + Time.deltaTime, m_DelayLoadingTime);
				if ( m_fTimer == m_DelayLoadingTime ) {
					m_State = eState.SHADERS;
					m_LoadingProgress = SceneManager.LoadSceneAsync("Main");
				}
			break;
			
			case eState.SHADERS:
				if ( m_LoadingProgress.progress > 0.5f ) {
					ShaderVariantCollection svc = Resources.Load<ShaderVariantCollection>("ShaderVariants");
					if ( svc != null ) {
						svc.WarmUp();
					}
					m_State = eState.MAIN_SCENE;
				}
			break;
			
			case eState.MAIN_SCENE:
				if ( m_LoadingProgress.isDone ) {
				 	m_State = eState.DONE;
				}
			break;
		}
		
		{
			Vector2 offsetMax = m_ProgressBarFillImage.rectTransform.offsetMax;
			if ( m_LoadingProgress != null ) {
				// The fill runs across 1035 units from -75; the 1.1 factor makes a progress of 0.9
				// fill 99% of that span.
				offsetMax.x = -75f + (1035f * m_LoadingProgress.progress * 1.1f);
			}
			m_ProgressBarFillImage.rectTransform.offsetMax = offsetMax;
		}	
	}
}
