/*
 * Plays audio clips back to back in a set order. Awake either builds one AudioSource per assigned
 * clip or keeps the sources already set, records each clip's length, and turns the digit string
 * into clip indices. CreateSequence then places callbacks on a paused DOTween sequence, each
 * starting when the previous clip ends. Play stops all sources and restarts from the first step,
 * and the shared index is reset along with the tween so each callback plays the next entry.
 */
using UnityEngine;
using DG.Tweening;

public class AudioSequence: MonoBehaviour {

    public AudioClip[] sounds;

    public AudioSource[] audio;
    public string sequenceString;
    public int[] sequence;

    float[] times;

    Sequence sequenceTween;

    int index;

    void Awake() {
        if (sounds != null && sounds.Length > 0) {
            audio = new AudioSource[sounds.Length];
            for (int i = 0; i < audio.Length; i++) {
                audio[i] = gameObject.AddComponent<AudioSource>();
                audio[i].clip = sounds[i];
                audio[i].playOnAwake = false;
            } 
        }

        times = new float[audio.Length];
        for (int i = 0; i < times.Length; i++) {
            times[i] = audio[i].clip.length;
        }

        // Each character must be a single digit naming a clip index, so "021" gives {0,2,1}. Any
        // other character makes int.Parse throw.
        sequence = new int[sequenceString.Length];
        for (int i = 0; i < sequenceString.Length; i++) {
            string seqChar = sequenceString[i].ToString();
            sequence[i] = int.Parse(seqChar);
        }

        CreateSequence();
    }

    public void RestartSequence() {
        index = 0;
        sequenceTween.Restart(true);
    }

    public void CreateSequence() {
        sequenceTween = DOTween.Sequence();
       
        float currTime = 0f;
        foreach (int sequenceIndex in sequence) {
            sequenceTween.InsertCallback(currTime, () => {

                int i = sequence [index];
                audio [i].Play ();
                index ++;
            } );

            // Callback start times are cumulative clip lengths. With clip lengths of 1.5 s and 2
            // s, the second step fires at 1.5 s and the third at 3.5 s.
            currTime += times[sequenceIndex];
        }

        // The tween is kept alive and paused so that RestartSequence can replay it any number of
        // times.
        sequenceTween.SetAutoKill(false);
        sequenceTween.Pause();
    }

    public void Play() {
        Stop();
        RestartSequence();
    }

    public void Stop() {
        sequenceTween.Pause();

        foreach (AudioSource source in audio) {
            source.Stop();
        }
    }

    void Update() {
    }
}
