/*
 * Gives this object's renderer, or failing that its particle system's renderer, its own copy of
 * the shared material with renderQueue applied, and destroys that copy again in OnDestroy.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {

	public int renderQueue = 3000;

	private Material mMat;

	void Start () {
		Renderer ren = renderer;
		if (ren == null) {
			ParticleSystem sys = GetComponent<ParticleSystem>();
			if (sys != null) {
				ren = sys.renderer;
			}
		}
		if (ren != null) {
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy () {
		if (mMat != null) {
			Destroy(mMat);
		}
	}
}
