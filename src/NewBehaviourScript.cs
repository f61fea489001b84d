using UnityEngine;
using Spine.Unity;

public class NewBehaviourScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Tints the whole skeleton once, when the object starts.
		GetComponent<SkeletonAnimator> ().skeleton.SetColor (new Color (1f, 1f, 1f, 100f / 255f));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
