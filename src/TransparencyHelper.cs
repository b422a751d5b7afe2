/*
 * Swaps the first material of a mesh renderer between an opaque and a transparent one. The flag
 * skips repeat calls, and the array is reassigned because editing the copy returned by materials
 * does not change the renderer.
 */
using UnityEngine;

public class TransparencyHelper : MonoBehaviour 
{
	public Material opaqueMaterial;
	public Material transparentMaterial;
	public MeshRenderer meshrenderer;
	
	private bool isTransparent;

	void Awake()
	{
		isTransparent = false;
	}

	public void SwitchToNormal()
	{
		if(isTransparent)
		{
			Material[] materials = meshrenderer.materials;
			materials[0] = opaqueMaterial;
			meshrenderer.materials = materials;
			
			isTransparent = false;
		}
	}
	
	public void SwitchToTransparent()
	{
		if(!isTransparent)
		{
			Material[] materials = meshrenderer.materials;
			materials[0] = transparentMaterial;
			meshrenderer.materials = materials;
			
			isTransparent = true;
		}
	}
}
