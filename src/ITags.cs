using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// Name and value pairs, kept as plain text or as XML in two separate sets.
	/// </summary>
	[Guid("FD3E36E7-C035-4463-ABC1-36FB5BF9454F")]
	public interface ITags
	{
		/// <summary>
		/// Adds a plain text value under the tag name.
		/// </summary>
		void Add(string tag, string value);

		/// <summary>
		/// Checks whether a tag with a certain name is available
		/// </summary>
		bool ContainsTag(string tag);

		/// <summary>
		/// Returns whether a tag was removed.
		/// </summary>
		bool Remove(string tag);

		bool TryGetValue(string tag, out string value);

		/// <summary>
		/// Adds a value as XML; XML tags are kept apart from plain ones.
		/// </summary>
		void AddAsXml(string tag, string xmlValue);

		/// <summary>
		/// Checks whether an XML tag with a certain name is available
		/// </summary>
		bool ContainsTagAsXml(string tag);

		bool RemoveAsXml(string tag);

		bool TryGetValueAsXml(string tag, out string xmlValue);
	}
}
