/*
 * Destroys any object whose tag matches the dynamic-trigger tag constant when it enters this
 * object's required 2D collider.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Destroyer : MonoBehaviour {
	
	
	void OnTriggerEnter2D(Collider2D other){
        if (other.tag == GameController.GameConstants.TAG_TRIGGER_DYNAMIC)
            Destroy(other.gameObject);
		}

}
