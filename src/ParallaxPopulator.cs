/*
 * Fills a parallax layer with decals. One call picks two background prefabs and gives every child
 * of container decalsPerRoom random copies of them, all sharing one random rotation. It then
 * statically batches everything under this object.
 */
using UnityEngine;

public class ParallaxPopulator : MonoBehaviour {
	[SerializeField] Transform[] backgroundTypes;

	int baseRotationRange = 90;

	public void Populate (Transform container) {
		// load two types of background decal
		// for each layer of the parallax background
		// fill in the available space, BUT
		// with only two types of decals randomly
		int index1 = Random.Range(0, backgroundTypes.Length);
		int index2;
		// The two prefabs are redrawn until they differ, unless only one type exists.
		do {
			index2 = Random.Range(0, backgroundTypes.Length);
		} while (index2 == index1 && backgroundTypes.Length > 1);

		Transform one = backgroundTypes[index1];
		Transform two = backgroundTypes[index2];

		Vector3 containerPos;

		// The decal count per room comes only from the first chosen type.
		int decalsPerRoom = one.GetComponent<BackgroundItem>().decalsPerRoom;
		int roomWidth = 20;
		int range = 10;
		Quaternion startRot = Quaternion.AngleAxis(Random.Range(0, baseRotationRange), Vector3.forward);

		foreach (Transform r in container) {
			for (int i = 0; i < decalsPerRoom; i++) {
				Transform toSpawn = Random.Range(0f, 1f) < 0.5f ? one : two;
				Transform newDecal = Instantiate(toSpawn, transform);
				containerPos = r.position;
				// The integer Range excludes its upper bound, so the x offset is -20 to 19, the y
				// offset is -10 to 9, and z is 10 to 24.
				containerPos.x += Random.Range(-roomWidth, roomWidth);
				containerPos.y += Random.Range(-range, range);
				containerPos.z = Random.Range(10, 25);
				newDecal.transform.localPosition = containerPos;
				newDecal.transform.localRotation = startRot;
				BackgroundItem ourSettings = newDecal.GetComponent<BackgroundItem>();
				ourSettings.SetProps();
			}
		}
		// Batching runs only after every decal has been placed, since later ones would be left
		// out.
		StaticBatchingUtility.Combine(gameObject);
	}
}
