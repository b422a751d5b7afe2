/*
 * Spawns an arrow that turns to face the player's selected enemy, aiming at the head collider if
 * one is set and otherwise at the body capsule. It is then pushed forward by an impulse every
 * frame until it enters a trigger on the enemy or enemy-head layer, or until three seconds pass.
 * On a hit, it leaves a still copy of the arrow prefab stuck to the struck object and destroys
 * itself.
 */
using UnityEngine;

public class CrossbowArrow : MonoBehaviour
{
    private Rigidbody rb;
    
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The arrow destroys itself after three seconds whether or not it hits anything.
        Destroy(gameObject, 3);
        
        // With no selected enemy, the arrow keeps the rotation it was spawned with.
        if (SelectedEnemy() != null)
        {
            GetSelectedEnemyCollider(SelectedEnemy());
        }
    }

    void GetSelectedEnemyCollider(EnemyBase selectedEnemy)
    {
        Collider collider;
        
        if (selectedEnemy.headHitCollider != null)
        {
            collider = selectedEnemy.headHitCollider.GetComponent<Collider>();
        }
        else 
        {
            // When headHitCollider is null, bodyHitCapsuleCollider is used without a null check.
            collider = selectedEnemy.bodyHitCapsuleCollider.GetComponent<Collider>();
        }
        
        Vector3 center = collider.bounds.center;
        Debug.Log("Crossbow Arrow targeted: " + collider.gameObject.name);
        RotateArrowTowardsEnemyCollider(center);
    }

    EnemyBase SelectedEnemy()
    {
        GameObject player = Player.Instance.SelectedEnemy;
        
        if (player != null)
        {
            return player.GetComponent<EnemyBase>();
        }
        
        return null;
    }

    void RotateArrowTowardsEnemyCollider(Vector3 colliderCenter)
    {
       gameObject.transform.LookAt(colliderCenter);
    }
    
    void Update()
    {
        // An impulse is added on every frame with no cap, so the arrow keeps speeding up for its
        // whole lifetime.
        rb.AddForce(gameObject.transform.forward * 18, ForceMode.Impulse); 
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerHelper.EnemyLayer)
        {
            CreateArrowMeshInEnemy(other.gameObject);
            Debug.Log(gameObject.name + " Hit target");

            Destroy(gameObject);
        }
        
        // A headshot is handled the same way as a body hit; only the log message differs.
        if (other.gameObject.layer == LayerHelper.EnemyHeadLayer)
        {
            CreateArrowMeshInEnemy(other.gameObject);
            Debug.Log(gameObject.name + " Headshot");

            Destroy(gameObject);
        }
    }

    void CreateArrowMeshInEnemy(GameObject enemy)
    {
        GameObject arrow = Player.Instance.crossbowArrowPrefab;
        Quaternion rot = Quaternion.Euler(0, 180, 0);

        GameObject instantiatedArrow = Instantiate(arrow, enemy.transform.position, Quaternion.identity);

        // The copy loses its CrossbowArrow and Rigidbody components, so it neither flies nor
        // spawns further copies.
        Destroy(instantiatedArrow.GetComponent<CrossbowArrow>());
        Destroy(instantiatedArrow.GetComponent<Rigidbody>());

        instantiatedArrow.transform.parent = enemy.transform;
        instantiatedArrow.transform.localRotation = rot;
        // The local x and y offsets each fall within ±0.15 (for example 0.1 and -0.05), at local z
        // 0.
        instantiatedArrow.transform.localPosition = new Vector3(RandomFloat(), RandomFloat(), 0);
    }

    float RandomFloat()
    {
        return Random.Range(-0.15f, 0.15f);
    }
}
