/*
 * Runs one XmlDatabase instance through a scripted chain of inserts, updates, deletes and queries,
 * each test building on rows the earlier ones left. Setup creates the shared instance, so the
 * tests make sense only in Sequence order. Records are addressed by element paths such as
 * Child/Grandchild and filtered with XPath predicates such as @PK='1'.
 */
using System;
using System.Diagnostics;

using Vts.UnitTest;

namespace Dalvavio.Tools.Xml.UnitTests
{
	[ProcessTest]
	[TestFixture]
	public class XmlDatabaseUnitTests
	{
		/// <summary>
		/// Assigned only in Setup; every later test uses it.
		/// </summary>
		private XmlDatabase config;

		[Test]
		[Sequence(1)]
		public void Setup()
		{
			config = new XmlDatabase("Test");
		}

		[Test]
		[Sequence(2)]
		public void InsertRecord()
		{
			// No fields and no assertion: passes unless Insert throws.
			config.Insert("TestChildNode");
		}

		[Test]
		[Sequence(3)]
		public void InsertRecordWithValue()
		{
			config.Insert("TestChildNode2", "MyAttribute", "MyValue");
			// The unfiltered QueryScalar should return the value just inserted.
			string val = config.QueryScalar("TestChildNode2", "MyAttribute");
			Assertion.Assert(val == "MyValue", "Unexpected attribute value not set.");
		}

		[Test]
		[Sequence(4)]
		public void InsertRecordWithMultipleValues()
		{
			XmlDatabase.FieldValuePair [] pairs = new XmlDatabase.FieldValuePair[2];
			pairs[0] = new XmlDatabase.FieldValuePair("PK", "1");
			pairs[1] = new XmlDatabase.FieldValuePair("Data", "Alan");
			config.Insert("TestChildNode3", pairs);
		}

		[Test]
		[Sequence(5)]
		public void UpdateField()
		{
			config.Update("TestChildNode2", "MyAttribute", "MyNewValue");
			string val = config.QueryScalar("TestChildNode2", "MyAttribute");
			Assertion.Assert(val == "MyNewValue", "Unexpected attribute value.");
		}

		[Test]
		[Sequence(6)]
		public void DeleteField()
		{
			config.DeleteField("TestChildNode2", "MyAttribute");
		}

		[Test]
		[Sequence(7)]
		public void InsertMultipleUniqueRecords()
		{
			XmlDatabase.FieldValuePair[] pairs = new XmlDatabase.FieldValuePair[2];

			// Insert record 1
			pairs[0] = new XmlDatabase.FieldValuePair("PK", "1");
			pairs[1] = new XmlDatabase.FieldValuePair("Data", "Alan");
			// Builds rows PK 1 Alan, 2 Ivo, 3 Kira, which the tests through Sequence 12 rely on.
			config.Insert("Child/Grandchild", pairs);
			
			// Insert record 2
			pairs[0].Value = "2";
			// The same array is changed and reinserted; the later Ivo lookup expects Insert to
			// have taken the values during each call.
			pairs[1].Value = "Ivo";
			config.Insert("Child/Grandchild", pairs);
			
			// Insert record 3
			pairs[0].Value = "3";
			pairs[1].Value = "Kira";
			config.Insert("Child/Grandchild", pairs);
		}

		[Test]
		[Sequence(8)]
		public void QueryUniqueRecords()
		{
			// Selects the row whose PK is 1 and returns its Data field.
			string data = config.QueryScalar("Child/Grandchild", "Data", "@PK='1'");
			Assertion.Assert(data == "Alan", "Unexpected attribute value");

			data = config.QueryScalar("Child/Grandchild", "Data", "@PK='2'");
			Assertion.Assert(data == "Ivo", "Unexpected attribute value");

			data = config.QueryScalar("Child/Grandchild", "Data", "@PK='3'");
			Assertion.Assert(data == "Kira", "Unexpected attribute value");
		}

		[Test]
		[Sequence(9)]
		public void DeleteUniqueRecord()
		{
			// Removes only the PK 2 row, leaving rows 1 and 3 for the next tests.
			config.Delete("Child/Grandchild", "@PK='2'");
		}

		[Test]
		[Sequence(10)]
		public void VerifyMissingRecordNullReturn()
		{
			// A row that no longer exists should yield null, not an empty string.
			string data = config.QueryScalar("Child/Grandchild", "Data", "@PK='2'");
			Assertion.Assert(data == null, "Null expected");
		}

		[Test]
		[Sequence(11)]
		public void UpdateMultipleRows()
		{
			// Should update two rows
			config.Update("Child/Grandchild", "Data", "Bob");
			// With PK 2 deleted at Sequence 9, the unfiltered Update reaches just rows 1 and 3, so
			// both read Bob.
			string data = config.QueryScalar("Child/Grandchild", "Data", "@PK='1'");
			Assertion.Assert(data == "Bob", "Unexpected attribute value");
			data = config.QueryScalar("Child/Grandchild", "Data", "@PK='3'");
			Assertion.Assert(data == "Bob", "Unexpected attribute value");
		}

		[Test]
		[Sequence(12)]
		public void DeleteMultipleRows()
		{
			XmlDatabase.FieldValuePair[] pairs = new XmlDatabase.FieldValuePair[2];

			// Insert record 2
			pairs[0] = new XmlDatabase.FieldValuePair("PK", "2");
			pairs[1] = new XmlDatabase.FieldValuePair("Data", "Anders");
			config.Insert("Child/Grandchild", pairs);

			// Rows 1 and 3 hold Bob and the new row 2 holds Anders, so this deletes 1 and 3 and
			// leaves only 2.
			config.Delete("Child/Grandchild", "@Data='Bob'");
			string data = config.QueryScalar("Child/Grandchild", "Data", "@PK='1'");
			Assertion.Assert(data == null, "Null expected");
			data = config.QueryScalar("Child/Grandchild", "Data", "@PK='3'");
			Assertion.Assert(data == null, "Null expected");
			data = config.QueryScalar("Child/Grandchild", "Data", "@PK='2'");
			Assertion.Assert(data == "Anders", "Unexpected attribute value");
		}

		[Test]
		[Sequence(13)]
		public void MultiRowMultiFieldUpdate()
		{
			XmlDatabase.FieldValuePair[] pairs = new XmlDatabase.FieldValuePair[4];

			// Insert record 1.
			pairs[0] = new XmlDatabase.FieldValuePair("PK", "1");
			pairs[1] = new XmlDatabase.FieldValuePair("Name", "Alan");
			pairs[2] = new XmlDatabase.FieldValuePair("PendingMail", "true");
			pairs[3] = new XmlDatabase.FieldValuePair("LastSendTime", "");
			// Each Email record gets four fields, LastSendTime starting empty; a fresh array is
			// made per record.
			config.Insert("Email", pairs);
			// Insert record 2.
			pairs = new XmlDatabase.FieldValuePair[4];
			pairs[0] = new XmlDatabase.FieldValuePair("PK", "2");
			pairs[1] = new XmlDatabase.FieldValuePair("Name", "Kira");
			pairs[2] = new XmlDatabase.FieldValuePair("PendingMail", "true");
			pairs[3] = new XmlDatabase.FieldValuePair("LastSendTime", "");
			config.Insert("Email", pairs);
			// Insert record 3.
			pairs = new XmlDatabase.FieldValuePair[4];
			pairs[0] = new XmlDatabase.FieldValuePair("PK", "3");
			pairs[1] = new XmlDatabase.FieldValuePair("Name", "Ivo");
			pairs[2] = new XmlDatabase.FieldValuePair("PendingMail", "true");
			pairs[3] = new XmlDatabase.FieldValuePair("LastSendTime", "");
			config.Insert("Email", pairs);

			string now = DateTime.Now.ToString();

			XmlDatabase.FieldValuePair[] updates = new XmlDatabase.FieldValuePair[2];
			updates[0] = new XmlDatabase.FieldValuePair("PendingMail", "false");
			updates[1] = new XmlDatabase.FieldValuePair("LastSendTime", now);
			// Arguments run path, filter, then changes; all three records match, so each gets
			// PendingMail false and the same timestamp.
			config.Update("Email", "@PendingMail='true'", updates);
		}

		[Test]
		[Sequence(14)]
		public void MultirowQuery()
		{
			System.Data.DataTable table = config.Query("Email", "@PendingMail='false'");
			// Counts on Sequence 13 having set all three Email records to false.
			Assertion.Assert(table.Rows.Count == 3, "Didn't return expected number of rows");
		}

		[Test]
		[Sequence(15)]
		public void MultiRowQueryOfSingleField()
		{
			// One string per matching row, holding that row's PendingMail value.
			string[] fieldData = config.QueryField("Email", "@PendingMail='false'", "PendingMail");
			Assertion.Assert(fieldData.Length== 3, "Didn't return expected number of rows");
		}

		[Test]
		[Sequence(16)]
		public void MultiRowQueryOfMultipleFields()
		{
			string[] fields = new string[] { "PendingMail", "LastSendTime" };
			// Limiting to two named fields should give exactly two columns.
			System.Data.DataTable table = config.Query("Email", "@PendingMail='false'", fields);
			Assertion.Assert(table.Rows.Count == 3, "Didn't return expected number of rows");
			Assertion.Assert(table.Columns.Count == 2, "Didn't return expected number of columns");
		}

		[Test]
		[Sequence(17)]
		public void Save()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.IO.TextWriter tw = new System.IO.StringWriter(sb);
			// The StringWriter appends to sb, so the saved document can be traced as text.
			config.SaveAs(tw);
			Trace.WriteLine(sb.ToString());
		}
	}
}
