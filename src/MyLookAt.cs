using UnityEngine;

/// <summary>
/// Turns this object toward a world point each frame; BPMDaemon sets the point per step.
/// </summary>
public class MyLookAt : MonoBehaviour {

    public Vector3 position;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    transform.LookAt(position);
	}
}
