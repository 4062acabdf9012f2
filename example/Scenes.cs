using System;
using UnityEngine;

// Unity's part of the game's scenes: the objects, components and prefabs that the scripts look up, registered with
// the engine stand-in under the names the scripts load. Prefabs are blank boxes; textures, fonts and skins stay null.
public static class Scenes
{
	public static void Register()
	{
		Engine.AddScene("menu", () => new GameObject("settings").AddComponent<main_menu>());
		Engine.AddScene("trainground", Trainground);
		Engine.AddScene("libraryStage", LibraryStage);
	}

	static void Trainground()
	{
		GameObject root = new GameObject("aroot");
		rootscript rootScript = root.AddComponent<rootscript>();
		Creatures(root.AddComponent<creaturecare>());
		root.AddComponent<CreatureGui>();
		root.AddComponent<GenomeStore>();
		root.AddComponent<FrameRateMonitor>();
		root.AddComponent<videorecorder>();
		rootScript.invtargetobject = Target("invisibletarget");
		new GameObject("aMain Camera").AddComponent<camerafollow>();
		new GameObject("cspot").AddComponent<lightfollow>();
	}

	static void LibraryStage()
	{
		GameObject root = new GameObject("aroot");
		libraryBrowse library = root.AddComponent<libraryBrowse>();
		Creatures(root.AddComponent<creaturecare>());
		root.AddComponent<videorecorder>();
		library.enviskins = new Transform[] { Engine.Prefab("environment1").transform, Engine.Prefab("environment2").transform, Engine.Prefab("environment3").transform };
		new GameObject("aMain Camera").AddComponent<camerafollow>();
	}

	// The same body and limb prefabs serve the three skins.
	static void Creatures(creaturecare care)
	{
		Transform body = Box("body", typeof(selffitness));
		Transform limb = Box("limb", typeof(ConfigurableJoint), typeof(actuators));
		((ConfigurableJoint)limb.GetComponent(typeof(ConfigurableJoint))).anchor = new Vector3(0f, 0.5f, 0f);
		care.skin1a = care.skin2a = care.skin3a = body;
		care.skin1b = care.skin2b = care.skin3b = limb;
		care.targetobject = Target("target");
	}

	static Transform Box(string name, params Type[] parts)
	{
		GameObject box = Engine.Prefab(name);
		box.AddComponent<Rigidbody>();
		box.AddComponent<BoxCollider>();
		foreach (Type part in parts)
		{
			box.AddComponent(part);
		}
		box.AddComponent<sensors>();
		box.AddComponent<airdrag>();
		box.AddComponent<cameraretarget>();
		return box.transform;
	}

	static Transform Target(string name)
	{
		GameObject target = Engine.Prefab(name);
		target.AddComponent<targettrack>();
		return target.transform;
	}
}
