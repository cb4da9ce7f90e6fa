/*
 * Each frame, fades the Image's alpha, or the CanvasGroup's when no Image is found, from its alpha
 * at Awake toward targetValue in step with the RubListenner's Percent.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RubListenner)), RequireComponent(typeof(Image))]
public class RubListennerAlphaModifier : MonoBehaviour {

  public RubListenner    rubListenner;
  public Image           image;
  public CanvasGroup     canvasGroup;
  private float          startValue;

  public float           targetValue = 1;

  private void Awake()
  {
    if (!rubListenner)
    {
      rubListenner = GetComponent<RubListenner>();
    }
    if (!image)
    {
      image = GetComponent<Image>();
    }
    if (!image && !canvasGroup)
    {
      canvasGroup = GetComponent<CanvasGroup>();
    }
    if (!image && !canvasGroup)
    {
      throw new System.ArgumentNullException("RubListennerAlphaModifier", "image and canvasGroup == null");
    }
    // The starting alpha is the endpoint that Percent 0 maps to.
    startValue = (image ? image.color.a : canvasGroup.alpha);
  }

  private void Update()
  {
    float a;
    // From 0 to 1 the alpha is just Percent.
    if (startValue == 0 && targetValue == 1)
    {
      a = rubListenner.Percent;
    }
    else
    {
      // Start 1, target 0 and Percent 0.25 give 0.75.
      a = startValue + (targetValue - startValue) * rubListenner.Percent;
    }

    if (image)
    {
      Color color = image.color;
      color.a = a;
      image.color = color;
    }
    else
    {
      canvasGroup.alpha = a;
    }
  }
}
