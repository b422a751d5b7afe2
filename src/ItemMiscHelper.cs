/*
 * Supplies fixed position and rotation values for the rifle, crossbow, pistol and torch in
 * grab-out, idle, walk and aim poses, though not every item has every pose. Each property builds a
 * new Vector3 or Quaternion on every read, so callers may change the result freely, and the values
 * can only be changed here.
 */
using UnityEngine;

public static class ItemMiscHelper
{
	public static Vector3 RiflePositionWhenGrabbingOut
	{
		get { return new Vector3(-0.065f, 0.071f, -0.007f); }
	}
	
	public static Quaternion RifleRotationWhenGrabbingOut
	{
		// Quaternion.Euler takes degrees and applies the z rotation, then x, then y.
		get { return Quaternion.Euler(57f, -189.017f, -86.829f); }
	}
	
	
	public static Vector3 RiflePositionWhenIdle
	{
		get { return new Vector3(-0.005f, 0.046f, 0.018f); }
	}
	
	public static Quaternion RifleRotationWhenIdle
	{
		get { return Quaternion.Euler(1.025f, -88.229f, -5.638f); }
	}
	
	/// <summary>
	/// The walk values match the idle values, so both poses hold the rifle the same way.
	/// </summary>
	public static Vector3 RiflePositionWhenWalk
	{
		get { return new Vector3(-0.005f, 0.046f, 0.018f); }
	}
	
	public static Quaternion RifleRotationWhenWalk
	{
		get { return Quaternion.Euler(1.025f, -88.229f, -5.638f); }
	}
	
	public static Vector3 RiflePositionWhenAim
	{
		get { return new Vector3(-0.03f, 0.057f, 0.016f); }
	}
	
	public static Quaternion RifleRotationWhenAim
	{
		get { return Quaternion.Euler(-24.711f, -151.684f, 11.563f); }
	}
	
	
	
	
	
	public static Vector3 CrossbowPositionWhenGrabbingOut
	{
		get { return new Vector3(-0.037f, 0.143f, -0.002f); }
	}
	
	public static Quaternion CrossbowRotationWhenGrabbingOut
	{
		get { return Quaternion.Euler(2.786f, -104.017f, -183.836f); }
	}
	
	
	public static Vector3 CrossbowPositionWhenIdle
	{
		get { return new Vector3(-0.039f, 0.168f, 0.003f); }
	}
	
	public static Quaternion CrossbowRotationWhenIdle
	{
		get { return Quaternion.Euler(3.883f, -101.024f, -186.836f); }
	}
	
	public static Vector3 CrossbowPositionWhenWalk
	{
		get { return new Vector3(-0.005f, 0.046f, 0.018f); }
	}
	
	public static Quaternion CrossbowRotationWhenWalk
	{
		get { return Quaternion.Euler(1.025f, -88.229f, -5.638f); }
	}
	
	public static Vector3 CrossbowPositionWhenAim
	{
		get { return new Vector3(0.05f, 0.203f, 0.014f); }
	}
	
	public static Quaternion CrossbowRotationWhenAim
	{
		// Angles outside 0 to 360 wrap, so -528.181 on z gives the same rotation as -168.181.
		get { return Quaternion.Euler(-26.462f, -136.72f, -528.181f); }
	}
	
	
	public static Vector3 PistolPositionWhenIdle
	{
		get { return new Vector3(0, 0.066f, 0); }
	}
	
	public static Quaternion PistolRotationWhenIdle
	{
		get { return Quaternion.Euler(-0.057f, 270, 0.149f); }
	}
	
	/// <summary>
	/// Pistol aim keeps the idle position and differs from idle only in the y angle, 165 instead of
	/// 270.
	/// </summary>
	public static Vector3 PistolPositionWhenAim
	{
		get { return new Vector3(0, 0.066f, 0); }
	}
	
	public static Quaternion PistolRotationWhenAim
	{
		get { return Quaternion.Euler(-0.057f, 165, 0.149f); }
	}
	
	public static Vector3 TorchPositionWhenGrabbingOut
	{
		get { return new Vector3(0f, 0.126f, -0.044f); }
	}

	public static Quaternion TorchRotationWhenGrabbingOut
	{
		get { return Quaternion.Euler(-72.965f, -128.13f, 56.47f); }
	}


	public static Vector3 TorchPositionWhenIdle
	{
		get { return new Vector3(0.058f, 0.129f, -0.026f); }
	}

	public static Quaternion TorchRotationWhenIdle
	{
		get { return Quaternion.Euler(-79.017f, 52.767f, -13.565f); }
	}

	/// <summary>
	/// Torch walk shares the idle position and the idle x and y angles; only z differs, -42.226
	/// against -13.565.
	/// </summary>
	public static Vector3 TorchPositionWhenWalk
	{
		get { return new Vector3(0.058f, 0.129f, -0.026f); }
	}

	public static Quaternion TorchRotationWhenWalk
	{
		get { return Quaternion.Euler(-79.017f, 52.767f, -42.226f); }
	}
}
