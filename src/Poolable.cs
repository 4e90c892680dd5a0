using UnityEngine;

public class Poolable : MonoBehaviour {
	// Instance ID of the prefab this copy was made from.
	[HideInInspector]
	public int O_ID;
}
