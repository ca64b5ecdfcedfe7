using UnityEngine;

/// <summary>
/// Calls its subscribers when a collider enters the trigger, and others when one leaves it.
/// </summary>
public class TriggerContinuousScript : MonoBehaviour {

	public delegate void OnTriggerCallback ();
	public OnTriggerCallback m_callbackOnTriggerEnter;
	public OnTriggerCallback m_callbackOnTriggerExit;

	void OnTriggerEnter2D (Collider2D other) {
		if (m_callbackOnTriggerEnter != null) {
			m_callbackOnTriggerEnter ();
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (m_callbackOnTriggerExit != null) {
			m_callbackOnTriggerExit ();
		}
	}
}
