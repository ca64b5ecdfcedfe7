/*
 * Plays sounds in step with a ParticleSystem on the same object. Each time a cycle of length
 * duration reaches the first burst's time, and once per emission interval, it plays a mortar clip
 * at once and an explosion clip delayed by the particles' start lifetime. The clip and pitch are
 * picked at random for each sound.
 */
using UnityEngine;
using System.Collections;

public class FireworksAudioScript : MonoBehaviour {
	enum FireworksSoundType{
		Mortar,
		Explosion
	}
	public AudioSource audioSource;
	public AudioClip[] mortarSounds;
	public AudioClip[] explodeSounds;

	private float duration;
	private float lifeTime;
	private float emissionRate;

	private float emissionShootRate;

	private float firstBurstDelay;
	private float timeElapsed;
	private float timeSinceLastEmissionRateShot;
	private bool burstShot;

	// Use this for initialization
	void Start () {
		ParticleSystem particles = GetComponent<ParticleSystem> ();
		duration = particles.duration;
		lifeTime = particles.startLifetime;
		emissionRate = particles.emission.rate.constantMax;
		// Seconds between continuous-emission sounds; a rate of 4 gives 0.25 s. A rate of 0 gives
		// infinity, so the continuous branch in Update never fires.
		emissionShootRate = 1.0f/emissionRate;
		ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[particles.emission.burstCount];
		particles.emission.GetBursts (bursts);
		// Needs at least one burst configured, or indexing bursts[0] throws.
		firstBurstDelay = bursts [0].time;
		timeElapsed = 0;
	}

	void Update(){
		timeElapsed += Time.deltaTime;
		timeSinceLastEmissionRateShot += Time.deltaTime;

		// Wraps the elapsed time every duration so the burst sound plays once per cycle.
		if (timeElapsed > duration) {
			timeElapsed -= duration;
			burstShot = false;
		}

		if (!burstShot && timeElapsed >= firstBurstDelay) {
			StartCoroutine (PlayDelayedSound (FireworksSoundType.Mortar, 0));
			StartCoroutine (PlayDelayedSound (FireworksSoundType.Explosion, lifeTime));
			burstShot = true;
		}

		if (timeSinceLastEmissionRateShot >= emissionShootRate) {
			// Subtracting the interval rather than zeroing keeps leftover time, so a long frame's
			// backlog is caught up one sound per frame.
			timeSinceLastEmissionRateShot -= emissionShootRate;
			StartCoroutine (PlayDelayedSound (FireworksSoundType.Mortar, 0));
			StartCoroutine (PlayDelayedSound (FireworksSoundType.Explosion, lifeTime));
		}

	}

	IEnumerator PlayDelayedSound(FireworksSoundType type, float delay){
		AudioClip audioClip = null;
		yield return new WaitForSeconds (delay);

		if (type == FireworksSoundType.Mortar) {
			audioClip = mortarSounds [Random.Range (0, mortarSounds.Length)];
			// With float arguments, Random.Range picks a pitch between 1 and 1.3 inclusive.
			audioSource.pitch = Random.Range (1, 1.3f);
		} else if (type == FireworksSoundType.Explosion) {
			audioClip = explodeSounds [Random.Range (0, explodeSounds.Length)];
			audioSource.pitch = Random.Range (0.7f, 1.7f);
		}

		if (audioClip != null && audioSource != null) {
			audioSource.PlayOneShot (audioClip);
		}
	}

	/// <summary>
	/// Drops any sounds still waiting on their delay.
	/// </summary>
	void OnDestroy(){
		StopAllCoroutines ();
	}

}
