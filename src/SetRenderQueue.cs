using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
/// <summary>
/// This simple component sets specified render queu on all materilas material for this game object
/// </summary>
public class SetRenderQueue : MonoBehaviour
{
    /// <summary>
    /// One queue value per material slot, in order. The default of 3000 is the start of Unity's
    /// transparent queue range.
    /// </summary>
    [SerializeField]
    protected int[] m_queues = new int[] { 3000 };

    protected void Awake()
    {
        var renderer = GetComponent<Renderer>();
        // Reading materials gives this renderer its own material instances, so the change does not
        // reach the shared materials.
        var mats = renderer.materials;

        // Extra materials or extra queue values beyond the shorter of the two arrays are ignored.
        for (int i = 0; i < mats.Length && i < m_queues.Length; i++)
        {
            mats[i].renderQueue = m_queues[i];
        }
    }
}
