// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform), written for
// this project: a destroyed object equals null, Instantiate clones an object with fresh components, no hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool alive => !destroyed;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.alive;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

		public override int GetHashCode() => base.GetHashCode();

		// Clones the object that holds original, placed at position and rotation; returns the clone's counterpart of original.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.transform.localScale = source.transform.localScale;
			Object result = clone;
			foreach (Component component in source.components)
			{
				if (component is Transform)
				{
					if (original == component)
					{
						result = clone.transform;
					}
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(component.GetType());
				// Only public instance fields are copied, with arrays given a shallow clone and
				// any other reference shared between original and copy, unlike Unity, whose
				// serialized copy also carries private fields marked SerializeField and gives the
				// clone its own instances of serializable class fields.
				foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = field.GetValue(component);
					field.SetValue(copy, value is System.Array array ? array.Clone() : value);
				}
				clone.Attach(copy);
				if (original == component)
				{
					result = copy;
				}
			}
			Engine.Awake(clone);
			return result;
		}

		public static void DestroyImmediate(Object obj)
		{
			// Passing a component destroys its whole game object in this stub, unlike Unity, where
			// DestroyImmediate on a component removes only that component.
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go != null)
			{
				Engine.Destroy(go);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		internal bool prefab;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform => (Transform)components[0];

		public static GameObject Find(string name) => Engine.Find(name);

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			// As Unity's serializer: a null public field of a [Serializable] class gets an instance.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = field.FieldType;
				if (t.IsClass && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && field.GetValue(component) == null)
				{
					field.SetValue(component, Activator.CreateInstance(t));
				}
			}
			Attach(component);
			Engine.Awake(this);
			return component;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;
		internal Action[] messages;

		public GameObject gameObject => owner;

		public Transform transform => owner.transform;

		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));

		public Collider collider => (Collider)GetComponent(typeof(Collider));

		public override string name
		{
			get => owner.name;
			set => owner.name = value;
		}

		internal override bool alive => !owner.destroyed;

		public Component GetComponent(Type type) => owner.GetComponent(type);

		public Component GetComponent(string type) => owner.GetComponent(type);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.InvokeRepeating(this, methodName, time, repeatRate);
	}

	public sealed class Coroutine
	{
	}

	public enum Space
	{
		World,
		Self
	}

	public sealed class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Setting parent here leaves position, rotation and the transform methods in world space,
		/// unlike Unity, where the parent makes them follow it.
		/// </summary>
		public Transform parent;

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 up => rotation * Vector3.up;

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);

		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? rotation * translation : translation;

		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(point, localScale);

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
