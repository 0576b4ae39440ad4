/*
 * Holds the animator, bat holder and skinned renderer references for one character.
 */
using UnityEngine;

public class cCharacterSetup : MonoBehaviour {

    public Animator m_Animator;
    public GameObject m_BatHolder;
    public SkinnedMeshRenderer m_Renderer;
}
