using UnityEngine;

public class RocketLegSparkScript : MonoBehaviour {

	public ParticleSystem ps;
	public int particlesBurst;

	private Rigidbody2D rb2D;

	public float speedScratchSparksAppear;
	public float minDelayBetweenSparks;
	/// <summary>
	/// Landing and scraping share this cooldown. It starts at 0, so no sparks appear until
	/// minDelayBetweenSparks seconds after start.
	/// </summary>
	private float timeLastSpark;

	void Start () {
		rb2D = GetComponent<Rigidbody2D> (); //get the rocket's rigidbody
	}

	void OnCollisionEnter2D(Collision2D coll) 
	{
		//scratch sparks when the rabbit lands on the ground
		if(coll.gameObject.tag == "platform" && (Time.time - timeLastSpark >= minDelayBetweenSparks))
		{
			ps.Emit (particlesBurst); //emit the specified amount of particles
			timeLastSpark = Time.time;
		}
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		//scratch sparks when the ground rapidly scratches past the rocket's legs
		if (coll.gameObject.tag == "platform" && (Time.time - timeLastSpark >= minDelayBetweenSparks)) 
		{
			// Squared speed is compared to avoid a square root, so a threshold of 3 becomes 9.
			// Platforms with a PlatformController never get scraping sparks.
			if(rb2D.velocity.sqrMagnitude > (speedScratchSparksAppear * speedScratchSparksAppear) && coll.gameObject.GetComponent<PlatformController>() == null)
			{
				ps.Emit (particlesBurst); //emit the specified amount of particles
				timeLastSpark = Time.time;
			}
		}
	}
}
