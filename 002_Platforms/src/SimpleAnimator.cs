/*
 * Lets UI events fire a named trigger on this object's Animator.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SimpleAnimator : MonoBehaviour
{
    public void _SetTrigger(string str)
	{
        GetComponent<Animator>().SetTrigger(str);
	}
}
