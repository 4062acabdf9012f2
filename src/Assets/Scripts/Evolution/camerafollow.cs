/*
 * Orbits the camera around a target in LateUpdate, steered by the horizontal and vertical axes and
 * zoomed by the scroll wheel, then eases toward that pose each frame. When the target is named
 * "Plane", the camera instead eases toward the transform of the "camerapos" object found at Start.
 * ClampAngle keeps the pitch inside the yMinLimit to yMaxLimit range.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class camerafollow : MonoBehaviour
{
	public Transform target;

	public float distance;

	public float xSpeed;

	public float ySpeed;

	public int yMinLimit;

	public int yMaxLimit;

	public int distanceMin;

	public int distanceMax;

	private float x;

	private float y;

	private Quaternion rotation;

	private Vector3 position;

	private RaycastHit hit;

	private Touch touch;

	private float zoomintensity;

	public GameObject campos;

	public camerafollow()
	{
		distance = 20f;
		xSpeed = 5f;
		ySpeed = 80f;
		yMinLimit = 10;
		yMaxLimit = 80;
		distanceMin = 10;
		distanceMax = 50;
		rotation = default(Quaternion);
		position = default(Vector3);
	}

	public virtual void Start()
	{
		Vector3 eulerAngles = base.transform.eulerAngles;
		x = eulerAngles.y;
		y = eulerAngles.x;
		campos = GameObject.Find("camerapos");
		if ((bool)base.rigidbody)
		{
			base.rigidbody.freezeRotation = true;
		}
	}

	public virtual void intervect()
	{
	}

	public virtual void LateUpdate()
	{
		if ((bool)target)
		{
			// Yaw change is multiplied by distance, so the orbit turns faster the farther the
			// camera is zoomed out.
			x += Input.GetAxis("Horizontal") * xSpeed * distance * Time.deltaTime;
			y += Input.GetAxis("Vertical") * ySpeed * Time.deltaTime;
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			rotation = Quaternion.Euler(y, 0f - x, 0f);
			// Zoom is proportional to the current distance: at distance 20 a scroll of 0.1 gives
			// 18, and the result is then clamped to distanceMin..distanceMax.
			distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * distance * 1f, distanceMin, distanceMax);
			position = rotation * new Vector3(0f, 0f, 0f - distance) + target.position;
			if (target.name == "Plane")
			{
				rotation = campos.transform.rotation;
				position = campos.transform.position;
			}
			// With a factor of deltaTime times 5, rotation and position cover a fraction of the
			// remaining gap each frame instead of snapping.
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, rotation, Time.deltaTime * 5f);
			base.transform.position = Vector3.Lerp(base.transform.position, position, Time.deltaTime * 5f);
		}
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		// The angle is wrapped by at most one turn: -370 becomes -10, and only then is it clamped
		// to min..max.
		if (!(angle >= -360f))
		{
			angle += 360f;
		}
		if (!(angle <= 360f))
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
