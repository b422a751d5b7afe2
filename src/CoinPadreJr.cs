using UnityEngine;

public class CoinPadreJr : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// An empty handler; the name reads like an animation event target.
    /// </summary>
    void UnparentAnimationEvent () {
    }
}
