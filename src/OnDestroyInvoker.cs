using UnityEngine;

/// <summary>
/// Empty Start and Update, so this component does nothing.
/// </summary>
public class OnDestroyInvoker : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
