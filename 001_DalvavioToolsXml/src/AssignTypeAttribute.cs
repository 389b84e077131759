using System;
using System.Xml;

namespace Dalvavio.Tools.Xml
{
	/// <summary>
	/// Attribute for representing a class name that maps to an XML name when the two are disparate.
	/// </summary>
	public class AssignTypeAttribute : Attribute
	{
		/// <summary>
		/// The serialized type name.
		/// </summary>
		protected string typeName;
		/// <summary>
		/// The public setter lets an attribute usage also give TypeName as a named argument,
		/// applied after the constructor.
		/// </summary>
		public string TypeName
		{
			get { return typeName; }
			set { typeName = value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AssignTypeAttribute(string typeName)
		{
			this.typeName = typeName;
		}
	}
}
