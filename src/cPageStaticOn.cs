using UnityEngine;

// Completes the page's transition in while in the static on state
public class cPageStaticOn : StateMachineBehaviour
{
    // Caching page that is controlled by controller
    cPage m_CurrentPage;

    /// <summary>
    /// Runs every frame in the on state; cPage's transitioning-in flag limits the effect to once
    /// per Show.
    /// </summary>
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_CurrentPage == null)
        {
            m_CurrentPage = animator.gameObject.GetComponent<cPage>();
        }

        m_CurrentPage.TransitionInComplete();
    }
}
