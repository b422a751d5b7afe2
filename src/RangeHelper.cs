/*
 * Keeps a list of live enemies inside this trigger, marks them for aiming, and lets Shoot deal
 * timing-based damage and then reset everything. Trigger enter and stay add enemies, except for
 * 0.5 s after a shot; exit removes them, and Update drops null or dead entries. With
 * aimingOnlyTheClosestEnemy, only the enemy nearest the player is flagged IsAimed and damaged;
 * otherwise every listed enemy is aimed at and hit. Enabling and disabling empty the list, and
 * disabling also clears aiming on each tracked enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class RangeHelper : MonoBehaviour {

    public bool aimingOnlyTheClosestEnemy;
    private List<EnemyBase> enemiesInRange;
    /// <summary>
    /// A reused buffer lets Update remove entries after iterating enemiesInRange, because a List
    /// cannot be changed during foreach.
    /// </summary>
    private List<EnemyBase> toRemove;
    private EnemyBase closestEnemy;
    /// <summary>
    /// Time.time of the last Shoot, used to block re-adding enemies for 0.5 s after the list is
    /// cleared.
    /// </summary>
    private float lastShootTime;

    void Awake () {
        enemiesInRange = new List<EnemyBase>();
        toRemove = new List<EnemyBase>();
    }

	void Start () {
		
	}

    void OnEnable() {
        if (enemiesInRange == null) {
            enemiesInRange = new List<EnemyBase>();
        }
        enemiesInRange.Clear();
        closestEnemy = null;
    }

    void OnDisable() {
        Clear();
    }

    private void Clear() {
        if (enemiesInRange != null) {
            foreach (EnemyBase item in enemiesInRange) {
                if (item != null) {
                    item.ClearBeingAimed();
                }
            }
        }
        if (closestEnemy != null) {
            closestEnemy.ClearBeingAimed();
        }
        enemiesInRange.Clear();
        closestEnemy = null;
    }
	
	/// <summary>
	/// Dead or destroyed enemies are collected first and removed afterwards. In closest mode,
	/// clearing closestEnemy when it is removed lets SelectClosestEnemy pick a new one in the same
	/// frame.
	/// </summary>
	void Update () {
        toRemove.Clear();
        foreach (EnemyBase item in enemiesInRange) {
            if(item == null || !item.IsAlive) {
                toRemove.Add(item);
            }
        }
        if(toRemove.Count > 0) {
            foreach (EnemyBase item in toRemove) {
                enemiesInRange.Remove(item);
                if(closestEnemy == item) {
                    closestEnemy = null;
                }
            }
        }
        toRemove.Clear();

        if (aimingOnlyTheClosestEnemy) {
            SelectClosestEnemy();
            // Enemies other than the closest have their aim cleared and are then marked as in
            // range again, so only closestEnemy keeps IsAimed.
            foreach (EnemyBase item in enemiesInRange) {
                if(item != closestEnemy) {
                    item.ClearBeingAimed();
                    item.IsInAimingRange = true;
                }
            }
            if(closestEnemy != null) {
                closestEnemy.IsAimed = true;
            }
        }
	}

    /// <summary>
    /// Distance is measured to the player, not to this object. closestEnemy is not reset first, so
    /// with an empty list, or with every enemy 5000 units or farther away, the previous choice is
    /// kept.
    /// </summary>
    private void SelectClosestEnemy() {
        float shortestDistance = 5000f;
        float distance = 0f;
        foreach (EnemyBase item in enemiesInRange) {
            distance = Vector3.Distance(item.gameObject.transform.position, Player.Instance.transform.position);
            if(distance < shortestDistance) {
                closestEnemy = item;
                shortestDistance = distance;
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        CheckEnteredObject(other);
    }

    void OnTriggerStay(Collider other) {
        CheckEnteredObject(other);
    }

    void OnTriggerExit(Collider other) {
        // GetComponent is called on the collider's own object, not its root, so a head or body
        // collider without EnemyBase on it is ignored here and in CheckEnteredObject.
        if(other.gameObject.layer == LayerHelper.EnemyLayer || other.gameObject.layer == LayerHelper.EnemyHeadLayer || other.gameObject.layer == LayerHelper.EnemyBodyLayer) {
            EnemyBase enemy = other.gameObject.GetComponent<EnemyBase>();
            if (enemy != null) {
                enemy.ClearBeingAimed();
                if (enemiesInRange.Contains(enemy)) {
                    enemiesInRange.Remove(enemy);
                }
                if (closestEnemy == enemy) {
                    closestEnemy = null;
                }
            }
        }
    }

    private void CheckEnteredObject(Collider collider) {
        if(Time.time - lastShootTime < 0.5f) {
            return;
        }
        if (collider.gameObject.layer == LayerHelper.EnemyLayer || collider.gameObject.layer == LayerHelper.EnemyHeadLayer || collider.gameObject.layer == LayerHelper.EnemyBodyLayer) {
            EnemyBase enemy = collider.gameObject.GetComponent<EnemyBase>();

            if (enemy != null && !enemiesInRange.Contains(enemy) && enemy.IsAlive) {
                enemiesInRange.Add(enemy);
                enemy.IsInAimingRange = true;
                if(!aimingOnlyTheClosestEnemy) {
                    enemy.IsAimed = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns whether any enemy received damage. In closest mode, a missing closestEnemy is picked
    /// on demand. Afterwards Clear drops all aiming and empties the list, so an enemy must be in
    /// the trigger again after 0.5 s to be targeted.
    /// </summary>
    public bool Shoot(float timeForMaxHit, float timeForCertainHit, int maxDamage) {


        bool isAtLeastOneEnemyDamaged = false;

        if(aimingOnlyTheClosestEnemy) {
            if(closestEnemy == null) {
                SelectClosestEnemy();
            }
            if(closestEnemy != null) {
                isAtLeastOneEnemyDamaged = CalculateAndDamageForEnemy(closestEnemy, timeForMaxHit, timeForCertainHit, maxDamage);
            }
        }
        else {
            foreach (EnemyBase enemy in enemiesInRange) {
                if (CalculateAndDamageForEnemy(enemy, timeForMaxHit, timeForCertainHit, maxDamage)) {
                    isAtLeastOneEnemyDamaged = true;
                }
            }
        }

        Clear();
        lastShootTime = Time.time;

        return isAtLeastOneEnemyDamaged;
    }

    /// <summary>
    /// Damage depends on AimedTimer. At or past timeForMaxHit it is maxDamage, and above
    /// timeForCertainHit it scales between half and full. Otherwise it is maxDamage / 2 on a coin
    /// flip or when the enemy is within 4 units, and 0 if neither holds. Integer division makes
    /// half of a maxDamage of 1 equal to zero.
    /// </summary>
    private bool CalculateAndDamageForEnemy(EnemyBase e, float timeForMaxHit, float timeForCertainHit, int maxDamage) {
        if (e != null && e.IsAlive) {
            int damage = 0;
            if (e.AimedTimer >= timeForMaxHit) {
                damage = maxDamage;
            }
            else if (e.AimedTimer > timeForCertainHit) {
                // Example with maxDamage 10, timeForMaxHit 2 and AimedTimer 1.5: (1.5 / 2 * 10) /
                // 2 = 3.75, truncated to 3, plus 10 / 2 gives 8.
                damage = (int)((e.AimedTimer / timeForMaxHit * maxDamage) / 2f) + maxDamage / 2;
            }
            else {
                if (Random.Range(0f, 1f) >= 0.5) {
                    damage = maxDamage / 2;
                }
                if (damage == 0 && Vector3.Distance(e.gameObject.transform.position, Player.Instance.transform.position) < 4f) {
                    damage = maxDamage / 2;
                }
            }
            e.ClearBeingAimed();
            if (damage > 0) {
                // With the crossbow, the hit lands 0.1 s later, yet the method still returns true
                // at once. A full-damage hit increases HeadShotCounter, and any smaller hit resets
                // it to 0.
                if (Player.Instance.ItemInHand == ItemCode.Crossbow) {
                    JacobGames.SuperInvoke.SuperInvoke.Run(()=> {
                        e.GetHit(Player.Instance.transform.position, damage);
                        if (damage == maxDamage) {
                            AchievementsManager.HeadShotCounter++;
                        } else {
                            AchievementsManager.HeadShotCounter = 0;
                        }
                    }, 0.1f);
                }
                else {
                    e.GetHit(Player.Instance.transform.position, damage);
                    if (damage == maxDamage) {
                        AchievementsManager.HeadShotCounter++;
                    } else {
                        AchievementsManager.HeadShotCounter = 0;
                    }
                }
                return true;
            }
        }
        return false;
    }
}
