using System;
using UnityEngine;

[Serializable]
public class airdrag : MonoBehaviour
{
	public float multiplier;

	// Pushes the limb against its own velocity, with the square of its speed, its surface and the multiplier; a drag
	// that at most stops the limb within the step.
	public virtual void FixedUpdate()
	{
		Vector3 scale = transform.localScale;
		float surface = scale.x * scale.y + scale.y * scale.z + scale.x * scale.z;
		Vector3 velocity = rigidbody.velocity;
		float push = Mathf.Min(velocity.magnitude * multiplier * surface, rigidbody.mass / Time.deltaTime);
		rigidbody.AddForce(-velocity * push);
	}
}
