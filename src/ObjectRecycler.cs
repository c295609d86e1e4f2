using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectRecycler
{
    private readonly List<GameObject> objectList;
    // Every copy, the one handed out longest ago (or never) first.
    private readonly List<GameObject> handOutOrder;

    public ObjectRecycler(GameObject[] prefabs, int amount, Transform parent = null)
    {
        objectList = new List<GameObject>(amount * prefabs.Length);

        // amount copies of each prefab, the prefabs taking turns.
        for (int i = 0; i < amount * prefabs.Length; i++)
        {
            GameObject objectPrefab = prefabs[i % prefabs.Length];
            if (objectPrefab == null)
                continue;

            GameObject instance = GameObject.Instantiate(objectPrefab);
            instance.SetActive(false);
            if (parent != null)
                instance.transform.SetParent(parent, false);
            objectList.Add(instance);
        }

        handOutOrder = new List<GameObject>(objectList);
    }

    /// <summary>
    /// Activates and returns an inactive copy; when every copy is in use, returns the one handed
    /// out longest ago, still active.
    /// </summary>
    public GameObject nextFree
    {
        get
        {
            GameObject item = objectList.Where(i => !i.activeSelf).FirstOrDefault();
            if (item == null)
                item = handOutOrder.FirstOrDefault();
            if (item == null)
            {
                Debug.LogError("ObjectRecycler has no objects to hand out!");
                return null;
            }

            handOutOrder.Remove(item);
            handOutOrder.Add(item);
            item.SetActive(true);
            return item;
        }
    }

    public GameObject[] getActive
    {
        get
        {
            return objectList.Where(i => i.activeSelf).ToArray();
        }
    }

    public void FreeObject(GameObject objectToFree)
    {
        objectToFree.SetActive(false);
    }
}
