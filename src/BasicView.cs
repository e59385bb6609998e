/*
 * Base for UI views: it caches every child transform, inactive ones included, and finds components
 * on them by a fragment of their name.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Bingo;

public class BasicView : View
{
    protected List<Transform> uiObjects;

    protected void Initialize()
    {
        Transform[] transforms = GetComponentsInChildren<Transform>(true);
        uiObjects = new List<Transform>(transforms);
    }

    /// <summary>
    /// Checks every cached transform whose name contains the fragment, so the last match wins.
    /// Initialize must run first, because uiObjects is null until then.
    /// </summary>
    protected T GetUIObject<T>(string name) where T : Component
    {
        T result = null;
        for (int i = 0; i < uiObjects.Count; i++)
        {
            Transform element = uiObjects[i];
            if (element.name.Contains(name))
            {
                result = element.GetComponent<T>();
            }
        }

        if (result == null)
        {
            Debug.LogError("Object not found!");
        }

        return result;
    }
}
