/*
 * Removes something once any of its configured triggers fires. Start subscribes DestroyMethod to
 * one-shot triggers and to the enter or exit callbacks of continuous triggers, and DestroyMethod
 * starts a single delayed coroutine. When the delay runs out, the coroutine either breaks the
 * game's rocket into pieces, optionally setting the engine block's mass, or destroys this
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestroyOnTriggerScript : MonoBehaviour {

    public List<TriggerScript> triggerList = new List<TriggerScript>();
    public float delayDestroyAfterTrigger;
	public List<TriggerContinuousScript> DestroyTrigContEnterList;
	public List<TriggerContinuousScript> DestroyTrigContExitList;
	public bool DestroyRocket;

	public bool setRocketEngineBlockMassOnDestroy;
	public float RocketEngineBlockMassOnDestroy = 0.01f;

	bool isDestroyActivated;

    // Use this for initialization
    void Start() {
        if (triggerList != null && triggerList.Count > 0) {
            foreach (TriggerScript trigger in triggerList) {
                trigger.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback(DestroyMethod);
            }
        }

		if (DestroyTrigContEnterList != null && DestroyTrigContEnterList.Count > 0) {
			foreach (TriggerContinuousScript trigger in DestroyTrigContEnterList) {
				trigger.m_callbackOnTriggerEnter += new TriggerContinuousScript.OnTriggerCallback(DestroyMethod);
			}
		}

		if (DestroyTrigContExitList != null && DestroyTrigContExitList.Count > 0) {
			foreach (TriggerContinuousScript trigger in DestroyTrigContExitList) {
				trigger.m_callbackOnTriggerExit += new TriggerContinuousScript.OnTriggerCallback(DestroyMethod);
			}
		}
    }

    /// <summary>
    /// Adding a trigger before Start runs subscribes it twice, once here and once in Start's loop.
    /// The isDestroyActivated guard stops the second call from starting another countdown.
    /// </summary>
    public void AddDestroyTrigger(TriggerScript triggerScript)
    {
        triggerScript.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback(DestroyMethod);
        triggerList.Add(triggerScript);
    }

	void DestroyMethod()
    {
		if (!isDestroyActivated) {
			StartCoroutine (DestroyCoroutine ());
		}
    }

	/// <summary>
	/// The flag is set before the first yield, and StartCoroutine runs the body up to that yield at
	/// once, so later trigger calls in the same frame are ignored. The flag is never cleared, so
	/// this runs once per component.
	/// </summary>
	IEnumerator DestroyCoroutine(){
		isDestroyActivated = true;
		float delay = delayDestroyAfterTrigger;
		// Counts down with frame time. With a delay of 0 or less the loop is skipped, and the
		// destruction happens inside the StartCoroutine call itself.
		while (delay > 0) {
			delay -= Time.deltaTime;
			yield return 0;
		}

		// In this branch the GameObject itself is kept. useAutoMass is switched off first so the
		// assigned mass is not recalculated from the colliders.
		if (DestroyRocket) {
			GameController.instance.rocket.ReplaceRocketBodyWithPieces();
			if (setRocketEngineBlockMassOnDestroy) {
				GameController.instance.rocket.engineBlockRigidBody.useAutoMass = false;
				GameController.instance.rocket.engineBlockRigidBody.mass = RocketEngineBlockMassOnDestroy;
			}
		} else {
			Destroy (gameObject);
		}

		yield return null;
	}

}
