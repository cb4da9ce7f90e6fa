/*
 * Runs a numeric keypad panel that collects digits in a text dial and compares them with password
 * once the dial is as long as the password. Show animates the panel from a scene icon's position
 * and scale to its resting place, and Hide animates it back. Input is locked during those moves
 * and while the error or success tween plays; OnShowed or ClearDial unlocks it. A match plays the
 * success tween, which ends in Hide, and OnHidded then invokes onSuccess. KeyboardButton calls
 * Reset before assigning its own password and handler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Keyboard : MonoBehaviour
{

  [SerializeField]
  private Text dial;

  public string password;

  [Space(5)]
  public AudioSource clickAudio;
  public AudioSource errorAudio;
  public AudioSource successAudio;
  public AudioSource fadeInAudio;
  public AudioSource fadeOutAudio;

  [Space(5)]
  public CanvasGroup canvasGroup;

  [Space(5)]
  public EventTrigger.TriggerEvent onSuccess = new EventTrigger.TriggerEvent();

  /// <summary>
  /// Reset is called from KeyboardButton.Awake, possibly before this Awake has recorded
  /// dialDefaultColor, so the color is restored only once it is known.
  /// </summary>
  private bool initialized;

  /// <summary>
  /// While true, Press, Backspace and OnClickButtonHide ignore input.
  /// </summary>
  private bool locked;
  /// <summary>
  /// Set by OnSuccess and read by OnHidded to decide whether onSuccess fires after hiding.
  /// </summary>
  private bool success;

  private KeyboardButton keyboardButton;

  private Vector2 startPos;
  private Vector2 sceneIconPos;
  private Vector3 sceneIconScale;

  private Color dialDefaultColor;

  private Tween pressTween;
  private Tween errorTween;
  private Tween successTween;

  public bool isShowed
  {
    get
    {
      return gameObject.activeSelf;
    }
  }

  public void Awake()
  {
    dialDefaultColor = dial.color;
    startPos = ((RectTransform)transform).anchoredPosition;

    ClearDial();

    // A zero-length fade to transparent and back to opaque after 0.05s makes the dial blink on
    // each change; SetAutoKill(false) keeps the tween for Restart.
    pressTween = DOTween.Sequence()
      .Join(dial.DOFade(0f, 0))
      .Append(dial.DOFade(1f, 0).SetDelay(0.05f)).SetAutoKill(false);

    // Three 0.05s fade-out and fade-in pairs blink for 0.3s in all, then ClearDial empties the
    // dial and unlocks input.
    errorTween = DOTween.Sequence()
      .Append(dial.DOFade(0f, 0.05f))
      .Append(dial.DOFade(1f, 0.05f))
      .Append(dial.DOFade(0f, 0.05f))
      .Append(dial.DOFade(1f, 0.05f))
      .Append(dial.DOFade(0f, 0.05f))
      .Append(dial.DOFade(1f, 0.05f))
      .SetAutoKill(false)
      .OnComplete(ClearDial);

    // After 0.05s the dial turns gray at once and holds for 0.3s, then Hide runs.
    successTween = DOTween.Sequence()
      .PrependInterval(0.05f)
      .Append(dial.DOColor(new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f), 0))
      .AppendInterval(0.3f)
      .SetAutoKill(false)
      .OnComplete(Hide);

    // The tweens would otherwise start on creation; they only play through Restart.
    pressTween.Pause();
    errorTween.Pause();
    successTween.Pause();

    initialized = true;
  }

  public void Reset()
  {
    if (initialized)
    {
      dial.color = dialDefaultColor;
    }

    ClearDial();
    password = string.Empty;
    // KeyboardButton assigns its own handler right after calling Reset.
    onSuccess = null;

    success = false;
  }

  private void CheckSuccess()
  {
    // With password "1234", dial "1234" succeeds and "1243" errors.
    if (DialValue == password)
    {
      OnSuccess();
    }
    else
    {
      OnError();
    }
  }

  private void ClearDial()
  {
    locked = false;
    // "_" marks an empty dial; Add removes it before appending, and Backspace on a single
    // character puts it back.
    DialValue = "_";
  }

  private string DialValue
  {
    get
    {
      return dial.text;
    }
    set
    {
      dial.text = value;
      // Every assignment, clearing included, restarts the blink.
      pressTween.Restart(true);
    }
  }

  private void Add(int digit)
  {
    if (DialValue == "_")
    {
      DialValue = string.Empty;
    }
    if (DialValue.Length < password.Length)
    {
      // Appends the int's decimal text; with password "42", Press(4) gives "4" and a click, then
      // Press(2) gives "42", whose length matches, so CheckSuccess runs.
      DialValue += digit;
    }

    if (DialValue.Length == password.Length)
    {
      CheckSuccess();
    }
    else
    {
      // A completing digit plays the error or success sound instead of the click.
      clickAudio.Play();
    }
  }

  public void Backspace()
  {
    if (locked)
    {
      return;
    }

    clickAudio.Play();
    // The placeholder "_" has length 1, so Backspace on an empty dial calls ClearDial again and
    // keeps the placeholder.
    if (DialValue.Length > 0)
    {
      if (DialValue.Length == 1)
      {
        ClearDial();
      }
      else
      {
        DialValue = DialValue.Substring(0, DialValue.Length - 1);
      }
    }
  }

  public void Press(int value)
  {
    if (locked)
    {
      return;
    }

    Add(value);
  }

  public void OnClickButtonHide()
  {
    if (locked)
    {
      return;
    }

    clickAudio.Play();
    Hide();
  }

  public void Show(KeyboardButton keyboardButton, Vector2 fromPos, Vector3 fromScale)
  {
    this.keyboardButton = keyboardButton;
    gameObject.SetActive(true);

    sceneIconPos = fromPos;
    sceneIconScale = fromScale;

    // Alpha is restored because HideForced fades the group to 0.
    canvasGroup.alpha = 1;

    ((RectTransform)transform).localScale = sceneIconScale;
    ((RectTransform)transform).anchoredPosition = sceneIconPos;
    ((RectTransform)transform).DOScale(Vector3.one, 0.5f).SetEase(Ease.InSine);
    ((RectTransform)transform).DOAnchorPos(startPos, 0.5f).SetEase(Ease.InSine).OnComplete(OnShowed);

    canvasGroup.blocksRaycasts = true;

    // Input stays locked until the 0.5s move calls OnShowed; clearing success stops an earlier
    // match from firing onSuccess again.
    locked = true;
    success = false;

    clickAudio.Play();
    fadeInAudio.Play();
  }

  public void Hide()
  {
    ((RectTransform)transform).DOAnchorPos(sceneIconPos, 0.5f).SetEase(Ease.OutSine);
    ((RectTransform)transform).DOScale(sceneIconScale, 0.5f).SetEase(Ease.OutSine).OnComplete(OnHidded);

    locked = true;

    fadeOutAudio.Play();
  }

  public void HideForced()
  {
    // Fades out in place for 0.3s without the move back and without invoking onSuccess.
    if (!gameObject.activeSelf)
    {
      return;
    }

    canvasGroup.blocksRaycasts = false;

    canvasGroup.DOFade(0, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
    {
      gameObject.SetActive(false);
    });
  }

  public void OnShowed()
  {
    locked = false;
  }

  public void OnHidded()
  {
    canvasGroup.blocksRaycasts = false;
    gameObject.SetActive(false);

    if (success)
    {
      // Fires only when this hide followed a match, after the panel is already inactive.
      onSuccess.Invoke(null);
    }
  }

  private void OnError()
  {
    Log.log("[Keyboard] OnError: {0}", DialValue);

    errorAudio.Play();

    errorTween.Restart(true);
    locked = true;
  }

  private void OnSuccess()
  {
    Log.log("[Keyboard] OnSuccess: {0}", DialValue);

    successAudio.Play();

    successTween.Restart(true);
    locked = true;
    success = true;

    // Touch is disabled on the button that opened the keyboard, so a solved keypad cannot be
    // reopened from it.
    keyboardButton.DisableTouch();
  }

}
