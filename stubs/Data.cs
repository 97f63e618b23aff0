// Plain stand-in for the host program's data dictionary and parameter types.
using System;
using System.Collections;

namespace Keysight.SA.Data
{
	/// <summary>
	/// The named states of a mode.
	/// </summary>
	public class DataDictionary
	{
		private readonly Hashtable _items = new Hashtable();

		/// <summary>
		/// The state with this name, null when there is none.
		/// </summary>
		public object this[string name]
		{
			get { return _items[name]; }
			set { _items[name] = value; }
		}

		/// <summary>
		/// The state with this name as a T, or T's default when it is missing or of another type.
		/// </summary>
		public T SafeGet<T>(string name)
		{
			object item = _items[name];
			return item is T ? (T)item : default(T);
		}
	}

	public interface IDataObject
	{
		bool AllowReentrantCalls { get; set; }
	}

	public class EnumMemberInfo
	{
		public bool Enabled { get; set; } = true;
	}

	public interface IEnumParameter
	{
		object Value { get; set; }
		object DefaultValue { get; set; }
		bool Enabled { get; set; }
		EnumMemberInfo GetEnumMemberInfo(object member);
	}

	public interface IBooleanParameter : IDataObject
	{
		bool Value { get; set; }
		bool DefaultValue { get; set; }
	}

	public interface IRelativeAmplitudeParameter
	{
		bool Enabled { get; set; }
		object StepProvider { get; set; }
		object RpgProvider { get; set; }
		object EntryQuantizer { get; set; }
	}

	public class EnumParameter : IEnumParameter, IDataObject
	{
		private readonly Hashtable _members = new Hashtable();

		public EnumParameter(object defaultValue)
		{
			DefaultValue = defaultValue;
			Value = defaultValue;
		}

		public object Value { get; set; }
		public object DefaultValue { get; set; }
		public bool Enabled { get; set; } = true;
		public bool AllowReentrantCalls { get; set; }

		public EnumMemberInfo GetEnumMemberInfo(object member)
		{
			if (!_members.ContainsKey(member))
				_members[member] = new EnumMemberInfo();
			return (EnumMemberInfo)_members[member];
		}
	}

	public class BooleanParameter : IBooleanParameter
	{
		public BooleanParameter(bool defaultValue)
		{
			DefaultValue = defaultValue;
			Value = defaultValue;
		}

		public bool Value { get; set; }
		public bool DefaultValue { get; set; }
		public bool AllowReentrantCalls { get; set; }
	}

	public class RelativeAmplitudeParameter : IRelativeAmplitudeParameter
	{
		public bool Enabled { get; set; } = true;
		public object StepProvider { get; set; }
		public object RpgProvider { get; set; }
		public object EntryQuantizer { get; set; }
	}

	/// <summary>
	/// A key that runs its callback when the host presses it.
	/// </summary>
	public class ImmediateAction
	{
		public Delegate CallbackDelegate { get; set; }

		public void Press()
		{
			if (CallbackDelegate != null)
				CallbackDelegate.DynamicInvoke();
		}
	}
}
