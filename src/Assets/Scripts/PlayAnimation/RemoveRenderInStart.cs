/*
 * Hides this object's renderer at startup, then removes this component.
 */
using UnityEngine;

public class RemoveRenderInStart : MonoBehaviour {

    void Start () {
		GetComponent<Renderer>().enabled = false;
		Destroy(this);
	}
}
