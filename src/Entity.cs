/*
 * Drives a touchable UI object: it forwards pointer-down and click events to inspector-assigned
 * event lists, fades the object in and out, and plays transform tweens built from DOTweenAnimation
 * components on the same GameObject. Image, CanvasGroup and InventoryItem are looked up once by
 * Initialize and reached through getters that initialize on demand, so calls made before Awake
 * still work. All fades share one fadeTween, and each new fade kills the one in progress before it
 * starts. Tweens built by DORestart and DOPlayRelative stay in customTweens until killed, which
 * lets isCustomTweensPlaying and DOUnpause find them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base class for each object which has to publish events. 
/// That is - each object you want to manipulate by touch.
/// </summary>
public class Entity : Touchable, IPointerDownHandler, IPointerClickHandler
{
	#region fields

	#region public

	/// <summary>
	/// Fade length used whenever a caller passes 0 as the duration, so Hide(0) fades over 0.5 s.
	/// </summary>
	private const float defFadeDuration = 0.5f;
	
	[Space(5f)]
	public EventTrigger.TriggerEvent onTouch = new EventTrigger.TriggerEvent();

	/// <summary>
	/// Lets the inspector swap the onTouch and onClick lists through this field's context menu,
	/// which calls SwapTouchAndClick.
	/// </summary>
	[ContextMenuItem("SwapTouchAndClick", "SwapTouchAndClick")]
	public EventTrigger.TriggerEvent onClick = new EventTrigger.TriggerEvent();

	/// <summary>
	/// Used in cases where we should public Image with another element (e.g. InventoryItem)
	/// </summary>
	public Image customImage;

	#endregion //public

	#region private

	private Image _image;
	private CanvasGroup _canvasGroup;
	private InventoryItem _inventoryItem;

	private bool isInitialized = false;

	/// <summary>
	/// Tweens built by SetTweenParams; each one removes itself from this list when it is killed,
	/// including the auto-kill after it completes.
	/// </summary>
	private List<Tween> customTweens = new List<Tween>();
	/// <summary>
	/// The single fade in progress. FadeIn, FadeOut and Hide kill it first, so two fades never
	/// drive the same alpha and a pending Hide cannot reach its Disable callback after a later
	/// Show.
	/// </summary>
	private Tween fadeTween;
	#endregion

	#endregion //fields

	#region gettersSetters

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	/// <summary>
	/// Initializes on first use, so the components are available even before Awake has run, for
	/// example on an object that was instantiated inactive.
	/// </summary>
	public Image image
	{
		get
		{
			if (!isInitialized)
			{
				Initialize();
			}
			return _image;
		}
	}

	public CanvasGroup canvasGroup
	{
		get
		{
			if (!isInitialized)
			{
				Initialize();
			}
			return _canvasGroup;
		}
	}

	public InventoryItem inventoryItem
	{
		get
		{
			if (!isInitialized)
			{
				Initialize();
			}
			return _inventoryItem;
		}
	}

	#endregion

	#region methods

	private void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Initialization of all essential components in case this object was instantiated programmatically.
	/// Also called at Awake.
	/// </summary>
	public void Initialize()
	{
		// Runs only once, so components added afterwards are not picked up; customImage, when
		// assigned, takes precedence over the Image on this object.
		if (!isInitialized)
		{
			_image = customImage ?? GetComponent<Image>();
			_canvasGroup = GetComponent<CanvasGroup>();
			_inventoryItem = GetComponent<InventoryItem>();
			isInitialized = true;
		}
	}

	public void EnableImage()
	{
		image.enabled = true;
	}

	public void DisableImage()
	{
		image.enabled = false;
	}

	#region Show/Hide

	/// <summary>
	/// Schedules the private parameterless ShowDelayed by name after delay seconds, and that
	/// overload shows with the default 0.5 s fade.
	/// </summary>
	public void ShowDelayed(float delay)
	{
		Invoke("ShowDelayed", delay);
	}

	public void HideDelayed(float delay)
	{
		Invoke("HideDelayed", delay);
	}

	private void ShowDelayed()
	{
		Show(0);
	}

	private void HideDelayed()
	{
		Hide(0);
	}

	/// <summary>
	/// Enables the object before fading in so the fade can be seen; a duration of 0 is replaced
	/// with the default.
	/// </summary>
	public void Show(float duration)
	{
		Enable();

		if (duration == 0)
		{
			duration = defFadeDuration;
		}

		FadeIn(duration);
	}

	public void Hide(float duration)
	{
		if (duration == 0)
		{
			duration = defFadeDuration;
		}

		if (fadeTween != null && fadeTween.IsActive())
		{
			fadeTween.Kill();
		}
		// The CanvasGroup is preferred when present so that all children fade together; otherwise
		// only the image alpha changes. Disable runs only when the fade completes, so the object
		// stays enabled while fading.
		if (canvasGroup)
		{
			fadeTween = canvasGroup.DOFade(0, duration).SetEase(Ease.OutSine).OnComplete(Disable);
		}
		else
		{
			fadeTween = image.DOFade(0, duration).SetEase(Ease.OutSine).OnComplete(Disable);
		}
	}

	public void FadeIn(float duration)
	{
		if (duration == 0)
		{
			duration = defFadeDuration;
		}

		if (canvasGroup)
		{
			// Only a fully opaque target is reset to 0 first; a partly faded one, say alpha 0.4
			// left by an interrupted Hide, fades on from 0.4 to 1 without a jump.
			if (canvasGroup.alpha == 1)
			{
				canvasGroup.alpha = 0;
			}
		}
		else
		{
			if (image.color.a == 1)
			{
				Color c = image.color;
				c.a = 0;
				image.color = c;
			}
		}

		if (fadeTween != null && fadeTween.IsActive())
		{
			fadeTween.Kill();
		}
		if (canvasGroup)
		{
			fadeTween = canvasGroup.DOFade(1, duration).SetEase(Ease.OutSine);
		}
		else
		{
			fadeTween = image.DOFade(1, duration).SetEase(Ease.OutSine);
		}		
	}

	/// <summary>
	/// Unlike Hide, this leaves the object enabled when the fade ends.
	/// </summary>
	public void FadeOut(float duration)
	{
		if (duration == 0)
		{
			duration = defFadeDuration;
		}

		if (fadeTween != null && fadeTween.IsActive())
		{
			fadeTween.Kill();
		}
		if (canvasGroup)
		{
			fadeTween = canvasGroup.DOFade(0, duration).SetEase(Ease.OutSine);
		}
		else
		{
			fadeTween = image.DOFade(0, duration).SetEase(Ease.OutSine);
		}
	}

	/// <summary>
	/// Sets only the image alpha, not the CanvasGroup, and does not stop fadeTween.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		if (image)
		{
			var c = image.color;
			c.a = alpha;
			image.color = c;
		}
	}

	#endregion Show/Hide


	#region init helpers

	private void SwapTouchAndClick()
	{
		var tw = onTouch;
		onTouch = onClick;
		onClick = tw;
	}

	#endregion init helpers

	#region events

	/// <summary>
	/// Listeners added only from code are not counted by GetPersistentEventCount, so they run only
	/// if the list also has an inspector-assigned listener.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (onTouch.GetPersistentEventCount() > 0)
		{
			onTouch.Invoke(null);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick.GetPersistentEventCount() > 0)
		{
			onClick.Invoke(null);
		}
	}

	#endregion events

	#region create and execute

	public bool isCustomTweensPlaying()
	{
		// True if any tween built by DORestart or DOPlayRelative is playing right now; with an
		// empty list it is false.
		return customTweens.Any(tween => tween.IsPlaying());
	}

	/// <summary>
	/// Restart animations which has passed ID
	/// </summary>
	public void DORestart(string id)
	{
		DOTweenAnimation anim = GetAnimation(id);
		DOPlayAnimation(anim, false);
	}

	/// <summary>
	/// Forces the tween to be relative, so endValueV3 is an offset: from x = 0 with end value
	/// (100,0,0) the object moves to x = 100, and calling again moves it to 200.
	/// </summary>
	public void DOPlayRelative(string id)
	{
		DOTweenAnimation anim = GetAnimation(id);
		DOPlayAnimation(anim, true);
	}

	/// <summary>
	/// An empty or null id returns the first DOTweenAnimation on the object; otherwise it returns
	/// the first one with a matching id, or null when none matches.
	/// </summary>
	private DOTweenAnimation GetAnimation(string id)
	{
		DOTweenAnimation res;
		if (string.IsNullOrEmpty(id))
		{
			res = gameObject.GetComponent<DOTweenAnimation>();
		}
		else
		{
			res = gameObject.GetComponents<DOTweenAnimation>().FirstOrDefault(a => a.id == id);
		}

		return res;
	}

	/// <summary>
	/// Builds a new tween from the component's settings instead of playing the component's own
	/// tween. Only the five transform cases create one; for every other type nothing is created and
	/// nothing plays.
	/// </summary>
	private void DOPlayAnimation(DOTweenAnimation anim, bool relative)
	{
		Tween tw = null;
		switch (anim.animationType)
		{
			case DOTweenAnimationType.None: break;

			// optionalBool0 is passed as the snapping flag of DOMove and DOLocalMove.
			case DOTweenAnimationType.Move: tw = transform.DOMove(anim.endValueV3, anim.duration, anim.optionalBool0); break;
			case DOTweenAnimationType.LocalMove: tw = transform.DOLocalMove(anim.endValueV3, anim.duration, anim.optionalBool0); break;
			case DOTweenAnimationType.Rotate: tw = transform.DORotate(anim.endValueV3, anim.duration, anim.optionalRotationMode); break;
			case DOTweenAnimationType.LocalRotate: tw = transform.DOLocalRotate(anim.endValueV3, anim.duration, anim.optionalRotationMode); break;
			case DOTweenAnimationType.Scale: tw = transform.DOScale(anim.endValueV3, anim.duration); break;

			case DOTweenAnimationType.Color: break;
			case DOTweenAnimationType.Fade: break;
			case DOTweenAnimationType.Text: break;
		}
		if (tw != null)
		{
			SetTweenParams(tw, anim, relative);
		}
	}

	private void SetTweenParams(Tween tween, DOTweenAnimation anim, bool forceRelative = false)
	{
		// Registered before the options are set so isCustomTweensPlaying sees it at once; the
		// OnKill handler removes it again, and SetAutoKill makes that happen after the last loop
		// completes.
		customTweens.Add(tween);
		tween.SetDelay(anim.delay).SetLoops(anim.loops, anim.loopType).SetAutoKill().OnKill(() =>
		{
			customTweens.Remove(tween);
			tween = null;
		});

		//ease
		if (anim.easeType == Ease.INTERNAL_Custom)
		{
			tween.SetEase(anim.easeCurve);
		}
		else
		{
			tween.SetEase(anim.easeType);
		}

		//others
		if (!string.IsNullOrEmpty(anim.id))
		{
			tween.SetId(anim.id);
		}
		// The caller's request and the component's own flag are OR-ed together, so DORestart still
		// plays relative if the component is marked relative.
		tween.SetRelative(forceRelative || anim.isRelative);

		//callbacks
		if (anim.hasOnStart && anim.onStart != null)
		{
			tween.OnStart(anim.onStart.Invoke);
		}
		if (anim.hasOnPlay && anim.onPlay != null)
		{
			tween.OnPlay(anim.onPlay.Invoke);
		}
		if (anim.hasOnUpdate && anim.onUpdate != null)
		{
			tween.OnUpdate(anim.onUpdate.Invoke);
		}
		if (anim.hasOnStepComplete && anim.onStepComplete != null)
		{
			tween.OnStepComplete(anim.onStepComplete.Invoke);
		}
		if (anim.hasOnComplete && anim.onComplete != null)
		{
			tween.OnComplete(anim.onComplete.Invoke);
		}
	}

	public void DOUnpause(string id)
	{
		DOTweenAnimation anim = gameObject.GetComponents<DOTweenAnimation>().FirstOrDefault(a => a.id == id);
		// Matches by the tween id, which SetTweenParams sets from the animation id only when it is
		// non-empty; the custom tweens of DORestart and DOPlayRelative are searched as well.
		Tween tw = (anim ? anim.GetTweens() : new List<Tween>()).Concat(customTweens).FirstOrDefault(t => (string)t.id == id);
		tw.Play();
	}

	#endregion

	#endregion //methods
}
