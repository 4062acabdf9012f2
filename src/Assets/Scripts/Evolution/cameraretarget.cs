/*
 * On a mouse click, makes the clicked body part the camera target and makes the creature owning
 * its head the active creature in creaturecare. Awake looks up "aMain Camera" and "aroot" by name,
 * so both must exist when this component wakes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class cameraretarget : MonoBehaviour
{
	public GameObject mycam;

	public GameObject rootObject;

	public camerafollow cameraFollow;

	public creaturecare creatureCare;

	public rootscript rootScript;

	public virtual void Awake()
	{
		mycam = GameObject.Find("aMain Camera");
		cameraFollow = (camerafollow)mycam.GetComponent(typeof(camerafollow));
		rootObject = GameObject.Find("aroot");
		creatureCare = (creaturecare)rootObject.GetComponent(typeof(creaturecare));
		rootScript = (rootscript)rootObject.GetComponent(typeof(rootscript));
	}

	public virtual void OnMouseDown()
	{
		selffitness headFitness = null;
		sensors limbSensors = null;
		if (rootScript != null && !RuntimeServices.EqualityOperator(rootScript.spectChampion, null))
		{
			rootScript.spectChampion = false;
		}
		// The head is reached through this part's sensors, and its selffitness supplies the
		// creature.
		limbSensors = (sensors)base.transform.gameObject.GetComponent(typeof(sensors));
		headFitness = (selffitness)limbSensors.head.GetComponent(typeof(selffitness));
		creatureCare.activeCreature = headFitness.c;
		cameraFollow.target = base.transform;
		// Zoom is capped at 30 on selection; a closer current distance is kept.
		cameraFollow.distance = Mathf.Min(cameraFollow.distance, 30f);
	}
}
