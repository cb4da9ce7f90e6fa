/*
 * Reports Unity error and assert log messages to Flurry analytics while this object is enabled,
 * tagging each with the current scene and level names; it can also start a Flurry session.
 */
using System;
using UnityEngine;

public class EventsManager : Singleton<EventsManager> {

  void Awake() {
  }

  void Start() {
  }

  public void OnEnable() {
    Application.logMessageReceived += HandleLog;
  }

  public void OnDisable() {
    Application.logMessageReceived -= HandleLog;
  }

  public void InitFlurry() {
    try {

      // If starting the session throws, the failure is reported through Flurry instead of being
      // rethrown.
      Analytics.Flurry.Instance.StartSession("ios_api_key",
      "FLURRY_API_KEY");
      Analytics.Flurry.Instance.LogEvent("FlurryStarted");

    } catch (Exception e) {
      Analytics.Flurry.Instance.LogError("FlurryErrorOnStart",
      "error when flurry initializing", e);
    }
  }

  public void HandleLog(string logString, string stackTrace, LogType type) {
    try {
      // Only errors and asserts are sent; logs, warnings and exceptions pass through unreported.
      if (type == LogType.Error || type == LogType.Assert) {
        string where = string.Format(
          "[{0} | {1}]",
          (Singleton<Managers.SceneManager>.Inst.CurScene != null) ? Singleton<Managers.SceneManager>.Inst.CurScene.name : "Scene: null",
          (Singleton<LevelManager>.Inst.CurLevel != null) ? Singleton<LevelManager>.Inst.CurLevel.name : string.Empty);
        Analytics.Flurry.Instance.LogError($"{type}{where}: {logString}", stackTrace, type);
      }

    } catch (Exception e) {
      // A failure while building the report is caught, so this log callback itself does not throw.
      Analytics.Flurry.Instance.LogError("Error: On EventsManager.HandleLog()", e.StackTrace, this);
    }
  }
}
