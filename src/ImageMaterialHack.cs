/*
 * Assigns one material to a set of UI Images: either the list configured on this component or
 * every Image under a given object, inactive ones included. Null entries are logged as warnings
 * and skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageMaterialHack : MonoBehaviour {

    public Material targetMaterial;
    public List<Image> targetImages;

    public void UpdateMainImages()
    {
        UpdateMaterial(targetImages);
    }

    public void UpdateImagesInParent(GameObject parentObject)
    {
        var images = parentObject.transform.GetComponentsInChildren<Image>(true);
        UpdateMaterial(images);
    }

    public void UpdateMaterial(IEnumerable images)
    {
        // Each item is cast to Image, so the collection must contain only Images.
        foreach (Image image in images)
        {
            if (image == null)
            {
                Log.warning("[ImageMaterialHack] image == null");
                continue;
            }

            image.material = targetMaterial;
        }
    }
}
