using System;
using System.Reflection;

namespace LitJson
{
	/// <summary>
	/// Data structure used internally by the <see cref="JsonMapper" />.
	/// </summary>
	internal struct PropertyMetadata
	{
		/// <summary>
		/// Info holds either a field or a property. IsField tells which one it is.
		/// </summary>
		public MemberInfo Info;
		public Boolean IsField;
		public Type Type;
	}
}
