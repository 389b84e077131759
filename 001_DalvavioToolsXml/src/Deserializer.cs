using System;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;

namespace Dalvavio.Tools.Xml
{
	/// <summary>
	/// Abstract class for deserializing a derived class.  Property values are converted from
	/// their attribute text with the property type's TypeConverter.  This framework will assign attributes, but does not assume those attributes
	/// are presented with any specific hierarchy or structure.
	/// </summary>
	public abstract class Deserializer
	{
		protected XmlDocument doc;

		/// <summary>
		/// Return the object by the specified name.
		/// </summary>
		public abstract object GetObject(string name);

		public void Start(string text)
		{
			// Parsing only loads the document; Deserialize must still be called, whereas the
			// overload taking an XmlDocument runs it at once.
			doc = new XmlDocument();
			doc.LoadXml(text);
		}

		public void Start(XmlDocument doc)
		{
			this.doc = doc;
			Deserialize();
		}

		/// <summary>
		/// Clean up.
		/// </summary>
		public void Finish()
		{
		}

		/// <summary>
		/// Start the deserialization.
		/// </summary>
		public void Deserialize()
		{
			XmlNode root = doc.DocumentElement;

			Trace.Assert(doc != null, "Must call Deserializer.Start() first.");

			foreach (XmlNode node in root.ChildNodes)
			{
				Deserialize(node);
			}
		}

		/// <summary>
		/// Given an XmlNode, deserialize it.  Elements with children are processed recursively;
		/// a leaf element is mapped to the object returned by GetObject, whose properties are
		/// assigned from the element's attributes.
		/// </summary>
		protected void Deserialize(XmlNode node)
		{
			if (!(node is XmlElement))
			{
				return;
			}

			// Any child node, including text or whitespace, makes the element a container, so its
			// own attributes are never applied.
			if (node.ChildNodes.Count > 0)
			{
				foreach (XmlNode childNode in node.ChildNodes)
				{
					Deserialize(childNode);
				}
			}
			else
			{
				// If we get here, we should be deserializing a simple type (could be in a sequence/choice).
				object obj = GetObject(node.Name);
				// GetObject must return a non-null object; its runtime type decides which public
				// properties are matched.
				Type objType = obj.GetType();

				PropertyInfo[] infos = objType.GetProperties();

				// Initialize all properties that have a default value.
				for (int i = 0; i < infos.Length; i++)
				{
					PropertyInfo info = infos[i];

					// Get deserialization info for each attribute.
					foreach (object attribute in info.GetCustomAttributes(false))
					{
						if (attribute is DefaultValueAttribute)
						{
							DefaultValueAttribute dvAttr = (DefaultValueAttribute)attribute;

							// Assign a default value to those
							// elements that are not serialized (e.g. when they are equal to
							// their default value).
							if (node.Attributes[info.Name] == null)
							{
								// The default is assigned as is, without conversion, so its type
								// must suit the property or SetValue throws.
								info.SetValue(obj, dvAttr.Value, null);
							}
						}
					}
				}

				// Assign attributes.
				foreach (XmlAttribute attr in node.Attributes)
				{
					string attrName = attr.Name;
					string val = attr.Value;

					// Names are matched case-sensitively against public properties.
					PropertyInfo info = objType.GetProperty(attrName);

					if (info != null)
					{
						TypeConverter converter = TypeDescriptor.GetConverter(info.PropertyType);

						// Properties whose type cannot convert from string keep their value and
						// are not handed to ExtraAttributes.
						if (converter.CanConvertFrom(typeof(string)))
						{
							// Assign attribute.
							try
							{
								object converted = converter.ConvertFrom(val);
								info.SetValue(obj, converted, null);
							}
							catch (Exception e)
							{
								// A failed conversion or setter is only logged; the remaining
								// attributes are still processed.
								Trace.WriteLine("Setting " + attrName + " failed:\r\n" + e.Message);
							}
						}
					}
					else
					{
						// Override to provide extra attribute deserialization.
						ExtraAttributes(obj, attr.Name, attr.Value);
					}
				}
			}
		}

		/// <summary>
		/// Override as necessary to handle extra attributes.
		/// </summary>
		public virtual void ExtraAttributes(object obj, string attrName, string val)
		{
		}
	}
}
