using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SingleRecycler
{
    private readonly List<GameObject> objectList;
    private GameObject[] objectToRecycle;
    public SingleRecycler(GameObject[] go)
    {
        objectList = new List<GameObject>(go.Length);
        objectToRecycle = go;

        for (int i = 0; i < go.Length; i++)
        {
            GameObject objectPrefab = go[i];
            if (objectPrefab == null)
                continue;

            GameObject instance = GameObject.Instantiate(objectPrefab);
            instance.gameObject.SetActive(false);
            objectList.Add(instance);
        }


    }

    public GameObject nextFree
    {
        get
        {
            GameObject item = objectList.Where(i => !i.activeSelf).FirstOrDefault();
            if (item == null)
            {
                item = GameObject.Instantiate(objectToRecycle[UnityEngine.Random.Range(0,objectToRecycle.Length)]);
                objectList.Add(item);
            }
            if(item == null){
                Debug.LogError("NOOOOO, unable to create new object!");
            }
            item.gameObject.SetActive(true);
            return item;
        }
    }

    public GameObject nextRandomFree
    {
        get
        {
            var availableItems = objectList.Where(i => !i.activeSelf);
            int freeCount = availableItems.Count();
            var item = freeCount > 0 ? availableItems.ElementAtOrDefault(new System.Random().Next() % freeCount) : null;
             if (item == null)
            {
                item = GameObject.Instantiate(objectToRecycle[UnityEngine.Random.Range(0,objectToRecycle.Length)]);
                objectList.Add(item);
            }
            if(item == null){
                Debug.LogError("NOOOOO, unable to create new object!");
            }
            item.gameObject.SetActive(true);

			return item;
        }
    }

     public void FreeObject(GameObject objectToFree)
     {
    	objectToFree.gameObject.SetActive(false);
    }
}
