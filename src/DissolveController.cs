/*
 * Show activates the object and starts a coroutine that waits out a delay, then moves the
 * material's _Level from a start to an end value; Hide deactivates the object, which halts that
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DissolveController : MonoBehaviour
{
    public Material dissolveMaterial;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show(float startDissolve, float endDissolve, float transtitionTime, float delay)
    {
        gameObject.SetActive(true);
        this.dissolveMaterial.SetFloat("_Level", startDissolve);
        StartCoroutine(this.Dissolve(startDissolve, endDissolve, transtitionTime, delay));
    }

    private IEnumerator Dissolve(float startVal, float endVal, float transitionTime, float delay)
    {
        float elapsedTime = 0f;
        while (elapsedTime < delay)
        {
            yield return null;

            elapsedTime += Time.deltaTime;
        }

        // Carries the last frame's overshoot into the transition, so delay 1 and elapsed 1.02
        // start it at 0.02.
        elapsedTime -= delay;
        this.dissolveMaterial.SetFloat("_Level", startVal);
        while (elapsedTime < transitionTime)
        {
            // Linear blend clamped to 0..1, so start 0, end 1, time 2 and elapsed 0.5 give 0.25.
            this.dissolveMaterial.SetFloat("_Level", Mathf.Clamp(startVal + ((endVal - startVal) * elapsedTime) / transitionTime, 0f, 1f));
            yield return null;

            elapsedTime += Time.deltaTime;
        }

        // Sets the exact end value, unclamped.
        this.dissolveMaterial.SetFloat("_Level", endVal);
    }
}
