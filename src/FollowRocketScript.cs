/*
 * Moves a Rigidbody2D toward or away from the game's rocket or another transform, by steady speed,
 * ramped force or a single impulse, and can turn it to face its heading. Movement is gated by
 * waitForTrigger: with no activation triggers it runs from the first physics step. Otherwise Start
 * subscribes TriggerActivate and TriggerDeactivate to the configured triggers, which flip the
 * gate, limit the number of activations and arm an optional start delay. FixedUpdate does all the
 * movement and needs the rocket to exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowRocketScript : MonoBehaviour {
	public enum FollowMode{
		Rocket,
		RocketOpposite,
		Object,
		ObjectOnStart
	}
	public FollowMode followMode;

	public float Speed = 1;
	public float Force = 1;
	[Tooltip("If ForceMax > Force then it will take random value between Force and ForceMax on start")]
	public float ForceMax = 1;

	[Tooltip("If we want to rotate towards pursued object")]
	public bool RotateTowardsObject;
	public Transform ForwardDirectionObject;
	public float RotateSpeed;

	[Tooltip("For Rocket follow mode - leave this empty")]
	public Transform followObject;

	/// <summary>
	/// Direction captured once in Start for ObjectOnStart, so the object keeps flying the same way
	/// even if the target moves.
	/// </summary>
	Vector2 initialDirVec;

	public enum MoveMode{
		Speed,
		Force,
		Impulse
	}
	public MoveMode moveMode;

	public float TimeToGetFullSpeed;
	public float TimeToGetFullForce;

	/// <summary>
	/// currentForce is the target force. currentForceTemp ramps toward it in Force mode, and
	/// currentSpeed ramps toward Speed in Speed mode.
	/// </summary>
	float currentForce;
	float currentForceTemp;
	float currentSpeed;

	Rigidbody2D rb2D;

	[Header("Trigger stuff")]
	public List<TriggerScript> ActivateTriggerList;
    public List<TriggerScript> DeactivateTriggerList;
	[Tooltip("Set -1 for unliminted number of trigger activation")]
	public int numberTriggerActivations = -1;
	public float delay;
	float delayLeft;
	bool waitForTrigger;

	public List<TriggerContinuousScript> ActivateTrigContEnterList;
	public List<TriggerContinuousScript> ActivateTrigContExitList;
	public List<TriggerContinuousScript> DeactivateTrigContEnterList;
	public List<TriggerContinuousScript> DeactivateTrigContExitList;

	void Awake() {
        rb2D = GetComponent<Rigidbody2D>();
    }

	void Start() {
		if (followMode == FollowMode.ObjectOnStart) {
			initialDirVec = followObject.position - this.transform.position;
		}

		// With Force 2 and ForceMax 5 the force is a random value in that range, such as 3.7. If
		// ForceMax is not above Force, it is just Force.
		if (ForceMax <= Force) {
			currentForce = Force;
		} else {
			currentForce = Random.Range (Force, ForceMax);
		}

		//Set trigger activations
		if ((ActivateTriggerList == null || ActivateTriggerList.Count == 0) && (ActivateTrigContEnterList == null || ActivateTrigContEnterList.Count == 0 ) && (ActivateTrigContExitList == null || ActivateTrigContExitList.Count == 0) ){
			waitForTrigger = false;
		} else {
			waitForTrigger = true;
			foreach (TriggerScript t in ActivateTriggerList) {
				t.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback (TriggerActivate);
			}
			foreach (TriggerContinuousScript t in ActivateTrigContEnterList) {
				t.m_callbackOnTriggerEnter += new TriggerContinuousScript.OnTriggerCallback (TriggerActivate);
			}
			foreach (TriggerContinuousScript t in ActivateTrigContExitList) {
				t.m_callbackOnTriggerExit += new TriggerContinuousScript.OnTriggerCallback (TriggerActivate);
			}

		}

		//Set trigger Deactivations
		foreach (TriggerScript t in DeactivateTriggerList) {
			t.m_callbackOnTrigger += new TriggerScript.OnTriggerCallback (TriggerDeactivate);
		}
		foreach (TriggerContinuousScript t in DeactivateTrigContEnterList) {
			t.m_callbackOnTriggerEnter += new TriggerContinuousScript.OnTriggerCallback (TriggerDeactivate);
		}
		foreach (TriggerContinuousScript t in DeactivateTrigContExitList) {
			t.m_callbackOnTriggerExit += new TriggerContinuousScript.OnTriggerCallback (TriggerDeactivate);
		}
	}

	public void TriggerActivate(){
		if (waitForTrigger) {
			// -1 means unlimited, a positive count is used up one per activation, and 0 ignores
			// further activations. With 2, the third activation does nothing.
			if (numberTriggerActivations < 0 || numberTriggerActivations > 0) {
				// Resetting the force ramp makes each activation build up force from zero again.
				currentForceTemp = 0;
				waitForTrigger = false;
				if (numberTriggerActivations > 0) {
					numberTriggerActivations--;
				}
				if (delay > 0) {
					delayLeft = delay;
				}
			}
		}
	}
    /// <summary>
    /// Stops movement and resets the speed ramp; the force ramp is reset on the next activation
    /// instead.
    /// </summary>
    public void TriggerDeactivate()
    {
		waitForTrigger = true;
		currentSpeed = 0;
    }

    void FixedUpdate() {
        if (!waitForTrigger)
        {
            if (rb2D != null && GameController.instance.rocket != null)
            {
				// Counts the delay down in physics steps and skips moving until it runs out. On
				// the step where it crosses zero, the object already moves.
				if (delayLeft > 0) {
					delayLeft -= Time.fixedDeltaTime;
					if (delayLeft > 0) {
						return;
					}
				}
                Vector2 directionFly = Vector2.zero;

                switch (followMode) {
                    case FollowMode.Rocket:
                        // Rocket mode heads to the rocket body and RocketOpposite flees it; Object
                        // needs followObject set.
                        directionFly = GameController.instance.rocket.RocketBody.transform.position - this.transform.position;
                        break;
                    case FollowMode.RocketOpposite:
                        directionFly = this.transform.position - GameController.instance.rocket.RocketBody.transform.position;
                        break;
                    case FollowMode.Object:
                        directionFly = followObject.position - this.transform.position;
                        break;
                    case FollowMode.ObjectOnStart:
                        directionFly = initialDirVec;
                        break;
                    default:
                        throw new System.NotImplementedException("Not implemented follow mode: " + followMode.ToString());
                }

                switch (moveMode){
                    case MoveMode.Force:
						// The ramp adds currentForce * step / TimeToGetFullForce each step. For
						// force 10 over 2 s with 0.02 s steps, it adds 0.1 per step and reaches 10
						// after 100 steps. The force passed to AddForce is further scaled by the
						// step length.
						if (TimeToGetFullForce == 0) {
							currentForceTemp = currentForce;
						} else {
							currentForceTemp = Mathf.Clamp (currentForceTemp + currentForce * Time.fixedDeltaTime / TimeToGetFullForce, 0, currentForce);
						}
						// When the object sits on its target, the normalized direction is zero and
						// no force is applied.
						rb2D.AddForce (directionFly.normalized  * currentForceTemp * Time.fixedDeltaTime, ForceMode2D.Force);
                        break;
                    case MoveMode.Impulse:
                        // One push per activation: the impulse is applied once, and the component
                        // then deactivates itself until the next trigger.
                        rb2D.AddForce(directionFly.normalized * currentForce, ForceMode2D.Impulse);
                        this.TriggerDeactivate();
                        break;
                    case MoveMode.Speed:
						if (TimeToGetFullSpeed == 0) {
							currentSpeed = Speed;
						} else {
							// Same ramp as Force mode, toward Speed.
							currentSpeed = Mathf.Clamp (currentSpeed + Speed * Time.fixedDeltaTime / TimeToGetFullSpeed, 0, Speed);
						}
						// MovePosition steps the body by currentSpeed * step along the direction,
						// moving it directly rather than through forces.
						rb2D.MovePosition ((Vector2)this.transform.position + directionFly.normalized * currentSpeed * Time.fixedDeltaTime);
                        break;
                    default:
                        throw new System.NotImplementedException("Not implemented move mode: " + moveMode.ToString());
                }

                if (RotateTowardsObject) {
                    // Rotation only applies in the modes where the direction tracks a live target;
                    // ForwardDirectionObject must be set.
                    if (followMode == FollowMode.Rocket || followMode == FollowMode.Object) { 
                        float targetRotation = Mathf.Atan2(directionFly.y, directionFly.x) * Mathf.Rad2Deg;

                        Vector2 forwardVec = ForwardDirectionObject.position - this.transform.position;

                        // Subtracting the current z angle leaves the forward marker's angle in the
                        // object's local frame. targetRotation minus it is then the z rotation
                        // that lines the marker up with the direction. For example, a direction
                        // straight up (90) with the marker on the local right (0) gives 90.
                        float actualRotation = Mathf.Atan2(forwardVec.y, forwardVec.x) * Mathf.Rad2Deg - this.transform.rotation.eulerAngles.z;

                        Quaternion q1 = Quaternion.AngleAxis(targetRotation - actualRotation, Vector3.forward);

                        // RotateSpeed * step is the Slerp fraction, so each physics step closes
                        // that share of the remaining angle.
                        Quaternion realRotation = Quaternion.Slerp(this.transform.rotation, q1, RotateSpeed  * Time.fixedDeltaTime);
                        rb2D.MoveRotation(realRotation.eulerAngles.z);
                    }
                    
                }
            }
        }
	}
}
