namespace Dalvavio.Tools.Xml
{
	/// <summary>
	/// Allows the ability to create a .NET object and assign it a parent.
	/// </summary>
	public interface IMycroXaml
	{
		/// <summary>
		/// Called with the parent the object is assigned to.
		/// </summary>
		void Initialize(object parent);
		object ReturnedObject { get; }
	}
}
