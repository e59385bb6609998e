/*
 * Keeps a serialized map from grid coordinates to placed GameObjects, with at most one object per
 * key. AddObject refuses an occupied key, RemoveObject also destroys the object it removes, and
 * GetObject returns null for an empty key.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectMap : SerializableDictionary<Vector2, GameObject> { }

public class Pattern : MonoBehaviour {
    public GameObject floor;
    public int gridSizeX;
    public int gridSizeZ;
    public float smallStep;
    [SerializeField]
    private ObjectMap objectMap = new ObjectMap();

    public bool AddObject(Vector3 pos, GameObject go) {
        // The Vector3 is converted implicitly to a Vector2 key, so z is dropped: (1, 0, 5) and (1,
        // 0, 9) occupy the same cell.
        bool isEmpty = !objectMap.ContainsKey(pos);
        if (isEmpty) {
            objectMap.Add(pos, go);
        }

        return isEmpty;
    }

    public void RemoveObject(Vector2 pos) {
        if (objectMap.ContainsKey(pos)) {
            GameObject go = objectMap[pos];
            objectMap.Remove(pos);
            GameObject.Destroy(go);
        }
    }

    public GameObject GetObject(Vector2 pos) {
        GameObject go;
        objectMap.TryGetValue(pos, out go);
        return go;
    }
}
