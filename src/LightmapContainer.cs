/*
 * Saves a renderer's lightmap index and lightmap scale/offset once, restores them on request, and
 * rewrites them from the offset rect. saveOriginalOffsets should run before applyOffsets, because
 * resetToOriginalOffsets does nothing until a save has happened.
 */
using UnityEngine;

public class LightmapContainer : MonoBehaviour {
	public bool resetToOriginals;
	[SerializeField]
	private int originalIndex;
	[SerializeField]
	private Vector4 originalOffsets = new Vector4();
	[SerializeField]
	private bool savedOriginals;
	public Rect offset = new Rect(0.0f,0.0f,1.0f,1.0f);
	/// <summary>
	/// Clears resetToOriginals after acting, so the inspector checkbox works as a one-shot reset
	/// button.
	/// </summary>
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
		// Later calls are ignored, so values written by applyOffsets never overwrite the saved
		// originals.
		if(!savedOriginals)
		{
			Renderer rend = (Renderer)gameObject.GetComponent(typeof(Renderer));
			originalIndex = rend.lightmapIndex;
			originalOffsets.x = rend.lightmapScaleOffset.x;
			originalOffsets.y = rend.lightmapScaleOffset.y;
			originalOffsets.z = rend.lightmapScaleOffset.z;
			originalOffsets.w = rend.lightmapScaleOffset.w;
			savedOriginals = true;
		}
	}
	public void resetToOriginalOffsets()
	{
		if(savedOriginals)
		{
			Renderer rend = (Renderer)gameObject.GetComponent(typeof(Renderer));
			rend.lightmapScaleOffset = new Vector4(originalOffsets.x,originalOffsets.y,originalOffsets.z,originalOffsets.w);
			rend.lightmapIndex = originalIndex;
		}
	}
	public void applyOffsets()
	{
		// Multiplies the current scale by the rect size and replaces the offset with the rect
		// position, e.g. scale 0.5 with width 0.25 becomes 0.125; repeated calls compound the
		// scale.
		this.GetComponent<Renderer>().lightmapScaleOffset = new Vector4(this.GetComponent<Renderer>().lightmapScaleOffset.x*offset.width,this.GetComponent<Renderer>().lightmapScaleOffset.y*offset.height,offset.x,offset.y);
		this.GetComponent<Renderer>().lightmapIndex = 0;
	}
}
