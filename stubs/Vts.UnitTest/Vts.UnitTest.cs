// Stand-in for the Vts.UnitTest test framework, which no package registry serves: only what the
// first commit's tests use, each part handing the real work on to NUnit.
namespace Vts.UnitTest
{
	/// <summary>
	/// Marks a class that holds tests.
	/// </summary>
	public class TestFixtureAttribute : NUnit.Framework.TestFixtureAttribute
	{
	}

	/// <summary>
	/// Marks a fixture whose tests run one after another on one thread (and, as NUnit does by
	/// default, on one instance, so that they can build on each other's state).
	/// </summary>
	public class ProcessTestAttribute : NUnit.Framework.SingleThreadedAttribute
	{
	}

	/// <summary>
	/// Marks a test method.
	/// </summary>
	public class TestAttribute : NUnit.Framework.TestAttribute
	{
	}

	/// <summary>
	/// Fixes the order in which the tests of a fixture run.
	/// </summary>
	public class SequenceAttribute : NUnit.Framework.OrderAttribute
	{
		public SequenceAttribute(int order) : base(order)
		{
		}
	}

	public class Assertion
	{
		/// <summary>
		/// Fails the test with the message unless the condition holds.
		/// </summary>
		public static void Assert(bool condition, string message)
		{
			NUnit.Framework.Assert.IsTrue(condition, message);
		}
	}
}
