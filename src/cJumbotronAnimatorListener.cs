/*
 * An animator state behaviour that tells the jumbotron manager when its state is entered and when
 * it is left.
 */
using UnityEngine;

public class cJumbotronAnimatorListener : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        cMasterManager.GetInstance().m_JumbotronManager.OnJumbotronAnimationEnter();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        cMasterManager.GetInstance().m_JumbotronManager.OnJumbotronAnimationExit();
    }
}
