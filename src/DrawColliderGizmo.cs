using UnityEngine;

[ExecuteInEditMode]
public class DrawColliderGizmo : MonoBehaviour 
{
    Collider[] colliders;
    float lastSearch = 0;
 
    void OnDrawGizmos()
    {
        // Children are scanned on the first repaint, then rescanned at most every 4 s of Time.time,
        // instead of on every gizmo repaint.
        if (this.colliders == null || Time.time - this.lastSearch > 4.0f)
        {
            this.colliders = this.GetComponentsInChildren<Collider>();
            this.lastSearch = Time.time;
        }
 
        if (this.colliders == null) return;
 
        foreach (Collider c in this.colliders)
        {
            Gizmos.color = Color.yellow;
 
            // Shapes are drawn at the collider transform's origin with its rotation and scale.
            // Collider center offsets are ignored, and only box and sphere colliders are drawn.
            Gizmos.matrix = c.transform.localToWorldMatrix;
 
            BoxCollider bc = c as BoxCollider;
            if (bc != null)
            {
                Gizmos.DrawWireCube(Vector3.zero, bc.size);
            }
 
            SphereCollider sc = c as SphereCollider;
            if (sc != null)
            {
                Gizmos.DrawWireSphere(Vector3.zero, sc.radius);
            }
        }
    }
}
