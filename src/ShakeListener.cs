/*
 * Detects a shake by subtracting a low-pass filtered acceleration from each raw reading in
 * FixedUpdate. onAction fires when any axis of the difference reaches requiredShake times 0.5.
 * Outside mobile, holding Left Control and T fires it too. Afterwards the component disables
 * itself or ignores shakes for lockDelay seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CroquetAssets;

public class ShakeListener : MonoBehaviour
{
  private float lockDelay = 0.5f;
  private bool locked;

  private float accelerometerUpdateInterval = (1f / 30f);

  private Vector3 lowPassValue = Vector3.zero;
  private float LowPassFilterFactor;

  private Vector3 acc, deltaAcc;

  public float          requiredShake = 2.0f;
  private float         requiredShakeMultiplier = 0.5f;

  public float          lowPassKernelWidthInSeconds = 1.0f;

  public bool           disableOnAction = true;

  [Space(5)]
  public EventTrigger.TriggerEvent onAction = new EventTrigger.TriggerEvent();

  private void Awake()
  {
    // (1/30) / 1 ≈ 0.033, so each step moves the filtered value about a thirtieth of the way to
    // the new reading.
    LowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
  }

  private Vector3 LowPassFilter(Vector3 newSample)
  {
    lowPassValue = Vector3.Lerp(lowPassValue, newSample, LowPassFilterFactor);
    return lowPassValue;
  }

  private void FixedUpdate()
  {
    if (!Const.isMobile && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.T))
    {
      OnAction();
    }

    acc = Input.acceleration;
    deltaAcc = acc - LowPassFilter(acc);

    // Defaults give a threshold of 2.0 × 0.5 = 1.0 on any single axis.
    if (Mathf.Abs(deltaAcc.x) >= (requiredShake * requiredShakeMultiplier))
    {
      OnAction();
    }
    else if (Mathf.Abs(deltaAcc.y) >= (requiredShake * requiredShakeMultiplier))
    {
      OnAction();
    }
    else if (Mathf.Abs(deltaAcc.z) >= (requiredShake * requiredShakeMultiplier))
    {
      OnAction();
    }
  }

  private void OnAction()
  {
    if (locked)
    {
      return;
    }

    locked = true;

    Log.log("[ShakeListener] OnAction");
    onAction.Invoke(null);

    if (disableOnAction)
    {
      // Disabling stops FixedUpdate, and locked stays true.
      enabled = false;
    }
    else
    {
      locked = true;
      // Unlock is called by name after 0.5s.
      Invoke("Unlock", lockDelay);
    }
  }

  private void Unlock()
  {
    locked = false;
  }
}
