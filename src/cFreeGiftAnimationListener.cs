/*
 * An animator state behaviour that tells the free gift screen its opening animation has completed,
 * each time its state is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class cFreeGiftAnimationListener : StateMachineBehaviour
{	
	//ANIMATION LISTENER
	override public void OnStateEnter(	Animator animator, 
										AnimatorStateInfo stateInfo, 
										int layerIndex)
	{
		cMasterManager.GetInstance().m_FreeGiftManager.m_FreeGiftScreen.OpeningAnimationCompleted();
	}
}
