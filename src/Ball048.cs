/*
 * Moves a ball by physics with an accelerometer listener attached, and reacts to triggers by
 * object name: "Hole..." sends the ball back to its start through a shrink-and-return tween, while
 * "ButtonHole..." advances that object's sprite and fires this object's Events. The kinematic flag
 * doubles as a busy marker that Restart sets, the trigger handler checks and OnRestarted clears.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Ball048 : Element
{
    public Events puzzleEvents;
    public AudioSource hitSound;
    public AudioSource hitButtonSound;
    public AudioSource errorSound;

    Vector2 startPosition;
    new Rigidbody2D rigidbody;
    AccelerometerListener accelerometerListener;

    void Start()
    {
        startPosition = rect.anchoredPosition;
        rigidbody = GetComponent<Rigidbody2D>();
        accelerometerListener = GetComponent<AccelerometerListener>();
    }

    void Restart(Vector2 holePos)
    {
        accelerometerListener.enabled = false;
        rigidbody.isKinematic = true;

        // Join runs the move into the hole alongside the shrink. The "Reset" action fires once the
        // shrink ends, before the ball travels back and regrows.
        DOTween.Sequence()
            .Append(transform.DOScale(0, 0.5f).SetEase(Ease.InSine).OnComplete(() =>
            {
                rigidbody.isKinematic = true;
                puzzleEvents.ActionById("Reset");
            }))
            .Join(transform.DOLocalMove(holePos, 0.5f).SetEase(Ease.OutSine))
            .Append(transform.DOLocalMove(startPosition, 0.3f))
            .Append(transform.DOScale(1, 0.5f).SetEase(Ease.OutSine))
            .OnComplete(OnRestarted);
    }

    void OnRestarted()
    {
        rigidbody.isKinematic = false;
        accelerometerListener.enabled = true;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Ignores triggers while a restart is running.
        if (rigidbody.isKinematic)
            return;

        if (collision.gameObject.name.StartsWith("Hole"))
        {
            Restart(collision.transform.GetComponent<RectTransform>().anchoredPosition);
            errorSound.Play();
        }
        else if (collision.gameObject.name.StartsWith("ButtonHole"))
        {
            collision.gameObject.GetComponent<ChangeSprite>().Next();
            GetComponent<Events>().Action();
            hitButtonSound.Play();
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        hitSound.Play();
    }
}
