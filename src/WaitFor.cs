/*
 * Coroutine step that waits the given number of frames; zero or less ends at once.
 */
using System.Collections;
using UnityEngine;


public static class WaitFor {
  public static IEnumerator Frames(int frameCount) {
    while (frameCount > 0) {
      frameCount--;
      yield return null;
    }
  }
}
