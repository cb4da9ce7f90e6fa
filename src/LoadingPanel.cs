using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Full-screen loading cover; blocking raycasts doubles as the shown flag.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public DOTweenAnimation animation;
    public RaycastFilter raycastFilter;

    public bool Touchable
    {
        get { return raycastFilter.blockRaycasts; }
        set { raycastFilter.blockRaycasts = value; }
    }

    /// <summary>
    /// True from the start of Show until the Hide tween completes, so a half-faded panel still
    /// counts as shown.
    /// </summary>
    public bool Showed
    {
        get { return Touchable; }
    } 

    public void Show()
    {
        // Если панель в данный момент скрывается, то мгновенно останавливаем анимацию и показываем
        // Это делается, например, если нужно убирать панель загрузки после ее показа, но туда и обратно
        // происходит очень быстро
        if (animation.GetTweens() != null)
        {
            if (animation.GetTweens().Any(t => t.id.ToString() == "Hide" && t.IsPlaying()))
                animation.DOComplete();
        }
        
        if (Showed)
            return;

        // Input is blocked at once, before the fade.
        Touchable = true;

        animation.DORewind();
        animation.DOPlayById("Show");
    }

    public void Hide()
    {
        // Если панель в данный момент показывается, то мгновенно останавливаем анимацию и скрываем
        // Это делается, например, если сразу при запуске загрузки происходит скрытие панели
        if (animation.GetTweens() != null && animation.GetTweens().Any(t => t.id.ToString() == "Show" && t.IsPlaying()))
            animation.DOPause();
        
        if (!Showed)
            return;

        animation.DOPlayById("Hide");
    }

    public void OnShowed()
    {
    }

    /// <summary>
    /// Input turns back on only when the fade out completes.
    /// </summary>
    public void OnHided()
    {
        Touchable = false;
    }
}
