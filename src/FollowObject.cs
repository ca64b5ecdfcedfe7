/*
 * Keeps this object 0.7 units below objectToFollow each frame. Once the target is null, it
 * destroys itself if DestroyIfFollowObjectNull is set.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {

	public GameObject objectToFollow;
	public bool DestroyIfFollowObjectNull;
	
	// Update is called once per frame
	void Update () {
		if (objectToFollow != null) {
			this.transform.position = objectToFollow.transform.position + new Vector3(0,-0.7f,0);
		}else if (DestroyIfFollowObjectNull) {
			Destroy (this.gameObject);
		}
	}
}
