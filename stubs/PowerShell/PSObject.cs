// Stand-in for System.Management.Automation.PSObject, PSPropertyInfo and PSMemberInfoCollection
// (PowerShell): an object a cmdlet writes to the pipeline, read through its named properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management.Automation
{
	/// <summary>One output object of a pipeline.</summary>
	public sealed class PSObject
	{
		internal PSObject(params PSPropertyInfo[] properties)
		{
			Properties = new PSMemberInfoCollection<PSPropertyInfo>(properties);
		}

		public PSMemberInfoCollection<PSPropertyInfo> Properties { get; }

		/// <summary>The first property's value, the object's identity.</summary>
		public override string ToString()
		{
			return Convert.ToString(Properties.First().Value);
		}
	}

	public class PSPropertyInfo
	{
		internal PSPropertyInfo(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }

		public object Value { get; }
	}

	/// <summary>The properties of an object, by name (case-insensitive); null for a missing name.</summary>
	public sealed class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSPropertyInfo
	{
		private readonly T[] m_Members;

		internal PSMemberInfoCollection(T[] members)
		{
			m_Members = members;
		}

		public T this[string name] => m_Members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>)m_Members).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
