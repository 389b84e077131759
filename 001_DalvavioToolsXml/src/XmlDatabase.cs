using System;
using System.Data;
using System.IO;
using System.Xml;

namespace Dalvavio.Tools.Xml
{
	/// <summary>
	/// A small database held in an XML document.  Records are elements at a path below the root, such
	/// as "Email" or "Child/Grandchild", and their fields are the elements' attributes.  A filter is an
	/// XPath predicate on a record, such as "@PK='1'".
	/// </summary>
	public class XmlDatabase
	{
		/// <summary>
		/// A field name and the value to set it to.
		/// </summary>
		public class FieldValuePair
		{
			protected string field;
			protected string val;

			public string Field
			{
				get { return field; }
			}

			public string Value
			{
				get { return val; }
				set { val = value; }
			}

			public FieldValuePair(string field, string val)
			{
				this.field = field;
				this.val = val;
			}
		}

		protected XmlDocument doc;

		/// <summary>
		/// Constructor.  The root element is given the name.
		/// </summary>
		public XmlDatabase(string rootName)
		{
			doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement(rootName));
		}

		/// <summary>
		/// Adds a record with no fields.
		/// </summary>
		public void Insert(string path)
		{
			Insert(path, new FieldValuePair[0]);
		}

		/// <summary>
		/// Adds a record with one field.
		/// </summary>
		public void Insert(string path, string field, string val)
		{
			Insert(path, new FieldValuePair[] { new FieldValuePair(field, val) });
		}

		/// <summary>
		/// Adds a record with the fields given, making the missing elements on the path.
		/// </summary>
		public void Insert(string path, FieldValuePair[] pairs)
		{
			XmlNode parent = doc.DocumentElement;
			string[] names = path.Split('/');

			for (int i = 0; i < names.Length - 1; i++)
			{
				XmlNode child = parent.SelectSingleNode(names[i]);

				if (child == null)
				{
					child = parent.AppendChild(doc.CreateElement(names[i]));
				}

				parent = child;
			}

			XmlElement record = (XmlElement)parent.AppendChild(doc.CreateElement(names[names.Length - 1]));

			foreach (FieldValuePair pair in pairs)
			{
				record.SetAttribute(pair.Field, pair.Value);
			}
		}

		/// <summary>
		/// Sets the field of every record at the path.
		/// </summary>
		public void Update(string path, string field, string val)
		{
			foreach (XmlElement record in Select(path, null))
			{
				record.SetAttribute(field, val);
			}
		}

		/// <summary>
		/// Sets the fields of the records that the filter matches.
		/// </summary>
		public void Update(string path, string filter, FieldValuePair[] pairs)
		{
			foreach (XmlElement record in Select(path, filter))
			{
				foreach (FieldValuePair pair in pairs)
				{
					record.SetAttribute(pair.Field, pair.Value);
				}
			}
		}

		/// <summary>
		/// Removes the field from every record at the path.
		/// </summary>
		public void DeleteField(string path, string field)
		{
			foreach (XmlElement record in Select(path, null))
			{
				record.RemoveAttribute(field);
			}
		}

		/// <summary>
		/// Removes the records that the filter matches.
		/// </summary>
		public void Delete(string path, string filter)
		{
			XmlNodeList records = Select(path, filter);

			for (int i = records.Count - 1; i >= 0; i--)
			{
				records[i].ParentNode.RemoveChild(records[i]);
			}
		}

		/// <summary>
		/// Returns the field of the first record at the path, or null.
		/// </summary>
		public string QueryScalar(string path, string field)
		{
			return QueryScalar(path, field, null);
		}

		/// <summary>
		/// Returns the field of the first record that the filter matches, or null.
		/// </summary>
		public string QueryScalar(string path, string field, string filter)
		{
			XmlNodeList records = Select(path, filter);
			return records.Count == 0 ? null : FieldOf((XmlElement)records[0], field);
		}

		/// <summary>
		/// Returns the records that the filter matches, with a column for each of their fields.
		/// </summary>
		public DataTable Query(string path, string filter)
		{
			return Query(path, filter, null);
		}

		/// <summary>
		/// Returns the records that the filter matches, with a column for each field named.
		/// </summary>
		public DataTable Query(string path, string filter, string[] fields)
		{
			DataTable table = new DataTable();
			XmlNodeList records = Select(path, filter);

			if (fields != null)
			{
				foreach (string field in fields)
				{
					table.Columns.Add(field);
				}
			}
			else
			{
				foreach (XmlElement record in records)
				{
					foreach (XmlAttribute attr in record.Attributes)
					{
						if (!table.Columns.Contains(attr.Name))
						{
							table.Columns.Add(attr.Name);
						}
					}
				}
			}

			foreach (XmlElement record in records)
			{
				DataRow row = table.NewRow();

				foreach (DataColumn column in table.Columns)
				{
					row[column] = FieldOf(record, column.ColumnName);
				}

				table.Rows.Add(row);
			}

			return table;
		}

		/// <summary>
		/// Returns the field of each record that the filter matches.
		/// </summary>
		public string[] QueryField(string path, string filter, string field)
		{
			XmlNodeList records = Select(path, filter);
			string[] values = new string[records.Count];

			for (int i = 0; i < values.Length; i++)
			{
				values[i] = FieldOf((XmlElement)records[i], field);
			}

			return values;
		}

		/// <summary>
		/// Writes the database as XML.
		/// </summary>
		public void SaveAs(TextWriter writer)
		{
			doc.Save(writer);
		}

		protected XmlNodeList Select(string path, string filter)
		{
			return doc.DocumentElement.SelectNodes(filter == null ? path : path + "[" + filter + "]");
		}

		protected string FieldOf(XmlElement record, string field)
		{
			return record.HasAttribute(field) ? record.GetAttribute(field) : null;
		}
	}
}
