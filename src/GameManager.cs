/*
 * Holds the GUI controller and the image material helper, both found by object name in Awake, and
 * switches all audio by pausing the AudioListener; sound starts paused when the saved preference
 * disables it.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager> {

  public GUIController gui;
  public ImageMaterialHack imageMaterialHack;

  public Inventory Inventory {
    get {
      return gui.gameGuiPanel.inventory;
    }
  }

  void Awake() {
    gui = GameObject.Find("CanvasGUI").GetComponent<GUIController>();

    if (!Singleton<PrefsManager>.Inst.IsSoundsEnabled()) {
      DisableSound();
    }

    imageMaterialHack = GameObject.Find("ImageMaterialHack").GetComponent<ImageMaterialHack>();
  }

  public void EnableSound() {
    AudioListener.pause = false;
  }

  public void DisableSound() {
    AudioListener.pause = true;
  }
}
