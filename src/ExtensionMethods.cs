/*
 * Adds log1 helpers that forward a message and its format arguments to Log.log; the no-argument
 * form does nothing.
 */
using UnityEngine;

public static class ExtensionMethods {

  public static void log1(this MonoBehaviour component) {
  }

  public static void log1(this LevelResourcesManager component, string s) {
    Log.log(s);
  }

  public static void log1(this MonoBehaviour component, string s, params object[] args) {
    Log.log(s, args);
  }
}
