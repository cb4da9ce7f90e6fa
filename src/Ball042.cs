/*
 * Runs a UI ball moved by physics and accelerometer input, and reacts to what it collides with.
 * Touching an object whose name starts with "Ball" plays an error sound and runs a prebuilt reset
 * animation that returns the ball to its start. Touching "Finish" shrinks the ball onto that
 * object and then fires Events. Any other collision only plays a hit sound. The rigidbody is
 * kinematic during the reset and finish animations, so collisions are ignored while they run.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Ball042 : Element
{
    public AudioSource hitSound, errorSound;
    public Image image;

    public GameObject particle;

    public Events events;

    public Rigidbody2D rigidbody;

    public AccelerometerListener accelerometerListener;

    Vector2 startPosition;

    Sequence tweenSequence;

    private void Awake()
    {
        // Captured before the ball moves, so the reset animation can return it here.
        startPosition = rect.anchoredPosition;

        // The sequence grows the ball to three times its size and fades it out in 0.2 s, waits 1
        // s, jumps to the start, then scales back and fades in over the last 0.5 s before calling
        // OnRestarted. It is kept alive and paused so that Restart can replay it.
        tweenSequence = DOTween.Sequence().Append(transform.DOScale(3f, 0.2f).SetEase(Ease.OutQuad)).Join(image.DOColor(Color.clear, 0.2f).SetEase(Ease.OutQuad)).AppendInterval(1f).Append(transform.DOLocalMove(startPosition, 0f)).AppendInterval(0.5f).Join(transform.DOScale(1f, 0.5f).SetEase(Ease.OutSine)).Join(image.DOColor(Color.white, 0.2f).SetEase(Ease.OutSine)).OnComplete(OnRestarted).SetAutoKill(false).Pause();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Restart()
    {
        particle.SetActive(true);

        accelerometerListener.enabled = false;

        // A kinematic ball can't be pushed, and OnCollisionEnter2D ignores collisions while the
        // ball is kinematic.
        rigidbody.isKinematic = true;

        // Rewinding first makes a sequence that has already finished play again from its
        // beginning.
        tweenSequence.Rewind();
        tweenSequence.Play();
    }

    void OnRestarted()
    {
        rigidbody.isKinematic = false;

        accelerometerListener.enabled = true;

        particle.SetActive(false);
    }

    void Complete(Vector2 finishPos)
    {
        // Being kinematic also blocks any later collision, so the finish is handled only once.
        rigidbody.isKinematic = true;
        transform.DOScale(0f, 1f).SetEase(Ease.InSine);
        // The move takes 0.25 s and the shrink takes 1 s, so Events fire once the ball arrives,
        // while it is still shrinking.
        transform.DOMove(finishPos, 0.25f).SetEase(Ease.InSine).OnComplete(OnCompleted);
    }

    private void OnCompleted()
    {
        events.Action();
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!rigidbody.isKinematic)
        {
            if (collision.gameObject.name.StartsWith("Ball"))
            {
                Restart();
                errorSound.Play();
            }
            else if (collision.gameObject.name == "Finish")
            {
                Complete(collision.transform.position);
            }
            else
            {
                hitSound.Play();
            }
        }
    }
}
