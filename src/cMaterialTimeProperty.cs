/*
 * Animates a float shader property on a private material copy that an optional UI Image and an
 * optional Renderer share. Each Update adds scaled frame time and wraps it at m_TimeMax. The copy
 * is made in Start and destroyed with the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class cMaterialTimeProperty : MonoBehaviour 
{
	public string m_PropertyName = "_MaterialTime";
	public float m_TimeMax = 1.0f;
	public float m_TimeMultiplier = 1.0f;

	public Image m_Image = null;
	public Renderer m_Renderer = null;

	public float m_CurrentTime = 0.0f;

	protected Material m_MaterialInstance = null;

	private int m_MaterialPropertyNameID;

	void Start()
	{
		m_MaterialPropertyNameID = Shader.PropertyToID( m_PropertyName );
		SetupImageMaterial();
		SetupRendererMaterial();
	}

	void OnDestroy()
	{
		if(m_MaterialInstance)
			Destroy(m_MaterialInstance);
	}

	void Update () 
	{
		if(m_MaterialInstance == null)
		{
			return;
		}

		m_CurrentTime += Time.deltaTime * m_TimeMultiplier;

		// Wrapping subtracts the maximum and keeps the overshoot: with a maximum of 1 and a time
		// of 1.05, the next value is 0.05.
		if(m_CurrentTime > m_TimeMax)
		{
			m_CurrentTime -= m_TimeMax;
		}

		m_MaterialInstance.SetFloat( m_MaterialPropertyNameID, m_CurrentTime );
	}

	private void SetupImageMaterial()
	{
		if(m_Image == null)
		{
			return;
		}

		if(m_MaterialInstance == null)
		{
			// Copies the Image's material so the animation does not reach other Images that share
			// it.
			m_MaterialInstance = new Material(m_Image.material);
		}

		m_Image.material = m_MaterialInstance;
	}

	/// <summary>
	/// bForceChange destroys the current instance and takes a new renderer copy, which the Image
	/// then shares. Without it, an existing instance, possibly the Image's, is assigned to the
	/// renderer.
	/// </summary>
	public void SetupRendererMaterial(bool bForceChange = false)
	{
		if(m_Renderer == null)
		{
			return;
		}

		if(m_MaterialInstance == null || bForceChange == true)
		{
			if(m_MaterialInstance)
				Destroy(m_MaterialInstance);

			m_MaterialInstance = m_Renderer.material;

			if(m_Image != null)
				m_Image.material = m_MaterialInstance;
		}
		else if(m_MaterialInstance)
		{
			m_Renderer.material = m_MaterialInstance;
		}
	}
}
