/*
 * Plays one AudioSource on pointer down, pointer up, drag begin or drag end, each behind its own
 * flag. Down and up are on by default and the drag flags are off; clicks play nothing.
 */
using CroquetAssets;
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundTouchListener : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IPointerUpHandler
{
  public bool           onBeginDrag;
  public bool           onEndDrag;

  [Space(5)]
  public AudioClip      sound;

  public AudioSource    audio;

  /// <summary>
  /// With both defaults on, one tap plays the sound twice.
  /// </summary>
  public bool           onTouchDown = true;
  public bool           onTouchUp = true;

  private void Awake()
  {
    // Without an assigned source, the AudioSource on this GameObject is used, and a set sound
    // becomes its clip with playOnAwake off.
    if (!audio)
    {
      if (sound)
      {
        audio = gameObject.GetComponent<AudioSource>();
        audio.clip = sound;
        audio.playOnAwake = false;
      }
      else
      {
        audio = GetComponent<AudioSource>();
      }
    }
  }

  private void Update()
  {
  }

  public void SetOnTouchDown(bool value)
  {
    onTouchDown = value;
  }

  public void SetOnTouchUp(bool value)
  {
    onTouchUp = value;
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    if (onTouchDown)
    {
      audio.Play();
    }
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    if (onTouchUp)
    {
      audio.Play();
    }
  }

  public void OnPointerClick(PointerEventData eventData)
  {
  }

  public void OnBeginDrag(PointerEventData eventData)
  {
    if (onBeginDrag)
    {
      audio.Play();
    }
  }

  public void OnEndDrag(PointerEventData eventData)
  {
    if (onEndDrag)
    {
      audio.Play();
    }
  }
}
