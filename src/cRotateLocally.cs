/*
 * Spins the object about its local axes every frame at m_EulerAnglePerSecond degrees per second,
 * independent of frame rate.
 */
using UnityEngine;

public class cRotateLocally : MonoBehaviour 
{
	public Vector3 m_EulerAnglePerSecond = Vector3.zero;
	
	void Update () 
	{
		Quaternion rot = transform.localRotation;
		var angle = m_EulerAnglePerSecond * Time.deltaTime;
		rot *= Quaternion.Euler(angle);
		transform.localRotation = rot;
	}
}
