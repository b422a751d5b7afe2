using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals melee damage to each enemy once per activation; enabling the weapon collider starts a
/// new attack and clears the list of enemies already hit.
/// </summary>
public class PlayerMeleeWeaponHurtingCollider : MonoBehaviour {

    public int damage;
    private List<GameObject> enemiesContactedAtCurrentAttack;

    // Use this for initialization
    void Awake () {
        enemiesContactedAtCurrentAttack = new List<GameObject>();
    }

    private void OnEnable() {
        if (enemiesContactedAtCurrentAttack == null) {
            enemiesContactedAtCurrentAttack = new List<GameObject>();
        }
        // Clearing here makes each enable a fresh attack, so the same enemy can be hurt again on
        // the next swing.
        enemiesContactedAtCurrentAttack.Clear();
    }

    void OnDisable() {
        enemiesContactedAtCurrentAttack.Clear();
    }

    void OnTriggerEnter(Collider collider) {
        CheckToHurtEnemy(collider);
    }

    void OnTriggerStay(Collider other) {
        CheckToHurtEnemy(other);
    }

    private void CheckToHurtEnemy(Collider collider) {
        if (collider.gameObject.layer == LayerHelper.EnemyLayer || collider.gameObject.layer == LayerHelper.EnemyHeadLayer || collider.gameObject.layer == LayerHelper.EnemyBodyLayer) {
            // Tracking is per enemy root object, so an enemy whose head and body colliders are both
            // touched is added once and takes one hit in one swing.
            if (!enemiesContactedAtCurrentAttack.Contains(collider.gameObject.transform.root.gameObject)) {
                enemiesContactedAtCurrentAttack.Add(collider.gameObject.transform.root.gameObject);
                // The enemy component is looked up on the root, because the touched collider may
                // sit on a child such as the head or body.
                EnemyBase enemy = collider.gameObject.transform.root.gameObject.GetComponent<EnemyBase>();

                if (enemy != null && enemy.IsAlive && !Player.Instance.IsBeingDamaged) {
                    int weaponHitPoint = Player.Instance.GetCurrentMeleeWeaponHitPoint();
                    // The charge time is offset by 0.5, e.g. hit point 10 with 1.0 s charge gives
                    // round(10 * 1.5) = 15, and an instant hit gives round(10 * 0.5) = 5.
                    float hitTimeBonus = Player.Instance.MeleeAttackStrenghtTime + 0.5f;
                    int damage = Mathf.RoundToInt(weaponHitPoint * hitTimeBonus);
                    Debug.Log(string.Format("Enemy ({0}) hurted by {1} ({2}x{3})", enemy.gameObject.name, damage, weaponHitPoint, hitTimeBonus));
                    enemy.GetHit(Player.Instance.transform.position, damage);
                    Player.Instance.PlayCurrentMeleeWeaponHitSound();
                }
            }
        }
    }
}
