/*
 * Keeps its GameObject alive across scene loads by marking it at Awake.
 */
using UnityEngine;

public class cDontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
