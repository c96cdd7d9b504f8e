using System;
using System.Drawing;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ExchangeServerToolbox.Tests")]

/// <summary>Anchor for the toolbox bitmaps: outside any namespace, so "Cysaren.Shell.Resources.X.gif" is found as the resource name.</summary>
internal class Resfinder
{
}

namespace Cysaren.Shell
{
	/// <summary>Measures texts for laying out controls.</summary>
	internal static class TextMeasurer
	{
		/// <summary>The width in pixels a control needs to show the text in the font, with its margins.</summary>
		public static int MeasureTextWidth(string p_Text, Font p_Font)
		{
			return TextRenderer.MeasureText(p_Text, p_Font).Width + 8;
		}
	}

	/// <summary>Marks a member whose name must stay as written.</summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	internal sealed class DoNotObfuscateAttribute : Attribute
	{
	}

	internal partial class ItemsQueue<T>
	{
		/// <summary>Tells whether RemoveItems removes an item.</summary>
		public delegate bool DetermineRemoveItem(T item);
	}
}
