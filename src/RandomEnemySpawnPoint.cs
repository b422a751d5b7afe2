using UnityEngine;

/// <summary>
/// Class that acts as an identifier for setting random enemy on the spawn point
/// </summary>
public class RandomEnemySpawnPoint : MonoBehaviour
{
}
