/*
 * Declares SlamSwitch as a MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class SlamSwitch : MonoBehaviour {
}
