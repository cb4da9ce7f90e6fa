/*
 * Keeps a physics ball drifting by giving it random pushes at random intervals. A UI indicator
 * fills only while the ball overlaps the listener trigger, and it drains when the ball leaves. The
 * fill level also raises the move sound's pitch. Update counts down the timer and raises a flag,
 * and FixedUpdate then applies the push during a physics step. Once the indicator is full, the
 * ball freezes, its accelerometer control is switched off, and the Events component fires.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using DG.Tweening.Core;

public class Ball018 : MonoBehaviour
{
    public RectTransform listener; //затычка, скажет что шарик на месте
    public Image indicator;
    public float fillAmount;
    public Vector2 forceDelayRange;
    public float forceMultiplier;

    [Space(5)]
    public AudioSource moveAudio;

    /// <summary>
    /// Seconds left until the next push. It starts at zero, so the first Update already requests a
    /// push.
    /// </summary>
    private float forceTime;
    private Rigidbody2D rigidbody2D;
    private bool toForce, isProcessed;

    public void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
    }

    

    private void Complete()
    {
        // Disabling this component stops Update, so completion runs only once. It also makes the
        // trigger handlers return early.
        this.enabled = false;

        GetComponent<AccelerometerListener>().enabled = false;

        rigidbody2D.isKinematic = true;

        moveAudio.Stop();

        GetComponent<Events>().Action();
    }

    private void FixedUpdate()
    {
        if (toForce)
        {
            // Update keeps setting the flag until this runs, because only this step resets
            // forceTime to a new random delay.
            toForce = false;

            forceTime = UnityEngine.Random.Range(forceDelayRange.x, forceDelayRange.y);

            // Each axis gets a magnitude from 0.2 to 0.5 with a random sign. For example, a draw
            // of 0.4 gives 0.2 + 0.12 = 0.32, which is then negated half of the time.
            Vector2 force = new Vector2(
                (0.2f + UnityEngine.Random.value * 0.3f) * (UnityEngine.Random.value < 0.5f ? -1 : 1),
                (0.2f + UnityEngine.Random.value * 0.3f) * (UnityEngine.Random.value < 0.5f ? -1 : 1)
            );

            force *= forceMultiplier;

            rigidbody2D.AddForce(force);
        }
    }

    private void Update()
    {
        var dt = Time.deltaTime;

        forceTime -= dt;

        if (forceTime < 0f)
        {
            toForce = true;
        }

        // Fill and drain rate per frame. Filling uses half of it and draining uses all of it, so
        // with fillAmount 0.5 it fills at 0.25 per second and drains at 0.5.
        var k = fillAmount * dt;

        if (isProcessed)
        {
            if (indicator.fillAmount < 1f)
            {
                indicator.fillAmount = Mathf.Clamp01(indicator.fillAmount + k / 2f);

                // Maps a fill of 0 to 1 onto a pitch of 0.8 to 1.2.
                moveAudio.pitch = 0.8f + indicator.fillAmount * 0.4f;
            }

            // Clamp01 lets the fill land exactly on 1, so this equality can become true.
            if (indicator.fillAmount == 1f)
            {
                Complete();
            }
        }
        else
        {
            // The indicator never drains below 0.05.
            if (indicator.fillAmount > 0.05f)
            {
                indicator.fillAmount = Mathf.Clamp(indicator.fillAmount - k, 0.05f, 1f);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Unity still delivers trigger callbacks to disabled components, so this guard keeps a
        // finished ball from starting to fill again.
        if (!enabled) return;

        if (collision.gameObject == listener.gameObject)
        {
            isProcessed = true;

            moveAudio.Play();
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (!enabled) return;

        if (collision.gameObject == listener.gameObject)
        {
            isProcessed = false;

            moveAudio.Stop();
        }
    }
}
