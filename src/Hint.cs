/*
 * Shows an animated tutorial hint: a child named Image fades in and then loops one motion chosen
 * by type, such as bouncing toward its rest point, rocking, or sliding the whole hint toward
 * targetPos. Play waits delay seconds with the object hidden, PlayForced starts at once, and Hide
 * fades out and deactivates the object. The raycast filter lets touchable decide whether the hint
 * blocks pointer input.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour, ICanvasRaycastFilter
{

	public enum Type
	{
		Point,
		Erase,
		Shacke,
		Swipe,
		DeviceRotate
	}

	public Type type;

	public bool playOnStart;

	public float delay;

	public bool touchable;

	[Space(5f)]
	public Vector2 targetPos;

	/// <summary>
	/// Start positions captured in Awake, so every replay begins from the same place instead of
	/// where a killed loop left off.
	/// </summary>
	private Vector3 initHintPos;
	private Vector3 initImagePos;

	Image image;

	void Awake()
	{
		image = transform.FindChild("Image").GetComponent<Image>();
		initImagePos = image.transform.localPosition;
		initHintPos = transform.localPosition;
	}

	void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	public void Play()
	{
		if (delay > 0)
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
			Invoke("PlayForced", delay);
		}
		else
		{
			PlayForced();
		}
	}

	public void PlayForced()
	{	
		if (image)
		{
			// Stops loops from an earlier Play so that replays do not stack tweens on the image.
			image.DOKill();
			image.transform.DOKill();
		}

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		Color c = image.color;
		c.a = 0;
		image.color = c;

		image.DOFade(1, 0.3f);

		switch (type)
		{
			case Type.Point:
				// Starts 10 to the right of and 50 below the rest position, then yoyos endlessly
				// between there and the rest position, 0.7 s each way.
				Vector3 offset = new Vector3(10, -50);
				image.transform.localPosition = initImagePos + offset;
				image.transform.DOLocalMove(initImagePos, 0.7f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo);
				break;
			case Type.Erase:
				break;
			case Type.Shacke:
				// Rocks endlessly between +10 and -10 degrees, 0.2 s each way.
				image.transform.localRotation = Quaternion.Euler(0, 0, 10);
				image.transform.DOLocalRotate(new Vector3(0, 0, -10), 0.2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
				break;
			case Type.Swipe:
				transform.DOKill();
				transform.localPosition = initHintPos;
				// The zero-length move snaps to the start, then each loop moves to targetPos in 1
				// s and fades out in 0.3 s before restarting. The sequence targets the transform,
				// so its DOKill stops it.
				DOTween.Sequence()
					.Join(transform.DOLocalMove(initHintPos, 0f))
					.Join(image.DOFade(1, 0.3f))
					.Append(transform.DOLocalMove(targetPos, 1f))
					.Append(image.DOFade(0, 0.3f))
					.SetLoops(-1, LoopType.Restart)
					.SetTarget(transform);
				break;
			case Type.DeviceRotate:
				image.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 20));
				image.transform.DOLocalRotate(new Vector3(0, 0, -20), 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
				break;
		}
	}

	public void Hide()
	{
		// Cancels a pending delayed Play so the hint does not reappear after being hidden.
		CancelInvoke("PlayForced");
		if (image)
		{
			image.DOKill();
			image.transform.DOKill();
		}

		switch (type)
		{
			case Type.Point:
				break;
			case Type.Erase:
				break;
			case Type.Shacke:
				break;
			case Type.Swipe:
				transform.DOKill();
				break;
			case Type.DeviceRotate:
				break;
		}

		// OnKill fires both when the fade finishes and when it is killed early; PlayForced kills
		// it before reactivating the object, so a replay still ends up active.
		image.DOFade(0, 0.5f).OnKill(hideObject);
	}

	private void hideObject()
	{
		gameObject.SetActive(false);
	}

	public void setSprite(Sprite sprite)
	{
		image.sprite = sprite;
	}

	#region ICanvasRaycastFilter implementation

	/// <summary>
	/// Returning false lets raycasts pass through the hint to whatever lies behind it.
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		return touchable;
	}

	#endregion
}
