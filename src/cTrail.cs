using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a ribbon mesh each frame from timed world-space sample points, newest at index 0, fading
/// from startColor to endColor over `time` seconds.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class cTrail : MonoBehaviour
{
	[HideInInspector]
	public	bool										faceUpwards;
	
	private Mesh										m_Mesh;
	public	float										height		= 2f;
	public	float										time		= 2f;
	private	Vector3										faceUpwardsPositionOffset = new Vector3(-0.08f, 0.0f, 0.0f);
	public	float										minDistance	= 0.1f;
	public	Color										startColor	= Color.white;
	public	Color										endColor	= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
	private	List<sTronTrailSection>						sections	= new List<sTronTrailSection>();
	private	Vector3										VECTOR_UP = Vector3.up;
	private	Vector3										VECTOR_RIGHT = Vector3.right;
	/// <summary>
	/// A struct, so each Insert copies its current values into the list and reusing this field does
	/// not alias earlier sections.
	/// </summary>
	private	sTronTrailSection							newTrailSection = new sTronTrailSection();
	private	List<Vector3>								vertices = new List<Vector3>();
	private	List<Color>									colors = new List<Color>();
	private	List<Vector2>								uv = new List<Vector2>();
	private	List<int>									triangles = new List<int>();

	void Start ()
	{
		m_Mesh = GetComponent<MeshFilter>().mesh;
	}

	void LateUpdate ()
	{
		Vector3 position = transform.position;

		if( faceUpwards )
		{
			position += faceUpwardsPositionOffset;
		}

		// Time update
		float now = Time.time;

		// Remove old portions of trail
		int sectionsCount = sections.Count;
		// Oldest sections sit at the end of the list, so trimming stops at the first one still
		// younger than `time` seconds.
		while( sectionsCount > 0 )
		{
			if( now > sections[sectionsCount - 1].time + this.time )
			{
				sections.RemoveAt( sectionsCount - 1 );
				--sectionsCount;
			}
			else
			{
				break;
			}
		}

		// Add a new trail section (only if the trail end point has moved far enough)
		if( sectionsCount == 0 || (sections[0].point - position).sqrMagnitude > minDistance * minDistance )
		{
			newTrailSection.point = position;
			
			if( faceUpwards )
			{
				newTrailSection.upDir = transform.TransformDirection(VECTOR_RIGHT);
			}
			else
			{
				newTrailSection.upDir = transform.TransformDirection(VECTOR_UP);
			}

			newTrailSection.time = now;
			sections.Insert( 0, newTrailSection );
			++sectionsCount;
		}
		

		// Clear m_Mesh contents from last frame
		m_Mesh.Clear();

		// A quad needs two sections; with fewer the mesh stays empty after the Clear above.
		if( sectionsCount < 2 )
		{
			// Can't build a trail with only one section currently
			return;
		}

		// Clear vertex data stuff for this frame
		vertices.Clear();
		colors.Clear();
		uv.Clear();
		triangles.Clear();

		// The direction that the vertices will offset from the parent game objects centre point in local space
		Matrix4x4 transformMatrix = transform.worldToLocalMatrix;

		// Some reusable variables
		Vector3 uvTemp = new Vector3();
		Color colorTemp = new Color();
		Color colourDiff = endColor - startColor;

		for (int i = 0; i < sectionsCount; i++)
		{
			// Alpha value - start out fully opaque and fade out to zero
			float alpha = 0.0f;

			// The newest section keeps alpha 0 so the head is always drawn in startColor at full
			// strength.
			if( i != 0 )
			{
				// Calculate the alpha based on the current time minus the time of the trail section
				alpha = (now - sections[i].time) / this.time;
				
				if( alpha < 0.0f )
				{
					alpha = 0.0f;
				}
				else if( alpha > 1.0f )
				{
					alpha = 1.0f;
				}
			}
			
			// Draw strip using world space points by premultiplying by transform.worldToLocalMatrix
			vertices.Add( transformMatrix.MultiplyPoint3x4( sections[i].point ) );
			// Each section adds a bottom and a top vertex, so section i owns vertices 2i and 2i+1.
			vertices.Add( transformMatrix.MultiplyPoint3x4( sections[i].point + sections[i].upDir * height ) );

			// U's
			uvTemp.x = alpha;
			uvTemp.y = 0.0f;
			uv.Add( uvTemp );
			uvTemp.y = 1.0f;
			uv.Add( uvTemp );

			// Lerp between colours
			colorTemp.r = startColor.r + colourDiff.r * alpha;
			colorTemp.g = startColor.g + colourDiff.g * alpha;
			colorTemp.b = startColor.b + colourDiff.b * alpha;
			colorTemp.a = startColor.a + colourDiff.a * alpha;

			colors.Add( colorTemp );
			colors.Add( colorTemp );
		}

		// Reduces to sectionsCount - 1 quads; for 5 sections, 4 quads of two triangles each, using
		// vertices 0 to 9.
		int count = (sectionsCount - 1) * 2 * 3 / 6;

		for (int i = 0; i < count; i++)
		{
			// Both triangles share the edge 1-2 and keep the same winding, so the strip faces one
			// way throughout.
			int vertexOffset = i * 2;
			triangles.Add( vertexOffset + 0 );
			triangles.Add( vertexOffset + 1 );
			triangles.Add( vertexOffset + 2 );
			triangles.Add( vertexOffset + 2 );
			triangles.Add( vertexOffset + 1 );
			triangles.Add( vertexOffset + 3 );
		}


		m_Mesh.SetVertices( vertices );
		m_Mesh.SetColors( colors );
		m_Mesh.SetUVs( 0, uv );
		m_Mesh.SetTriangles( triangles, 0 );
	}

	/// <summary>
	/// Only drops the stored sections; the mesh itself is rebuilt on the next LateUpdate. Does
	/// nothing before Start has fetched the mesh.
	/// </summary>
	public void Clear()
	{
		if( m_Mesh != null )
		{
			while( sections.Count > 0 )
			{
				sections.RemoveAt(0);
			}
		}
	}

	private struct sTronTrailSection
	{
		public Vector3 point;
		public Vector3 upDir;
		public float time;
	}
}
