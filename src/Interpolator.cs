/*
 * Produces a ping-pong eased value: each Act call moves progress by delta, turns around at 1 and
 * at 0, and returns start plus the eased progress times (end - start). With start 0, end 10, Sine,
 * progress 0.9 and delta 0.2, progress reaches 1.1, is clamped to 1 and reversed, returning 10.
 */
using UnityEngine;


public class Interpolator : Interpolation {

  private Type type;
  private float start;
  private float end;

  private float value;
  private int direction;
  private float scale;

  public Interpolator(Type type) {
    this.type = type;
  }

  public Interpolator(Type type, float start, float end, float value = 0,
  bool forwardDirection = true) {
    this.type = type;
    this.start = start;
    this.end = end;
    this.value = value;
    direction = forwardDirection ? 1 : -1;
    scale = end - start;
  }

  public float Act(float delta) {
    value += delta * direction;
    if (direction == 1 && value >= 1) {
      direction = -1;
      value = 1;
    } else if (direction == -1 && value <= 0) {
      direction = 1;
      value = 0;
    }

    return start + Apply(value) * scale;
  }

  public override float Apply(float a) {
    // Chooses the curve from the stored type using the same formulas as the Interpolation
    // subclasses; any other type throws.
    switch (type) {
      case Type.Sine:
        return (1 - Mathf.Cos(a * Mathf.PI)) / 2;
      case Type.SineIn:
        return 1 - Mathf.Cos(a * Mathf.PI / 2);
      case Type.SineOut:
        return Mathf.Sin(a * Mathf.PI / 2);
      default:
        throw new System.ArgumentOutOfRangeException();
    }
  }
}
