/*
 * Measures frames per second while enabled: every frequency seconds it divides the frames rendered
 * by the real time that passed, rounds, and writes the result to the UI Text on this object. For
 * example, 12 frames over 0.2 s shows "60 fps".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour {

  private Text guiText;

  public float frequency = 0.2f;

  public int FramesPerSec { get; protected set; }

  private void Start() {
    guiText = GetComponent<Text>();
  }

  private void OnEnable() {
    StartCoroutine(FPS());
  }

  private void OnDisable() {
    StopCoroutine(FPS());
  }

  private IEnumerator FPS() {
    for (;;) {
      var lastFrameCount = Time.frameCount;
      var lastTime = Time.realtimeSinceStartup;

      yield return new WaitForSeconds(frequency);

      var timeSpan = Time.realtimeSinceStartup - lastTime;
      var frameCount = Time.frameCount - lastFrameCount;

      FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

      guiText.text = $"{FramesPerSec.ToString()} fps";
    }
  }
}
