/*
 * On Awake, creates a named holder object beside this one, publishes it statically, and pre-fills
 * the object pool with ten copies of SEED.
 */
using UnityEngine;

public class PoolPopulator : MonoBehaviour {
    [SerializeField] Transform SEED;
    public static GameObject poolHolder;

    void Awake() {
        poolHolder = new GameObject();
        poolHolder.name = "OBJECT_POOL";
        poolHolder.transform.parent = transform.parent;
        ObjectPool.Add(SEED, 10);
    }
}
