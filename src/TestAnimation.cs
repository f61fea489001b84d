/*
 * Fires a named trigger on this object's Animator, which is cached in Awake, so
 * SettriggerAnimation needs Awake to have run first.
 */
using UnityEngine;

public class TestAnimation : MonoBehaviour {

    Animator anim;

	void Awake () {
        anim = GetComponent<Animator>();
	}
    public void SettriggerAnimation(string clip)
    {
        try
        {
            anim.SetTrigger(clip);
        }
        catch {
            throw;
        }
        
    }
}
