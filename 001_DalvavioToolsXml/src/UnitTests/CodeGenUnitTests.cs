/*
 * Loads a small XML document whose root declares three namespace prefixes and hands it to CodeGen;
 * with no assertion, the test passes as long as loading and construction don't throw.
 */
using System;
using System.Xml;

using Vts.UnitTest;
using Dalvavio.Tools.Xml;

namespace Dalvavio.Tools.Xml.UnitTests
{
	[TestFixture]
	[ProcessTest]
	public class CodeGenUnitTests
	{
		[Test]
		[Sequence(1)]
		public void Namespaces()
		{
			string x = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
			x += "<!-- (c) 2005 MyXaml  All Rights Reserved  -->\r\n";
			x += "<MycroXaml Name=\"Test\"\r\n";
			x += "  xmlns:def=\"Definition\"\r\n";
			x += "  xmlns:ref=\"Reference\"\r\n";
			// The wf prefix holds an assembly-qualified name rather than a URI, and the single
			// child element uses that prefix.
			x += "  xmlns:wf=\"System.Windows.Forms, System.Windows.Forms, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\">\r\n";
			x += "    <wf:Form Name=\"AppMainForm\"/>";
			x += "</MycroXaml>\r\n";

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(x);
			CodeGen cg = new CodeGen(doc, "Test", "Test", "MyClass");
		}
	}
}
