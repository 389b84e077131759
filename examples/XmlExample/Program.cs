using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;

using Dalvavio.Tools.Xml;

namespace Dalvavio.Tools.Xml.Example
{
	[AssignType("contact")]
	public class Contact
	{
		public string Name { get; set; }
		public string Email { get; set; }
		public int Age { get; set; }
	}

	public class Note
	{
		public string Text { get; set; }
		[DefaultValue("low")]
		public string Priority { get; set; }
	}

	/// <summary>
	/// Makes an object for each element name: of the class whose [AssignType] name it is, else of the
	/// class of that name.
	/// </summary>
	public class ExampleDeserializer : Deserializer
	{
		public ArrayList objects = new ArrayList();

		public override object GetObject(string name)
		{
			foreach (Type type in typeof(ExampleDeserializer).Assembly.GetTypes())
			{
				AssignTypeAttribute assignType = (AssignTypeAttribute)Attribute.GetCustomAttribute(type, typeof(AssignTypeAttribute));

				if ((assignType != null ? assignType.TypeName : type.Name) == name)
				{
					objects.Add(Activator.CreateInstance(type));
					return objects[objects.Count - 1];
				}
			}

			throw new ArgumentException("No class for the element " + name);
		}
	}

	public class Program
	{
		/// <summary>
		/// Deserializes the XML file given, prints the objects, and stores and prints them as records.
		/// </summary>
		public static void Main(string[] args)
		{
			ExampleDeserializer deserializer = new ExampleDeserializer();
			deserializer.Start(File.ReadAllText(args[0]));
			deserializer.Deserialize();
			deserializer.Finish();

			XmlDatabase db = new XmlDatabase("Objects");

			foreach (object obj in deserializer.objects)
			{
				PropertyInfo[] infos = obj.GetType().GetProperties();
				XmlDatabase.FieldValuePair[] pairs = new XmlDatabase.FieldValuePair[infos.Length];
				Console.WriteLine(obj.GetType().Name);

				for (int i = 0; i < infos.Length; i++)
				{
					pairs[i] = new XmlDatabase.FieldValuePair(infos[i].Name, Convert.ToString(infos[i].GetValue(obj, null)));
					Console.WriteLine("  " + pairs[i].Field + " = " + pairs[i].Value);
				}

				db.Insert(obj.GetType().Name, pairs);
			}

			db.SaveAs(Console.Out);
			Console.WriteLine();
		}
	}
}
