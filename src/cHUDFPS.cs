/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRex.UI;

public class cHUDFPS : MonoBehaviour
{
}
