using UnityEngine;

// Completes the page's transition out while in the static off state
public class cPageStaticOff : StateMachineBehaviour
{
    // Caching page that is controlled by controller
    cPage m_CurrentPage;

	/// <summary>
	/// Runs every frame in the off state until TransitionOutComplete disables the animator.
	/// </summary>
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_CurrentPage == null)
        {
            m_CurrentPage = animator.gameObject.GetComponent<cPage>();
        }

        m_CurrentPage.TransitionOutComplete();
    }
}
