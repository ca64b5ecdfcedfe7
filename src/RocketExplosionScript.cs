/*
 * On start, enables the optional light particle object only when the current level pack id is 3.
 */
using UnityEngine;

public class RocketExplosionScript : MonoBehaviour
{
    public GameObject SpriteLightParticleObject;

    // Use this for initialization
    void Start()
    {
        if (SpriteLightParticleObject != null && GameController.instance.currentLevelPackId == 3)
        {
            SpriteLightParticleObject.SetActive(true);
        }
    }
}
