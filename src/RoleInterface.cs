using UnityEngine;

/// <summary>
/// Links a role object to the daemon; the click handler is empty, so progress comes only from the
/// space key.
/// </summary>
public class RoleInterface : MonoBehaviour {
    
    // Script is attached to each game role on the screen.
    public BPMDaemon daemon;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown() {
    }
}
