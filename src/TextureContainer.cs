/*
 * Saves a mesh's second UV channel once, restores it on request, and remaps it into the offset
 * rect. applyOffsets clones the filter's shared mesh, transforms the clone's uv2, and assigns it
 * back, leaving meshReference pointing at the clone that later resets write to.
 */
using UnityEngine;

public class TextureContainer : MonoBehaviour {
	public bool resetToOriginals;
	public Rect offset = new Rect(0.0f,0.0f,1.0f,1.0f);
	[SerializeField]
	private Mesh meshReference;
	[SerializeField]
	private Vector2[] originalUVs;
	[SerializeField]
	private bool savedOriginals;
	void OnValidate()
	{
		if(resetToOriginals)
		{
			resetToOriginalOffsets();
			resetToOriginals = false;
		}
	}
	public void saveOriginalOffsets()
	{
		if(!savedOriginals)
		{
			// Without a stored reference, the MeshFilter's mesh is fetched so there is a mesh to
			// read or restore.
			if(meshReference == null)
			{
				meshReference = gameObject.GetComponent<MeshFilter>().mesh;
			}
			originalUVs = new Vector2[meshReference.uv2.Length];
			for(int i=0; i<originalUVs.Length; i++)
			{
				originalUVs[i] = meshReference.uv2[i];
			}
			savedOriginals = true;
		}
	}
	public void resetToOriginalOffsets()
	{
		if(savedOriginals)
		{
			if(meshReference == null)
			{
				meshReference = gameObject.GetComponent<MeshFilter>().mesh;
			}
			meshReference.uv2 = originalUVs;
		}
	}
	public void applyOffsets()
	{
		MeshFilter m = (MeshFilter)this.gameObject.GetComponent(typeof(MeshFilter));
		meshReference = Object.Instantiate<Mesh>(m.sharedMesh);
		Vector2[] newUVs = new Vector2[meshReference.uv2.Length];
		// Each uv2 becomes uv times rect size plus rect position, e.g. (0.5,0.5) with rect
		// (0.25,0,0.5,0.5) gives (0.5,0.25).
		for(int i=0; i<newUVs.Length; i++)
		{
			newUVs[i].x = meshReference.uv2[i].x;
			newUVs[i].y = meshReference.uv2[i].y;
			newUVs[i].x*=offset.width;
			newUVs[i].y*=offset.height;
			newUVs[i].x+=offset.x;
			newUVs[i].y+=offset.y;
			
		}
		meshReference.uv2 = newUVs;
		gameObject.GetComponent<MeshFilter>().mesh = meshReference;
	}
	public Mesh mesh()
	{
		return meshReference;
	}
}
