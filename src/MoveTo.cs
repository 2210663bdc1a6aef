using UnityEngine;

/// <summary>
/// Holds a goal Transform for scene wiring; no behaviour is attached.
/// </summary>
public class MoveTo : MonoBehaviour {

    public Transform goal;

	// Use this for initialization
	void Start ()
    {
	
	}
}
