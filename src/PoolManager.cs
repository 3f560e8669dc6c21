using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies of prefab made under this object and kept for reuse: DeActive hides a copy and a later
/// GetObject hands it out again.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public GameObject prefab;

    List<GameObject> freeList = new List<GameObject>();

    public GameObject GetObject(bool active)
    {
        GameObject obj = null;
        while (obj == null && freeList.Count > 0)
        {
            obj = freeList[freeList.Count - 1];
            freeList.RemoveAt(freeList.Count - 1);
        }

        if (obj == null)
        {
            obj = Instantiate(prefab, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }

        obj.SetActive(active);
        return obj;
    }

    public void DeActive(GameObject obj)
    {
        obj.SetActive(false);
        if (!freeList.Contains(obj))
            freeList.Add(obj);
    }
}
