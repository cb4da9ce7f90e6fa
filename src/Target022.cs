/*
 * Handles a target that reacts only while the active inventory item is named "Bow". Pressing it
 * plays a sound. Clicking it shows the next pooled arrow at a random spot near the target, with a
 * random rotation and size, replays the arrow's tween and reports the target's id to the password
 * listener.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Target022 : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public string id;
    public ArrowsBag022 arrowsBag;

    public PasswordListener passwordListener;

    public AudioSource sound;

    RectTransform rect;

    float radius;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        // The scatter radius is 70% of the collider radius, so a radius of 50 gives offsets within
        // ±35.
        radius = GetComponent<CircleCollider2D>().radius * 0.7f;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Singleton<GameManager>.Inst.Inventory.ActiveItem
            && Singleton<GameManager>.Inst.Inventory.ActiveItem.name == "Bow")
        {
            sound.Play();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Singleton<GameManager>.Inst.Inventory.ActiveItem
            && Singleton<GameManager>.Inst.Inventory.ActiveItem.name == "Bow")
        {
            RectTransform arrow = arrowsBag.Get();

            // Deactivating first makes a reused arrow go through activation again.
            if (arrow.gameObject.activeSelf) arrow.gameObject.SetActive(false);
            arrow.gameObject.SetActive(true);

            // Each axis is offset independently, so arrows land in a square, and corners can reach
            // about 1.41 × radius from the center.
            arrow.anchoredPosition = rect.anchoredPosition + new Vector2(UnityEngine.Random.Range(-radius, radius), UnityEngine.Random.Range(-radius, radius));
            arrow.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.value * 360));

            float size = UnityEngine.Random.Range(0.6f, 1f);
            arrow.localScale = new Vector3(size, size, 1);

            DOTweenAnimation anim = arrow.GetComponent<DOTweenAnimation>();
            // Rewinding before playing restarts the animation of a reused arrow.
            anim.DORewind();
            anim.DOPlay();

            // The id is reported on every click with the bow, so repeated clicks add it
            // repeatedly.
            passwordListener.Add(id);
        }
    }
}
