/*
 * Shakes the camera by jittering its position each frame for one second, easing off over the last
 * quarter, then returns it to the position recorded in Start. StartShakeAnimation begins the
 * coroutine; EndShakeAnimation stops it early and restores that position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    IEnumerator shakeCoroutine;
    Vector3 originalCamPos;
    private float duration = 1.0f;
    private float magnitude = 0.5f;

    void Start()
    {
        originalCamPos = gameObject.transform.position;
    }

    public void StartShakeAnimation()
    {
        shakeCoroutine = Shake();
        StartCoroutine(shakeCoroutine);
    }

    public void EndShakeAnimation()
    {
        StopCoroutine(shakeCoroutine);
        gameObject.transform.position = originalCamPos;
    }

    private IEnumerator Shake()
    {
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // The damper stays 1 until 75% done, then falls linearly to 0. At 0.875 complete it is
            // 1 - (3.5 - 3) = 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Debug.Log(y);

            // x is absolute and y centres on 1.5 rather than on originalCamPos. Only z comes from
            // the recorded position.
            this.gameObject.transform.position = new Vector3(x, y + 1.5f, originalCamPos.z);
            yield return null;
        }

        this.gameObject.transform.position = originalCamPos;
    }
}
