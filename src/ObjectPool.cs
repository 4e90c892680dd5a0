using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools are keyed by the prefab's instance ID, so each pooled copy stores that ID to find its
/// queue again.
/// </summary>
public sealed class ObjectPool : MonoBehaviour
{
    static Dictionary<int, Queue<Transform>> objCloset = new Dictionary<int, Queue<Transform>>();
    static int poolCount = 0;

    private ObjectPool()
    {
    }

    /// <summary>
    /// Adds new pooled objects to the closet.
    /// </summary>
    /// <param name="original">Transform of the prefab you are going to instantiate</param>
    /// <param name="count">The amount of pooled objects you wish to create</param>
    public static void Add(Transform original, int count, Transform[] instances = null)
    {
        int originalInstanceID = original.GetInstanceID();

        if (!objCloset.ContainsKey(originalInstanceID))
            objCloset.Add(originalInstanceID, new Queue<Transform>());


        for (int i = 0; i < count; i++)
        {
            Transform item = Instantiate(original, PoolPopulator.poolHolder.transform);
            Poolable poolBall = item.GetComponent<Poolable>();
            poolBall.O_ID = originalInstanceID;
            if(instances != null){
                instances[i] = item;
            }
            
            objCloset[originalInstanceID].Enqueue(item);
            item.gameObject.SetActive(false);
        }

        poolCount += count;
    }

    /// <summary>
    /// Using an input original prefab object as reference, it will attempt to retrect an inactive instance from the closet. If none are available, it will create new ones.
    /// </summary>
    /// <param name="original">The reference original prefab</param>
    /// <param name="parent">Transform object, defines which parent you wish to retrieve the object to. Leave as null if you don't wish to </param>
    /// <returns>Transform. If "original" is null, returns null</returns>
    public static Transform Pull(Transform original, Transform parent=null)
    {
        int originalInstanceID = original.GetInstanceID();

        if (!objCloset.ContainsKey(originalInstanceID) || objCloset[originalInstanceID].Count == 0)
        {
            // If there has been no already existing version of this prefab in the pool, it will create 50 of them.
            Add(original, 50);
        }

        Queue<Transform> currentQ = objCloset[originalInstanceID];
        Transform newItem = currentQ.Dequeue();
        if(parent != null)
        {
            newItem.parent = parent;
        }
        newItem.gameObject.SetActive(true);

        // poolCount counts the idle copies, not all copies made.
        poolCount--;
        return newItem;
    }

    /// <summary>
    /// Push a currently activated poolable instance to its place in the batch.
    /// </summary>
    /// <param name="obj">The poolable object to add to the pool.</param>
    public static void Push(Transform obj)
    {
        if (obj == null) return;

        // Search the transform of the passed in object for the Poolable script.
        // On your new objects, make sure it has a "Poolable" script, but this function will still work 
        // even if the reference is not in Unity's Inspector

        int objectOriginalInstanceID = obj.GetComponent<Poolable>().O_ID;

        obj.parent = PoolPopulator.poolHolder.transform;
        objCloset[objectOriginalInstanceID].Enqueue(obj);
        obj.gameObject.SetActive(false);

        poolCount++;
    }
    
    /// <summary>
    /// Clears the pool and destroys all pooled objects.
    /// This has to be called right before a scene switch 
    /// or the pool retains pointers to the destroyed assets and will invoke missing reference exceptions.
    /// </summary>
    public static void Release()
    {
        foreach(KeyValuePair<int, Queue<Transform>> inactiveBalls in objCloset){
            Queue<Transform> currentQ = inactiveBalls.Value;
            
            while(currentQ.Count > 0)
            {
                Transform closedItem = currentQ.Dequeue();
                Destroy(closedItem.gameObject);
            }

            currentQ.Clear();
        }

        objCloset = null; //release all pointers to the previous dictionary.
        objCloset = new Dictionary<int, Queue<Transform>>(); //construct a new dictionary.
        poolCount = 0;
    }

    /// <summary>
    /// The the pool's count
    /// </summary>
    /// <returns>int</returns>
    public static int GetPoolSize()
    {
        return poolCount;
    }
}
