using UnityEngine;

/// <summary>
/// The rocket: its body, its engine block, and the pieces that take the body's place in a crash.
/// </summary>
public class RocketScript : MonoBehaviour {

	public GameObject RocketBody;
	public Rigidbody2D engineBlockRigidBody;
	public RocketBodyPiecesScript rocketBodyPieces;
	public bool isRocketExploded;

	/// <summary>
	/// Puts the pieces where the body is and activates them, so their center of explosion pushes them
	/// apart. Only the first call acts.
	/// </summary>
	public void ReplaceRocketBodyWithPieces () {
		if (isRocketExploded) {
			return;
		}
		isRocketExploded = true;
		rocketBodyPieces.transform.position = RocketBody.transform.position;
		rocketBodyPieces.transform.rotation = RocketBody.transform.rotation;
		rocketBodyPieces.gameObject.SetActive (true);
		RocketBody.SetActive (false);
		GameController.instance.timer.RocketCrashed ();
	}
}
