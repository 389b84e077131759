using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

using Vts.UnitTest;

namespace Dalvavio.Tools.Xml.UnitTests
{
	[TestFixture]
	public class DeserializerUnitTests
	{
		public class Person
		{
			public string Name { get; set; }
			public int Age { get; set; }
			[DefaultValue(true)]
			public bool Active { get; set; }
		}

		/// <summary>
		/// Plays the library caller's part: makes a Person for each element and keeps what it is handed.
		/// </summary>
		private class PersonDeserializer : Deserializer
		{
			public ArrayList people = new ArrayList();
			public ArrayList extras = new ArrayList();

			public override object GetObject(string name)
			{
				people.Add(new Person());
				return people[people.Count - 1];
			}

			public override void ExtraAttributes(object obj, string attrName, string val)
			{
				extras.Add(attrName + "=" + val);
			}
		}

		[Test]
		public void StartTextThenDeserialize()
		{
			PersonDeserializer d = new PersonDeserializer();
			d.Start("<People><Team><Person Name='Alan' Age='42' Active='false'/></Team><Person Name='Kira'/></People>");
			Assertion.Assert(d.people.Count == 0, "Start(string) should only load the document.");

			d.Deserialize();
			Assertion.Assert(d.people.Count == 2, "Expected one object per leaf element.");
			Person alan = (Person)d.people[0];
			Assertion.Assert(alan.Name == "Alan" && alan.Age == 42 && !alan.Active, "Attributes not assigned.");
			Person kira = (Person)d.people[1];
			Assertion.Assert(kira.Name == "Kira" && kira.Active, "Default value not assigned.");
		}

		[Test]
		public void StartDocumentDeserializesAtOnce()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<People><Person Name='Ivo'/></People>");
			PersonDeserializer d = new PersonDeserializer();
			d.Start(doc);
			Assertion.Assert(d.people.Count == 1 && ((Person)d.people[0]).Name == "Ivo", "Start(XmlDocument) should deserialize.");
		}

		[Test]
		public void FailedConversionIsSkippedAndDefaultNotApplied()
		{
			PersonDeserializer d = new PersonDeserializer();
			d.Start("<People><Person Active='maybe' Age='old' Name='Alan'/></People>");
			d.Deserialize();
			Person alan = (Person)d.people[0];
			Assertion.Assert(!alan.Active, "The default applies only where the attribute is missing.");
			Assertion.Assert(alan.Age == 0 && alan.Name == "Alan", "Other attributes should still be set.");
		}

		[Test]
		public void UnknownAttributeGoesToExtraAttributes()
		{
			PersonDeserializer d = new PersonDeserializer();
			d.Start("<People><Person Nickname='Al' Name='Alan'/></People>");
			d.Deserialize();
			Assertion.Assert(d.extras.Count == 1 && (string)d.extras[0] == "Nickname=Al", "Expected the extra attribute.");
		}
	}
}
