/*
 * Draws a ring of spinning stars. Awake spawns numStars copies of star as children, each scaled by
 * a random 0.9–1.1 and given a random spin of 4–8 degrees per frame in either direction. Update
 * spaces them evenly on a circle of the given radius in the local XZ plane and turns the ring by
 * rotationSpeed per second.
 */
using UnityEngine;

public class StunnedStars : MonoBehaviour {
    [SerializeField] Transform star;
    [SerializeField] int numStars;
    [SerializeField] float radius;
    [SerializeField] float rotationSpeed;

    Transform _transform;

    float[] rates;

    // Use this for initialization
    void Awake() {
        _transform = transform;
        rates = new float[numStars];
        for (int i = 0; i < numStars; i++) {
            Transform s = Instantiate(star, transform);
            s.localScale *= Random.Range(0.9f, 1.1f);
            rates[i] = Random.Range(4f, 8f) * (Random.Range(0f, 1f) < .5f ? -1 : 1);
        }
    }

    float t;
    void Update() {
        t += (rotationSpeed) * Time.deltaTime;
        for (int i = 0; i < transform.childCount; i++) {
            // Even spacing: with four stars the base angles are 0, π/2, π and 3π/2, all shifted by
            // t.
            float j = (float)i / numStars * 2 * Mathf.PI;
            Vector3 pos = new Vector3(Mathf.Cos(j + t) * radius, 0, Mathf.Sin(j + t) * radius);
            transform.GetChild(i).localPosition = pos;
            transform.GetChild(i).localRotation *= Quaternion.AngleAxis(rates[i], Vector3.forward);
        }
    }
}
