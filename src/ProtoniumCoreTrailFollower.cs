/*
 * Keeps this object at a rigidbody's center of mass every frame once SetTarget is called;
 * SetTarget also caches the transform and snaps into place at once.
 */
using UnityEngine;


public class ProtoniumCoreTrailFollower : MonoBehaviour {


	private Rigidbody followTarget;
	private Transform trans;

	// Update is called once per frame
	void Update () {
		if(followTarget != null){
			trans.position = followTarget.worldCenterOfMass;
		}
		
	}



	public void SetTarget(Rigidbody setTarget){
		trans = this.transform;
		followTarget = setTarget;
		Update ();
	}

	public void ClearTarget(){
		followTarget = null;
	}
}
