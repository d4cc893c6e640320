/*
 * Waits for a delay chosen by screen aspect ratio and then invokes delayFinished. Each enable
 * works out width divided by height, picks one of three inspector delays and starts the coroutine.
 * StartDelay restarts any wait already running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityDebugger;

public class AspectRatioDelay : MonoBehaviour
{
    const float AR18_9 = 2;
    const float AR16_9 = 1.6842105f;
    public float delay16_9 = 1.5f;
    public float delay18_9 = 1.8f;
    public float delay4_3;
    float delay;
    public UnityEvent delayFinished;

    Coroutine routine;
    private void OnEnable()
    {
        delay = 0;
        float aspectRatio = (float)Screen.width / Screen.height;
        // Comparisons are strict: 2340x1080 (about 2.17) takes delay18_9, 1920x1080 (about 1.78)
        // takes delay16_9, and an exact 2.0 falls through to delay16_9.
        if (aspectRatio > AR18_9)
        {
            delay = delay18_9;
        }
        else if (aspectRatio > AR16_9)
        {
            delay = delay16_9;
        }
        else
        {
            // 1024x768 (about 1.33) lands here; delay4_3 defaults to 0.
            delay = delay4_3;
        }
        Debugger.Log("Screen: " + Screen.width + " , " + Screen.height + " aR: " + aspectRatio + " d: " + delay);
        StartDelay();
    }

    public void StartDelay()
    {
        // StartCoroutine fails on an inactive object, so calls made while disabled are ignored.
        if (!isActiveAndEnabled)
        {
            return;
        }
        if (routine != null)
        {
            StopCoroutine(routine);
        }
        routine = StartCoroutine(RunDelay());
    }

    IEnumerator RunDelay()
    {
        yield return new WaitForSeconds(delay);
        // Cleared before the event fires, so a listener can call StartDelay again without stopping
        // itself.
        routine = null;
        if (delayFinished != null)
        {
            delayFinished.Invoke();
        }
    }

    public void CancelDelay()
    {
        if (routine != null)
        {
            StopCoroutine(routine);
        }
    }
}
