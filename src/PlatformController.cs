using UnityEngine;

/// <summary>
/// Marks a moving platform; the rocket's legs make no scraping sparks on one.
/// </summary>
public class PlatformController : MonoBehaviour {
}
