using UnityEngine;

[System.Serializable]
public class invertScaleRot : MonoBehaviour {
	
	
	public void Start () {
		Vector3 scale = transform.localScale;
		scale.x = scale.x *(1 /transform.parent.localScale.x); scale.y = scale.y * (1/transform.parent.localScale.y); scale.z = scale.z *(1 /transform.parent.localScale.z); 
		transform.localScale = scale;
	 Vector3 angles = transform.eulerAngles;
	 angles.x = angles.x *(1 /transform.parent.eulerAngles.x);
	 transform.eulerAngles = angles;
	 angles = transform.eulerAngles;
	 angles.y = angles.y *(1/transform.parent.eulerAngles.y);
	 transform.eulerAngles = angles;
	 angles = transform.eulerAngles;
	 angles.z = angles.z *(1 /transform.parent.eulerAngles.z);
	 transform.eulerAngles = angles;
	}
}
