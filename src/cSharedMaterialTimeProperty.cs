/*
 * Drives a time property on shared material assets, so every object using one of them animates in
 * step. Start caches each entry's property id and the list count. Update advances each entry's
 * time by its multiplier, wraps it at its maximum and writes it to the material; it can also
 * advance one global shader float that wraps at 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class cSharedMaterialTimeProperty : MonoBehaviour 
{
	[System.Serializable]
	public class cMaterialSetup
	{
		public string m_Name = "Material name";
		public float m_CurrentTime = 0.0f;    

		public string m_PropertyName = "_MaterialTime";
		public float m_TimeMax = 1.0f;
		public float m_TimeMultiplier = 1.0f;

		[HideInInspector]
		public int m_PropertyNameID;
		public Material m_SharedMaterial = null;
	}

	[Header("Set up shared materials")]
	public List<cMaterialSetup> m_SharedMaterials = new List<cMaterialSetup>();

	[Header("Global value default settings: MaxTime = 1.0 TimeMultiplier = 1.0")]
	public bool m_UseGlobalValue = false;
	public string m_GlobalPropertyName = "_MaterialTime";
	
	private int m_nGlobalMaterialTimeID;
	private float m_fGlobalCurrentTime = 0.0f;

	private int m_nMaterialsCount;

	private cMaterialSetup m_SetupReference = null;

	void Start()
	{
		m_nGlobalMaterialTimeID = Shader.PropertyToID( m_GlobalPropertyName );

		// The count is cached here, so entries added to the list after Start are not updated.
		m_nMaterialsCount = m_SharedMaterials.Count;

		for(int nIndex = 0; nIndex < m_nMaterialsCount; nIndex++)
		{
			m_SharedMaterials[nIndex].m_PropertyNameID = Shader.PropertyToID( m_SharedMaterials[nIndex].m_PropertyName );
		}
	}

	void Update () 
	{
		float fDeltaTime = Time.deltaTime;

		for (int nIndex = 0; nIndex < m_nMaterialsCount; nIndex++) 
		{
			m_SetupReference = m_SharedMaterials[nIndex];

			m_SetupReference.m_CurrentTime += fDeltaTime * m_SetupReference.m_TimeMultiplier;

			if(m_SetupReference.m_CurrentTime > m_SetupReference.m_TimeMax)
			{
				m_SetupReference.m_CurrentTime -= m_SetupReference.m_TimeMax;
			}

			m_SetupReference.m_SharedMaterial.SetFloat( m_SetupReference.m_PropertyNameID, m_SetupReference.m_CurrentTime ); 
		}

		if(m_UseGlobalValue == true)
		{
			m_fGlobalCurrentTime += fDeltaTime;

			// Global time uses a fixed maximum of 1 and a multiplier of 1: after about 1.2 seconds
			// it reads about 0.2.
			if(m_fGlobalCurrentTime > 1.0f)
			{
				m_fGlobalCurrentTime -= 1.0f;
			}

			Shader.SetGlobalFloat( m_nGlobalMaterialTimeID, m_fGlobalCurrentTime );
		}
	}
}
