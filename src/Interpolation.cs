/*
 * Easing curves that map progress a in 0..1 to a 0..1 factor: Sine eases both ends, SineIn starts
 * slow, SineOut ends slow. The three-argument Apply scales that factor into start..end, so Sine at
 * 0.5 gives exactly halfway.
 */
using System;
using UnityEngine;


public abstract class Interpolation {

  public enum Type {
    Sine,
    SineIn,
    SineOut
  }

  public static Sine sine = new Sine();

  public abstract float Apply(float a);

  public float Apply(float start, float end, float a) {
    return start + (end - start) * Apply(a);
  }

  public class Sine : Interpolation {
    public override float Apply(float a) {
      return (1 - Mathf.Cos(a * Mathf.PI)) / 2;
    }
  }

  public class SineIn : Interpolation {
    public override float Apply(float a) {
      return 1 - Mathf.Cos(a * Mathf.PI / 2);
    }
  }

  public class SineOut : Interpolation {
    public override float Apply(float a) {
      return Mathf.Sin(a * Mathf.PI / 2);
    }
  }
}
