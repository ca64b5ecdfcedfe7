using UnityEngine;
using System.Collections;

/// <summary>
/// Animates the 2048 title image.
/// </summary>
public class LCTitleMeshScript : MonoBehaviour
{
    public Material material;

    /// <summary>
    /// Grab a reference to our title mesh's material.
    /// </summary>
    void Awake()
    {
        material = GetComponentInChildren<PolygonMeshExtrude>().material;
        material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
    }

    /// <summary>
    /// Hides the title mesh.
    /// </summary>
    public void Hide()
    {
        // Deactivating also stops any running Fade coroutine.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Show and fade the title mesh.
    /// </summary>
    /// <param name="startCol">Fade start color.</param>
    /// <param name="endCol">Fade end color.</param>
    /// <param name="transtitionTime">Fade time (in seconds).</param>
    /// <param name="delay">How long to wait before starting the fade.</param>
    public void Show(Color startCol, Color endCol, float transtitionTime, float delay)
    {
        gameObject.SetActive(true);
        // Holds transparent white until the delay ends and Fade applies startCol.
        material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
        StartCoroutine(Fade(startCol, endCol, transtitionTime, delay));
    }

    /// <summary>
    /// Fade in/out the title mesh.
    /// </summary>
    /// <param name="startCol">Fade start color.</param>
    /// <param name="endCol">Fade end color.</param>
    /// <param name="transitionTime">Fade time (in seconds).</param>
    /// <param name="delay">How long to wait before doing the fade.</param>
    IEnumerator Fade(Color startCol, Color endCol, float transitionTime, float delay)
    {
        float elapsedTime = 0;

        // Wait until delay completes.
        while (elapsedTime < delay)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // Carry the overshoot from the last delay frame into the fade so it stays on schedule. For
        // example, a delay of 0.5 reached at 0.52 starts the fade at 0.02.
        elapsedTime -= delay;

        // Set our start color.
        material.SetColor("_Color", startCol);

        // Interpolate our fade.
        while (elapsedTime < transitionTime)
        {            
            // A transitionTime of zero or less skips this loop, so there is no divide by zero and
            // only endCol is applied.
            material.SetColor("_Color", Color.Lerp(startCol, endCol, elapsedTime / transitionTime));

            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // Make sure we are done with our fade.
        material.SetColor("_Color", endCol);
    }
}
