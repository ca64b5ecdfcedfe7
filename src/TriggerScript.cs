using UnityEngine;

/// <summary>
/// Calls its subscribers each time a collider enters the trigger.
/// </summary>
public class TriggerScript : MonoBehaviour {

	public delegate void OnTriggerCallback ();
	public OnTriggerCallback m_callbackOnTrigger;

	void OnTriggerEnter2D (Collider2D other) {
		if (m_callbackOnTrigger != null) {
			m_callbackOnTrigger ();
		}
	}
}
