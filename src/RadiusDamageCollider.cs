using UnityEngine;

/// <summary>
/// A trigger sphere that grows from its starting radius up to the radius field at the given speed,
/// damaging whatever enters it.
/// </summary>
public class RadiusDamageCollider : MonoBehaviour
{
	public float speed;
	public float radius;
	public float destroyAfter;
	public bool damagePlayer;
	
	private int damage;

	private SphereCollider sphereCollider;
	
	private void Start () 
	{
		sphereCollider = gameObject.GetComponent<SphereCollider>();
		// A destroyAfter of 0 means the object is never destroyed automatically.
		if(destroyAfter != 0)
		{
			Destroy(gameObject, destroyAfter);
		}
	}

	private void Update () 
	{
		// The radius can overshoot the target by up to one frame of growth, because it is checked
		// before it is increased.
		if(sphereCollider.radius < radius)
		{
			sphereCollider.radius += speed * Time.deltaTime;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerHelper.EnemyLayer)
		{
			DamageZombie(other.gameObject);
		}
		else if (other.gameObject.layer == LayerHelper.PlayerLayer && damagePlayer)
		{
			DamagePlayer(other.gameObject);
		}
	}
	
	private void DamageZombie(GameObject zombie)
	{
		Zombie zombieComponent = zombie.GetComponent<Zombie>();
		// Zombies that are climbing take no splash damage.
		if(!zombieComponent.IsClimbing)
		{
			zombieComponent.GetHit(this.transform.position, SplashDamage(zombie));
		}
	}

	private void DamagePlayer(GameObject player)
	{
		Player.Instance.GetHit(SplashDamage(player), true);
	}

	/// <summary>
	/// Calculates the splash damage depending on the enemy distance to the damaging origin
	/// </summary>
	/// <param name="character">The enemy to apply damage on</param>
	/// <returns>The damage dealt</returns>
	private int SplashDamage(GameObject character)
	{
		float distanceToDamageOrigin = Vector3.Distance(character.transform.position, this.transform.position);
		
		int calculatedDamage = 0;

		if(distanceToDamageOrigin < 1.0f)
		{
			calculatedDamage = 90;
		}
		else
		{
			// Any distance under 1 gives 90. Otherwise 10 per whole metre is taken off 90, so
			// 2.7 gives 70 and 5.2 gives 40, never going below 0.
			calculatedDamage = Mathf.Max(0, 90 - ((int)distanceToDamageOrigin) * 10);
		}
		
		return calculatedDamage;
	}
}
