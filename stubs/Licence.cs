// Plain stand-in for the instrument's licence service. It always refuses: every licence is
// inactive and licenses nothing, and nothing can make it grant one.
using System;
using System.Collections;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenseInterfaces
{
	public interface ILicenseState<T>
	{
		bool IsLicensed(T feature);
	}

	public interface ILogicalLicenseInfo
	{
		bool State { get; }
		object Property { get; }
	}

	public class LogicalLicenseChangedEventArgs : EventArgs
	{
	}
}

namespace Agilent.SA.LicenseHandlerInterfaces
{
	public interface ILogicalLicenseHandler
	{
		ILogicalLicenseInfo GetLicenseInfo(string licenseName);
		void Subscribe(string licenseName, EventHandler handler);
	}

	/// <summary>
	/// The refusing licence service. The host can raise a licence change event to its subscribers.
	/// </summary>
	public class RefusingLicenseHandler : ILogicalLicenseHandler
	{
		private class RefusedLicenseInfo : ILogicalLicenseInfo
		{
			public bool State
			{
				get { return false; }
			}

			public object Property
			{
				get { return null; }
			}
		}

		private readonly Hashtable _subscribers = new Hashtable();

		public ILogicalLicenseInfo GetLicenseInfo(string licenseName)
		{
			return new RefusedLicenseInfo();
		}

		public void Subscribe(string licenseName, EventHandler handler)
		{
			_subscribers[licenseName] = (EventHandler)_subscribers[licenseName] + handler;
		}

		public void RaiseLicenseChanged(string licenseName, EventArgs e)
		{
			EventHandler handlers = (EventHandler)_subscribers[licenseName];
			if (handlers != null)
				handlers(this, e);
		}
	}

	public static class LicenseHandlerHelper
	{
		private static readonly RefusingLicenseHandler _handler = new RefusingLicenseHandler();

		public static ILogicalLicenseHandler GetLicenseHandler()
		{
			return _handler;
		}
	}
}
