/*
 * Startup loading screen. Awake makes the panel transparent, initialises Flurry analytics and
 * starts a timed ShowLoading event, and Start keeps the parent object across scene loads. On the
 * third frame Update plays the Show clip. OnShowed then loads build scene 1 asynchronously, and
 * OnHided destroys the parent.
 */
using Analytics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    public CanvasGroup loadingPanelGroup;
    public DOTweenAnimation loadingPanelAnimation;

    private int frame;


    private void Awake()
    {
        loadingPanelGroup.alpha = 0;

        Singleton<EventsManager>.Inst.InitFlurry();

        MonoSingleton<Flurry>.Instance.BeginLogEvent("ShowLoading");
    }

    private void Start()
    {
        DontDestroyOnLoad(transform.parent);
    }

    public void Show()
    {
        loadingPanelAnimation.DOPlayById("Show");
    }

    public void Hide()
    {
        loadingPanelAnimation.DOPlayById("Hide");
    }

    public void OnShowed()
    {
        SceneManager.LoadSceneAsync(1);
    }

    public void OnHided()
    {
        Destroy();
    }

    public void Destroy()
    {
        Destroy(transform.parent.gameObject);
    }

    private void Update()
    {
        if (frame < 3)
        {
            // Frames are counted 0, 1, 2, and Show is called exactly once, on the third Update.
            if (frame == 2)
            {
                Show();
            }
            
            frame++;
        }
    }
}
