/*
 * Hands out the arrows list in round-robin order, starting at the first entry and wrapping after
 * the last, and can also deactivate every arrow at once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ArrowsBag022 : MonoBehaviour
{
    public List<RectTransform> arrows;

    private int index = -1;

    public void DisableArrows()
    {
        foreach (RectTransform rt in arrows)
        {
            rt.gameObject.SetActive(false);
        }   
    }

    public RectTransform Get()
    {
        index++;

        if (index == arrows.Count) index = 0;

        return arrows[index];
    }

}
