/*
 * Sweeps this object's collider horizontally across the bottom edge of the dinosaur camera's view.
 * While it moves, it casts a capsule forward against one layer and places a child particle system
 * at the average contact point. StartEffect places the object and starts an iTween move. Update
 * does the casting each frame while the play flag is set. The tween's OnEffectComplete callback
 * clears the flag, hides the renderer and stops the particles.
 */
using UnityEngine;

            
public class ClipParticleEffect : MonoBehaviour
{
	/// <summary>
	/// Layer index that becomes a bitmask in Update, for example 8 gives 1 &lt;&lt; 8 = 256.
	/// </summary>
	public int skinnedLayer;
	
	private ParticleSystem particle;
	private bool play;

	void Start() {
		particle = GetComponentInChildren<ParticleSystem>();
		particle.Stop();
		renderer.enabled = false;
	}
	
	public void StartEffect(float duration) {
		Vector3 startPosAtViewportBottom = Puzzle.Instance.DinoCamera.ViewportToWorldPoint(new Vector3(0, 0, 0));
		Vector3 endPosAtViewportBottom = Puzzle.Instance.DinoCamera.ViewportToWorldPoint(new Vector3(1, 0, 0));
		
		// Adding the half-width puts the collider's left edge on the viewport's left edge. The end
		// position adds it too, so the left edge finishes at the right edge.
		transform.position = new Vector3(startPosAtViewportBottom.x + collider.bounds.extents.x, transform.position.y, transform.position.z);
		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(endPosAtViewportBottom.x + collider.bounds.extents.x, transform.position.y, transform.position.z), "time", duration, "easetype", "linear", "oncomplete", "OnEffectComplete"));
		play = true;
		renderer.enabled = true;
		particle.audio.Play();
	}
	
	void Update() {
		if (play) {
			Vector3 posBottom = collider.bounds.min;
			Vector3 posTop = new Vector3(posBottom.x, collider.bounds.max.y, posBottom.z);
			
			int skinnedMask = 1 << skinnedLayer;
			// The capsule runs the collider's full height at its minimum x/z corner, has radius
			// 0.2 and is cast along +z with no distance limit.
			RaycastHit[] hits= Physics.CapsuleCastAll(posBottom, posTop, 0.2f, Vector3.forward, float.PositiveInfinity, skinnedMask);
			if (hits.Length > 0) {
				if (!particle.isPlaying) {
					particle.Play();
				}
				particle.transform.position = GetMiddlePoint(hits);
			}
			else {
				particle.Stop();
			}
		}
	}
	
	void OnEffectComplete() {
		play = false;
		renderer.enabled = false;
		particle.Stop();
	}
	
	/// <summary>
	/// Averages the hit points, leaving out any hit on this object itself.
	/// </summary>
	Vector3 GetMiddlePoint(RaycastHit[] hits) {
		Vector3 middlePoint = new Vector3();
		float counter = 0;
		foreach(RaycastHit hit in hits) {
			if (hit.transform.gameObject == gameObject) {
				continue;
			}
			middlePoint += hit.point;
			counter++;
		}
		return middlePoint / counter;
	}
}
