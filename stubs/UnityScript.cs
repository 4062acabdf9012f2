// Stand-in for the UnityScript and Boo runtimes that Unity ships (UnityScript.Lang.Array, Boo.Lang.Runtime.RuntimeServices),
// written for this project: the members that the game's converted scripts call, with the semantics they rely on.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	// A growable list of objects; one enumerable argument to the constructor or to Concat is spread.
	public class Array : CollectionBase
	{
		public Array(params object[] items)
		{
			AddItems(items);
		}

		void AddItems(object[] items)
		{
			if (items.Length == 1 && items[0] is IEnumerable spread && !(items[0] is string))
			{
				foreach (object item in spread)
				{
					InnerList.Add(item);
				}
			}
			else
			{
				InnerList.AddRange(items);
			}
		}

		public static implicit operator Array(System.Array array) => new Array(new object[] { array });

		public int length => Count;

		public object this[int index]
		{
			get => InnerList[index];
			set => InnerList[index] = value;
		}

		public void Add(object value) => InnerList.Add(value);

		public void push(object value) => InnerList.Add(value);

		public object Shift()
		{
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}

		public Array Concat(params object[] items)
		{
			Array result = new Array(this);
			result.AddItems(items);
			return result;
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, Count);
			InnerList.CopyTo(result);
			return result;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool ToBool(object value) => value switch
		{
			null => false,
			bool b => b,
			IConvertible number when !(value is string) => Convert.ToDouble(number) != 0,
			_ => true
		};

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null)
			{
				return lhs == rhs;
			}
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object value) => value is IConvertible && !(value is string) && !(value is bool);

		public static float UnboxSingle(object value) => Convert.ToSingle(value);

		public static int UnboxInt32(object value) => Convert.ToInt32(value);

		public static bool UnboxBoolean(object value) => Convert.ToBoolean(value);
	}
}
