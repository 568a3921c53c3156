// Stand-in for WMI (System.Management), which AppHelpers asks for the processor id: Mono's own
// throws NotImplementedException, which would stop AppHelpers and the activation window with it.
// This machine has no WMI, so a management class has no instances here.
using System.Collections;

namespace System.Management
{
	public class ManagementObject
	{
		/// <summary>A property of the instance; no instance is ever made here.</summary>
		public object this[string propertyName]
		{
			get { throw new InvalidOperationException(propertyName); }
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		public IEnumerator GetEnumerator()
		{
			return new ManagementObject[0].GetEnumerator();
		}
	}

	public class ManagementClass
	{
		public ManagementClass(string path)
		{
		}

		public ManagementObjectCollection GetInstances()
		{
			return new ManagementObjectCollection();
		}
	}
}
