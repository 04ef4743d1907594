using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ColorFadeText : MonoBehaviour
{
    public Text textComponent; // Reference to the Text UI component
    public Color startColor = Color.red; // Starting color of the text
    public Color targetColor = Color.white; // Target color of the text
    public float fadeDuration = 2f; // Duration of the fade effect

    void Start()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<Text>(); // Automatically find the Text component if not assigned
        }
        StartCoroutine(ContinuousFadeTextColor()); // Start the continuous fade effect
    }

    /// <summary>
    /// Runs forever, swapping the two colours after each leg, so the text ping-pongs between them
    /// every fadeDuration seconds.
    /// </summary>
    IEnumerator ContinuousFadeTextColor()
    {
        while (true) // Keep the fade effect going indefinitely
        {
            float elapsedTime = 0f;

            // Interpolate the color of the text from start to target over the specified duration
            while (elapsedTime < fadeDuration)
            {
                // The last frame of each leg ends just short of targetColor, because the loop
                // exits before t reaches 1.
                textComponent.color = Color.Lerp(startColor, targetColor, elapsedTime / fadeDuration);
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            // Swap start and target colors for the next fade cycle
            Color temp = startColor;
            startColor = targetColor;
            targetColor = temp;
        }
    }
}
