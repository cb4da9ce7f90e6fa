/*
 * Plays music and sound effects through AudioSources that Awake adds to this object, one per
 * assigned clip plus one for stage background loops. Background music and stage loops use DOTween
 * fades for volume changes. The one-shot effects simply call Play on their own source.
 */
using UnityEngine;
using DG.Tweening;

public class SFXManager : Singleton<SFXManager>
{
	public AudioClip bgMusic;
	public AudioClip guiClick;
	public AudioClip buttonClick2;
	public AudioClip buttonClick3;
	public AudioClip levelSuccess;
	public AudioClip levelChange;
	public AudioClip inventoryPickup;

	private AudioSource bgMusicAudio;
	private AudioSource stageBgAudio;
	private AudioSource guiClickAudio;
	private AudioSource buttonClick2Audio;
	private AudioSource buttonClick3Audio;
	private AudioSource levelSuccessAudio;
	private AudioSource levelChangeAudio;
	private AudioSource inventoryPickupAudio;

	public void Awake()
	{
		// The music starts at volume 0, and PlayBgMusic fades it up to 0.3 over half a second.
		bgMusicAudio = gameObject.AddComponent<AudioSource>();
		bgMusicAudio.clip = bgMusic;
		bgMusicAudio.loop = true;
		bgMusicAudio.volume = 0;
		PlayBgMusic();

		stageBgAudio = gameObject.AddComponent<AudioSource>();
		stageBgAudio.loop = true;
		stageBgAudio.volume = 0;
		stageBgAudio.playOnAwake = false;

		guiClickAudio = gameObject.AddComponent<AudioSource>();
		guiClickAudio.clip = guiClick;
		guiClickAudio.playOnAwake = false;

		buttonClick2Audio = gameObject.AddComponent<AudioSource>();
		buttonClick2Audio.clip = buttonClick2;
		buttonClick2Audio.playOnAwake = false;

		buttonClick3Audio = gameObject.AddComponent<AudioSource>();
		buttonClick3Audio.clip = buttonClick3;
		buttonClick3Audio.playOnAwake = false;

		levelSuccessAudio = gameObject.AddComponent<AudioSource>();
		levelSuccessAudio.clip = levelSuccess;
		levelSuccessAudio.playOnAwake = false;

		levelChangeAudio = gameObject.AddComponent<AudioSource>();
		levelChangeAudio.clip = levelChange;
		levelChangeAudio.playOnAwake = false;

		inventoryPickupAudio = gameObject.AddComponent<AudioSource>();
		inventoryPickupAudio.clip = inventoryPickup;
		inventoryPickupAudio.playOnAwake = false;
	}

	// Background music AudioSource
	public void PlayBgMusic()
	{
		bgMusicAudio.Play();
		bgMusicAudio.DOFade(0.3f, 0.5f);
	}

	public void PauseBgMusic()
	{
		// Pausing happens only once the fade to silence completes.
		bgMusicAudio.DOFade(0, 0.5f).OnComplete(bgMusicAudio.Pause);
	}

	// BG Audio Source
	public void PlayStageBg(AudioClip clip)
	{
		// With no clip loaded, the new clip starts at volume 0 and fades to full over 0.3 seconds.
		if (stageBgAudio.clip == null)
		{
			stageBgAudio.clip = clip;
			stageBgAudio.Play();
			stageBgAudio.volume = 0f;

			stageBgAudio.DOFade(1f, 0.3f).SetEase(Ease.OutSine);
		}
		else if (stageBgAudio.clip == clip)
		{
			if (stageBgAudio.isPlaying)
			{
				// For the same clip while it plays, the volume dips to 0.4 and returns, because a
				// two-loop yoyo plays the fade once forward and once back.
				stageBgAudio.DOFade(0.4f, 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine);
			}
			else
			{
				stageBgAudio.Play();
				stageBgAudio.volume = 0f;

				stageBgAudio.DOFade(1f, 0.3f).SetEase(Ease.OutSine);
			}
		}
		else
		{
			// For a different clip, the old one fades out, stops and has its audio data unloaded.
			// Its clip is cleared so the recursive call takes the first branch.
			stageBgAudio.DOFade(0f, 0.25f).OnComplete(() =>
			{
				stageBgAudio.Stop();
				stageBgAudio.clip.UnloadAudioData();
				stageBgAudio.clip = null;

				PlayStageBg(clip);
			});
		}
	}

	public void PauseStageBg()
	{
		stageBgAudio.DOFade(0, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
		{
			stageBgAudio.Pause();
		});
	}

	// Any audio
	public void PlayAudio(AudioSource audio, float fadeDuration)
	{
		audio.Play();
		// Fades to full volume from whatever level the source currently has.
		audio.DOFade(1, fadeDuration).SetEase(Ease.OutSine);
	}

	public void PauseAudio(AudioSource audio, float fadeDuration)
	{
		audio.DOFade(0, fadeDuration).SetEase(Ease.InSine).OnComplete(() => { audio.Pause(); });
	}

	// SFX
	public void PlayGUIClick()
	{
		guiClickAudio.Play();
	}

	public void PlayButton2Click()
	{
		buttonClick2Audio.Play();
	}

	public void PlayButton3Click()
	{
		buttonClick3Audio.Play();
	}

	public void PlayLevelSuccess()
	{
		levelSuccessAudio.Play();
	}

	public void PlayLevelChange()
	{
		levelChangeAudio.Play();
	}

	public void PlayInventoryPickup()
	{
		inventoryPickupAudio.Play();
	}

	public static SFXManager Inst
	{
		get { return Singleton<SFXManager>.getInstance("SFXManager"); }
	}

	/// <summary>
	/// The new modifier hides the base member of the same name; both it and Inst return the
	/// instance registered under the name SFXManager.
	/// </summary>
	public static new SFXManager getInstance()
	{
		return Singleton<SFXManager>.getInstance("SFXManager");
	}
}
