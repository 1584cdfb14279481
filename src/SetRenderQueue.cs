using UnityEngine;


/// <summary>
/// Put this script on a game object to set the renderer.material.renderQueue
/// or the renderer's sharedMaterials' renderQueue.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
  /// <summary>
  /// Specifies the renderQueue order for each shared material.
  /// If there are not enough values in the array for each material,
  /// the last value repeats.
  /// </summary>
  [SerializeField]
  protected int[] m_queues = new int[] {3000};

  
  /// <summary>
  /// GetComponentsInChildren also returns this object's own renderer, so that one gets the same
  /// queues twice.
  /// </summary>
  protected void Awake() {
    if (renderer != null) {
      SetQueue(renderer);
    }
    
    Renderer[] renders = GetComponentsInChildren<Renderer>();
    foreach (var r in renders) {
      SetQueue(r);
    }
  } // Awake

  protected void SetQueue(Renderer render) {
    // materials gives this renderer its own instances, so other renderers sharing them are
    // unaffected.
    Material[] aMaterial = render.materials;
    for (int i = 0; i < aMaterial.Length; ++i) {
      // m_queues must hold at least one value. For example, {3000, 3100} with three materials
      // gives 3000, 3100, 3100.
      int queue = i < m_queues.Length ? m_queues[i] : m_queues[m_queues.Length - 1];
      aMaterial[i].renderQueue = queue;
    } // for i
  }
}
