/*
 * Resolves layer indices by name through LayerMask.NameToLayer and builds bit masks from them,
 * caching each result in a static field on first read. A value of -1 marks a field as not yet
 * resolved. NameToLayer also returns -1 for an unknown name, so a missing layer is looked up again
 * on every read. The mask properties read the layer properties, so they resolve any layers they
 * need as a side effect.
 */
using UnityEngine;

public class LayerHelper
{
	/// <summary>
	/// Shared by all callers; once set, it is never cleared.
	/// </summary>
	private static int defaultLayer = -1;
	public static int DefaultLayer
	{
		get
		{
			if (defaultLayer == -1)
			{
				defaultLayer = LayerMask.NameToLayer("Default");
			}
			return defaultLayer;
		}
	}



	private static int ignoreRaycastLayer = -1;
	public static int IgnoreRaycastLayer
	{
		get
		{
			if (ignoreRaycastLayer == -1)
			{
				ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
			}
			return ignoreRaycastLayer;
		}
	}

	private static int mapLayer = -1;
	public static int MapLayer
	{
		get
		{
			if(mapLayer == -1)
			{
				mapLayer = LayerMask.NameToLayer("Map");
			}
			return mapLayer;
		}
	}
	
	private static int glowLayer = -1;
	public static int GlowLayer
	{
		get
		{
			if(glowLayer == -1)
			{
				glowLayer = LayerMask.NameToLayer("Glow");
			}
			return glowLayer;
		}
	}


	private static int enemyLayer = -1;
	public static int EnemyLayer
	{
		get
		{
			if(enemyLayer == -1)
			{
				enemyLayer = LayerMask.NameToLayer("Enemy");
			}
			return enemyLayer;
		}
	}

	private static int enemyHeadLayer = -1;
	public static int EnemyHeadLayer
	{
		get
		{
			if(enemyHeadLayer == -1)
			{
				enemyHeadLayer = LayerMask.NameToLayer("EnemyHead");
			}
			return enemyHeadLayer;
		}
	}

	private static int enemyBodyLayer = -1;
	public static int EnemyBodyLayer
	{
		get
		{
			if(enemyBodyLayer == -1)
			{
				enemyBodyLayer = LayerMask.NameToLayer("EnemyBody");
			}
			return enemyBodyLayer;
		}
	}

	private static int playerLayer = -1;
	public static int PlayerLayer
	{
		get
		{
			if(playerLayer == -1)
			{
				playerLayer = LayerMask.NameToLayer("Player");
			}
			return playerLayer;
		}
	}

	private static int movableObjectLayer = -1;
	public static int MovableObjectLayer
	{
		get
		{
			if(movableObjectLayer == -1)
			{
				movableObjectLayer = LayerMask.NameToLayer("MovableObject");
			}
			return movableObjectLayer;
		}
	}

	private static int pushableLayer = -1;
	public static int PushableLayer
	{
		get
		{
			if(pushableLayer == -1)
			{
				pushableLayer = LayerMask.NameToLayer("Pushable");
			}
			return pushableLayer;
		}
	}

	private static int usableLayer = -1;
	public static int UsableLayer
	{
		get
		{
			if(usableLayer == -1)
			{
				usableLayer = LayerMask.NameToLayer("UsableObject");
			}
			return usableLayer;
		}
	}

	private static int transparencyObjectLayer = -1;
	public static int TransparencyObjectLayer
	{
		get
		{
			if(transparencyObjectLayer == -1)
			{
				transparencyObjectLayer = LayerMask.NameToLayer("TransparencyObject");
			}
			return transparencyObjectLayer;
		}
	}
	
	private static int sceneLeaveConfirmLayer = -1;
	public static int SceneLeaveConfirmLayer
	{
		get
		{
			if(sceneLeaveConfirmLayer == -1)
			{
				sceneLeaveConfirmLayer = LayerMask.NameToLayer("SceneLeaveConfirm");
			}
			return sceneLeaveConfirmLayer;
		}
	}

	private static int playerHurtingObject = -1;
	public static int PlayerHurtingObjectLayer
	{
		get
		{
			if (playerHurtingObject == -1)
			{
				playerHurtingObject = LayerMask.NameToLayer("PlayerHurtingObject");
			}
			return playerHurtingObject;
		}
	}

	private static int playerMeleeAttackWeaponHitColliderLayer = -1;
	public static int PlayerMeleeAttackWeaponHitColliderLayer
	{
		get
		{
			if (playerMeleeAttackWeaponHitColliderLayer == -1)
			{
				playerMeleeAttackWeaponHitColliderLayer = LayerMask.NameToLayer("PlayerMeleeAttackWeaponHitCollider");
			}
			return playerMeleeAttackWeaponHitColliderLayer;
		}
	}

	/// <summary>
	/// An inverted mask is never -1, because the inner OR always has at least one bit set, so the
	/// cache check works for it.
	/// </summary>
	private static int layerMaskToClick = -1;
	public static int LayerMaskToClick
	{
		get
		{
			if (layerMaskToClick == -1)
			{
				// << binds tighter than |, so this ORs one bit per layer and inverts the result,
				// giving every layer except the three. With Ignore Raycast as the built-in layer 2
				// and, say, layers 8 and 9 for the others, the inner value is 4 | 256 | 512 = 772
				// and the mask is ~772 = -773.
				layerMaskToClick = ~((1 << LayerHelper.TransparencyObjectLayer) | (1 << LayerHelper.IgnoreRaycastLayer) | (1 << LayerHelper.PlayerLayer));
			}
			return layerMaskToClick;
		}
	}

	private static int layerMaskToEnemyClick = -1;
	public static int LayerMaskToEnemyClick
	{
		get
		{
			if (layerMaskToEnemyClick == -1)
			{
				// Selects only the three enemy layers; if they were 10, 11 and 12, the mask would
				// be 1024 | 2048 | 4096 = 7168.
				layerMaskToEnemyClick = (1 << LayerHelper.EnemyLayer | 1 << LayerHelper.EnemyHeadLayer | 1 << LayerHelper.EnemyBodyLayer);
			}
			return layerMaskToEnemyClick;
		}
	}

	private static int layerMaskToMove = -1;
	public static int LayerMaskToMove
	{
		get
		{
			if (layerMaskToMove == -1)
			{
				// Selects only the Default layer, which is index 0 in Unity, and the Map layer.
				layerMaskToMove = (1 << LayerHelper.DefaultLayer | 1 << LayerHelper.MapLayer);
			}
			return layerMaskToMove;
		}
	}
}
