/*
 * Fades a platform's sprite, tile mesh or mesh material alpha down to alphaWhenDissapear over
 * timeToFade seconds and then destroys it. Fading starts on contact with an object tagged
 * rocketLeg or engineBlock, or when any configured start-fading trigger fires. If
 * become-interactable triggers are listed, contact does nothing until one of them fires.
 * setAlphaValues records the alpha the fade measures from, and every path into Fade has run it
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadingPlatformScript : MonoBehaviour {

	[Tooltip("Set this alpha on Start. Set 0...1. If <=0 - value wont be overriden")]
	public float setStartAlpha = -1;
	[Tooltip("Set this alpha when is interactable or start fading. Set 0...1. If <=0 - value wont be overriden")]
	public float overrideStartFadingAlpha = -1;

	public float timeToFade;
	public float alphaWhenDissapear;

	bool beganFading;

	/// <summary>
	/// Alpha at the moment the fade begins. Together with alphaWhenDissapear and timeToFade, it
	/// fixes the per-second fade rate.
	/// </summary>
	float startAlpha;
	SpriteRenderer spriteRenderer;
	MeshRenderer meshRenderer;
	TileMesh tileMeshScript;
	float currentAlpha;

	public List<TriggerScript> triggerBecomeInteractableObjectScriptList;
	public List<TriggerScript> triggerStartFadingObjectScriptList;

	public List<TriggerContinuousScript> TriggerStartFadingContEnterList;
	public List<TriggerContinuousScript> TriggerStartFadingContExitList;

	/// <summary>
	/// While true, collisions cannot start the fade; trigger-started fading ignores this flag.
	/// </summary>
	bool waitForTriggerBecomeInteractable;

	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		tileMeshScript = GetComponent<TileMesh> ();
		meshRenderer = GetComponent<MeshRenderer> ();
		// Only the sprite and tile mesh get the start alpha here; a MeshRenderer material keeps
		// its own alpha.
		if (setStartAlpha > 0) {
			if (spriteRenderer != null) {				
				spriteRenderer.color = new Color (spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, setStartAlpha);
			}
			if (tileMeshScript != null) {
				tileMeshScript.setAlpha (setStartAlpha);
			}
			currentAlpha = setStartAlpha;
		}

		beganFading = false;

		// With no become-interactable triggers the platform is interactable at once, so the fade's
		// start alpha is recorded now.
		if (triggerBecomeInteractableObjectScriptList == null) {
			waitForTriggerBecomeInteractable = false;
			setAlphaValues ();
		} else {
			if (triggerBecomeInteractableObjectScriptList.Count == 0) {
				waitForTriggerBecomeInteractable = false;
				setAlphaValues ();
			} else {
				waitForTriggerBecomeInteractable = true;
				foreach (TriggerScript t in triggerBecomeInteractableObjectScriptList) {
					t.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback (TriggerBecomeInteractable);
				}
			}
		}

		if (triggerStartFadingObjectScriptList != null) {
			foreach (TriggerScript t in triggerStartFadingObjectScriptList) {
				t.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback (TriggerStartFading);
			}
		}

		if (TriggerStartFadingContEnterList != null && TriggerStartFadingContEnterList.Count > 0) {
			foreach (TriggerContinuousScript trigger in TriggerStartFadingContEnterList) {
				trigger.m_callbackOnTriggerEnter += new TriggerContinuousScript.OnTriggerCallback(TriggerStartFading);
			}
		}

		if (TriggerStartFadingContExitList != null && TriggerStartFadingContExitList.Count > 0) {
			foreach (TriggerContinuousScript trigger in TriggerStartFadingContExitList) {
				trigger.m_callbackOnTriggerExit += new TriggerContinuousScript.OnTriggerCallback(TriggerStartFading);
			}
		}
	}

	/// <summary>
	/// Later checks win: a tile mesh forces 1 even if a sprite or mesh renderer was read. A
	/// positive overrideStartFadingAlpha beats all of them and is also applied to the sprite and
	/// tile mesh.
	/// </summary>
	void setAlphaValues(){
		if (spriteRenderer != null) {
			currentAlpha = spriteRenderer.color.a;
		}
		if (meshRenderer != null) {
			currentAlpha = meshRenderer.material.color.a;
		}
		if (tileMeshScript != null) {
			currentAlpha = 1;
		}

		if (overrideStartFadingAlpha > 0) {
			if (spriteRenderer != null) {
				spriteRenderer.color = new Color (spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, overrideStartFadingAlpha);				
			}
			if (tileMeshScript != null) {
				tileMeshScript.setAlpha (overrideStartFadingAlpha);
			}
			currentAlpha = overrideStartFadingAlpha;
		}

		startAlpha = currentAlpha;
	}

	/// <summary>
	/// The beganFading guard makes repeated trigger calls harmless and stops a collision from
	/// restarting a fade begun here.
	/// </summary>
	public void TriggerStartFading () {
		if (!beganFading) {
			setAlphaValues ();
			beganFading = true;
			StartCoroutine ("Fade");
		}
	}

	/// <summary>
	/// Only the first call after Start counts; later calls find the flag already cleared.
	/// </summary>
	public void TriggerBecomeInteractable () {
		if (waitForTriggerBecomeInteractable) {
			setAlphaValues ();
			waitForTriggerBecomeInteractable = false;
		}
	}

	IEnumerator Fade () {

		// Each frame lowers alpha by (startAlpha - alphaWhenDissapear) / timeToFade per second.
		// For example, fading from 1 to 0 over 2 s drops 0.5 per second, about 0.008 per frame at
		// 60 fps, so the object is destroyed after about 2 s. The last step can land just below
		// alphaWhenDissapear.
		while (currentAlpha > alphaWhenDissapear) {
			float alpha = currentAlpha;
			alpha -= (startAlpha - alphaWhenDissapear) / timeToFade * Time.deltaTime;

			if (spriteRenderer != null) {
				spriteRenderer.color = new Color (spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
			}
			if (tileMeshScript != null) {
				tileMeshScript.setAlpha (alpha);
			}
			if (meshRenderer != null) {
				meshRenderer.material.color = new Color (meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alpha);
			}
			currentAlpha = alpha;
			yield return null;
		}

		Destroy (this.gameObject);

	}

	/// <summary>
	/// Unsubscribes so triggers that outlive the platform stop calling into it. Destroyed triggers
	/// compare equal to null and are skipped.
	/// </summary>
	void OnDestroy(){
		foreach(TriggerScript t in triggerBecomeInteractableObjectScriptList){
			if (t != null) {
				t.m_callbackOnTrigger -= new TriggerScript.OnTriggerCallback (TriggerBecomeInteractable);
			}
		}
		foreach(TriggerScript t in triggerStartFadingObjectScriptList){
			if (t != null) {
				t.m_callbackOnTrigger -= new TriggerScript.OnTriggerCallback (TriggerStartFading);
			}
		}
	}

	/// <summary>
	/// Contact starts the fade without calling setAlphaValues, relying on the start alpha recorded
	/// when the platform became interactable.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll){
		if (!beganFading && !waitForTriggerBecomeInteractable) {
            if (coll.gameObject.tag == "rocketLeg" || coll.gameObject.tag == "engineBlock" )
            {
                beganFading = true;
                StartCoroutine("Fade");
            }
        }
	}
}
