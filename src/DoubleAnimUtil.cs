/*
 * Caches this object's Animation and plays its reveal or looping scale clip on request.
 */
using UnityEngine;

public class DoubleAnimUtil : MonoBehaviour{
	
	private Animation anim;
	
	private void Awake(){
		anim=gameObject.GetComponent<Animation>();
	}
	
	private void DoubleReveal(){
		anim.Play("doubleReveal");
	}
	
	private void DoubleScaleLoop(){
		anim.Play("doubleScaleLoop");	
	}
}
