/*
 * Shows and hides UI images, either at once or by a timed alpha fade. Game input is blocked while
 * a fade runs. The scene classes call it with one (image, active) pair per background they might
 * show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ImageHelper
{
    public static float duration = 1.2f;

    /// <summary>
    /// Images being shown are reset to opaque white, because a fade leaves a partial alpha on the
    /// colour.
    /// </summary>
    public static void SetImagesActive(params (Image image, bool active)[] targets)
    {
        foreach (var (image, active) in targets)
        {
            if(active)
            {
                image.color = Color.white;
            }

            image.gameObject.SetActive(active);
        }
    }

    public static IEnumerator SetImagesActiveWithAnimation(params (Image image, bool active)[] targets)
    {
        var needModImages = new Dictionary<Image, bool>();
        foreach (var (image, active) in targets)
        {
            // Only images whose active flag differs are faded. Hidden ones are activated first so
            // they are drawn while they fade in.
            if (image.gameObject.activeSelf != active)
            {
                needModImages[image] = active;

                if(!image.gameObject.activeSelf)
                {
                    image.gameObject.SetActive(true);
                }
            }
        }

        // With nothing to change, the coroutine ends without blocking input.
        if (needModImages.Count == 0)
        {
            yield break;
        }

        Singleton<GameManager>.instance.BlockInput(true);

        for (var t = 0f; t < duration; t += Time.deltaTime)
        {
            foreach (var (image, active) in needModImages)
            {
                // Example: with duration 1.2 and t 0.3, an image fading in has alpha 0.25 and one
                // fading out has 0.75.
                image.color = new Color(1, 1, 1, active ? t / duration : 1 - t / duration);
            }

            yield return 0;
        }

        foreach (var (image, active) in needModImages)
        {
            if (active)
            {
                image.color = Color.white;
            }
            else
            {
                // Faded-out images are deactivated only after the loop, once their alpha has
                // dropped toward zero.
                image.gameObject.SetActive(false);
            }
        }

        Singleton<GameManager>.instance.BlockInput(false);
    }
}
