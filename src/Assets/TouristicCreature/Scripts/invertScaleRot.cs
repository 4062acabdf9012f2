/*
 * Cancels the parent's local scale at Start, then multiplies its world rotation by the inverse of
 * the parent's rotation, so an identity local rotation ends as identity world rotation.
 */
using UnityEngine;

[System.Serializable]
public class invertScaleRot : MonoBehaviour {
	
	
	public void Start () {
		Vector3 scale = transform.localScale;
		scale.x = scale.x *(1 /transform.parent.localScale.x); scale.y = scale.y * (1/transform.parent.localScale.y); scale.z = scale.z *(1 /transform.parent.localScale.z); 
		transform.localScale = scale;
	 transform.rotation = Quaternion.Inverse(transform.parent.rotation) * transform.rotation;
	}
}
