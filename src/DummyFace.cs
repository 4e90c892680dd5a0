/*
 * Offsets a face graphic toward a Face-tagged object that has entered its trigger circle. The
 * trigger callbacks choose the tracked object. Update moves the graphic further the closer that
 * object gets, eased by a factor that is set to 1 for a newly tracked object and decays every
 * frame.
 */
using UnityEngine;

public class DummyFace : MonoBehaviour {

    Transform[] faces;
    Transform activeFace;
    Transform lastTrackObject;

    Transform trackObject;

    CircleCollider2D _collider;
    float radius;
    float scaleFact;

    void Start()
    {
        faces = GetComponentsInChildren<Transform>();
        _collider = GetComponent<CircleCollider2D>();
        radius = _collider.radius;
        activeFace = transform.Find("FACE_DEFAULT");
    }

    void Update()
    {
        Vector2 offset = Vector2.zero;

        // The factor decays 5% per frame, so after 20 frames it is about 0.36 and the offset has
        // eased most of the way in.
        scaleFact *= 0.95f;

        if (trackObject != null)
        {    
            Vector2 startDiff = trackObject.position - transform.position;
            float dist = startDiff.magnitude;

            startDiff.Normalize();

            float lookDist = radius * 0.5f;

            // For example, a radius of 2 gives a lookDist of 1. At a distance of 0.25, dot is 0.75
            // and the offset is 0.75 × 0.75 = 0.5625 once scaleFact has reached 0. Beyond 1 unit,
            // dot clamps to 0.
            float dot = (lookDist - dist)/lookDist;
            dot = Mathf.Max(0.0f, Mathf.Min(1.0f, dot));

            float mod = 0.75f;

            offset = startDiff * dot * (1.0f - scaleFact) * mod;
        }
        transform.localPosition = offset;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Face"))
        {
            trackObject = other.transform;

            // lastTrackObject is cleared on exit, so the factor is zeroed only when the same
            // object enters again without leaving first, for example through a second collider.
            // The offset then applies at once.
            if (trackObject != lastTrackObject)
            {
                scaleFact = 1.0f;
            }
            else
            {
                scaleFact = 0.0f;
            }
            lastTrackObject = trackObject;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform == trackObject)
        {
            trackObject = null;
            lastTrackObject = null;
        }
    }
}
