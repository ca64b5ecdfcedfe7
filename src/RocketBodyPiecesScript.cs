/*
 * Holds inspector references to six body piece objects and a center object, with no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class RocketBodyPiecesScript : MonoBehaviour {

    public GameObject rocketBodyPiece1, rocketBodyPiece2, rocketBodyPiece3, rocketBodyPiece4, rocketBodyPiece5, rocketBodyPiece6;

    public GameObject centerOfExplosion;
}
