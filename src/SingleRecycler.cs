/*
 * Pools GameObject instances built from a prefab array, using activeSelf to mark an instance as in
 * use. The constructor makes one inactive copy per non-null prefab. nextFree and nextRandomFree
 * hand out and activate an inactive instance, growing the pool from a random prefab when none is
 * free, and FreeObject returns one by deactivating it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SingleRecycler
{
    private readonly List<GameObject> objectList;
    private GameObject[] objectToRecycle;
    public SingleRecycler(GameObject[] prefabs)
    {
        objectList = new List<GameObject>(prefabs.Length);
        objectToRecycle = prefabs;

        for (int i = 0; i < prefabs.Length; i++)
        {
            GameObject objectPrefab = prefabs[i];
            if (objectPrefab == null)
                continue;

            GameObject instance = GameObject.Instantiate(objectPrefab);
            instance.SetActive(false);
            objectList.Add(instance);
        }


    }

    public GameObject nextFree
    {
        get
        {
            // Always takes the first inactive instance in pool order.
            GameObject item = objectList.Where(i => !i.activeSelf).FirstOrDefault();
            if (item == null)
            {
                item = GameObject.Instantiate(objectToRecycle[UnityEngine.Random.Range(0,objectToRecycle.Length)]);
                objectList.Add(item);
            }
            if(item == null){
                Debug.LogError("NOOOOO, unable to create new object!");
            }
            item.SetActive(true);
            return item;
        }
    }

    public GameObject nextRandomFree
    {
        get
        {
            var availableItems = objectList.Where(i => !i.activeSelf);
            int freeCount = availableItems.Count();
            // Picks uniformly among inactive instances: with three free, Next() % 3 selects index
            // 0, 1 or 2.
            var item = freeCount > 0 ? availableItems.ElementAtOrDefault(new System.Random().Next() % freeCount) : null;
             if (item == null)
            {
                item = GameObject.Instantiate(objectToRecycle[UnityEngine.Random.Range(0,objectToRecycle.Length)]);
                objectList.Add(item);
            }
            if(item == null){
                Debug.LogError("NOOOOO, unable to create new object!");
            }
            item.SetActive(true);

			return item;
        }
    }

     /// <summary>
     /// The object stays in the list, so a later request can reuse it.
     /// </summary>
     public void FreeObject(GameObject objectToFree)
     {
    	objectToFree.SetActive(false);
    }
}
