/*
 * Uses the same sampling as the UI Text counter but writes to a legacy GUIText component: frames
 * counted during each wait of frequency seconds, divided by the real time elapsed and rounded, so
 * 30 frames in 0.5 s shows "60 fps".
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(GUIText))]
public class FPSCounterGUI : MonoBehaviour {

  private GUIText guiText;

  public float frequency = 0.2f;

  public int FramesPerSec { get; protected set; }

  private void Start() {
    guiText = GetComponent<GUIText>();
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
