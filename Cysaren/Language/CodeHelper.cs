/*
 * Gives the code its localized texts from the embedded resource Cysaren.Language.CodeHelper. Each
 * property in String looks up its key on every read through one shared ResourceManager, so the
 * text follows the current UI culture and is null when the key is missing.
 */
using System.Resources;

namespace Cysaren.Language
{
	/// <summary>Texts of the code (error messages), from the resource Cysaren.Language.CodeHelper.</summary>
	public static class CodeHelper
	{
		private static readonly ResourceManager resources = new ResourceManager("Cysaren.Language.CodeHelper", typeof(CodeHelper).Assembly);

		/// <summary>The texts by name.</summary>
		public static class String
		{
			/// <summary>
			/// Each property name must equal its resource key exactly; a mismatch yields null
			/// rather than an exception.
			/// </summary>
			public static string ite_SortColExceedsAvailCols { get { return resources.GetString("ite_SortColExceedsAvailCols"); } }
			public static string ite_ShellConnectorRequiredForCheckBoxes { get { return resources.GetString("ite_ShellConnectorRequiredForCheckBoxes"); } }
			public static string ite_SameIdList { get { return resources.GetString("ite_SameIdList"); } }
			public static string ite_Null { get { return resources.GetString("ite_Null"); } }
			public static string Item_Name { get { return resources.GetString("Item_Name"); } }
			public static string ite_PartLookupfailed { get { return resources.GetString("ite_PartLookupfailed"); } }
			public static string ite_PartCopyFailed { get { return resources.GetString("ite_PartCopyFailed"); } }
		}
	}
}
