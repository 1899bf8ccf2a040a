/*
 * Once at Start, rescales the mesh's bounding box by m_Scale per axis around its original center;
 * extents (1,1,1) with scale (2,1,1) give size (4,2,2).
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class ScaleBounds : MonoBehaviour
{	
	public Vector3 m_Scale = Vector3.one;
	
	Vector3 m_Center;
	Vector3 m_Extents;
	Renderer m_Renderer;	
	
	void Start()
	{		
		m_Renderer = GetComponent<Renderer>();		
		MeshFilter meshFilter = GetComponent<MeshFilter>();		
		m_Extents = meshFilter.mesh.bounds.extents;		
		m_Center = meshFilter.mesh.bounds.center;
		
		m_Extents.Scale( m_Scale );
	
		meshFilter.mesh.bounds = new Bounds(m_Center, m_Extents * 2.0f);
	
}
}
