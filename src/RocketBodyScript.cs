/*
 * Breaks the rocket body apart on contact with anything but a leg, or on a leg's second contact,
 * and ignores every collision once the rocket has exploded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RocketBodyScript : MonoBehaviour {

	public RocketScript rocketScript;

    /// <summary>
    /// Legs that have touched the body once; entries are never removed.
    /// </summary>
    List<GameObject> listOfCollidedLegs = new List<GameObject>();

	void OnCollisionEnter2D (Collision2D coll){
		if(!rocketScript.isRocketExploded){
			if(coll.gameObject.tag != "rocketLeg"){
                rocketScript.ReplaceRocketBodyWithPieces();
            }
            else if(listOfCollidedLegs.Contains(coll.gameObject))
            {
                rocketScript.ReplaceRocketBodyWithPieces();
            }
            else
            {
                listOfCollidedLegs.Add(coll.gameObject);
            }
		}
	}

}
