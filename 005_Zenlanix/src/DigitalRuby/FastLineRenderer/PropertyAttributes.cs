using System;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
	/// <summary>
	/// Attribute to indicate a list should be displayed with reorderable handles
	/// </summary>
	public class ReorderableListAttribute : PropertyAttribute
	{
		/// <summary>
		/// Set only in the constructor, so each use of the attribute fixes its tooltip.
		/// </summary>
		public string Tooltip { get; private set; }

		public ReorderableListAttribute(string tooltip)
		{
			this.Tooltip = tooltip;
		}
	}

	/// <summary>
	/// Attribute to indicate a string should be displayed all on a single line, with an optional custom tooltip
	/// </summary>
	public class SingleLineAttribute : PropertyAttribute
	{
		public string Tooltip { get; private set; }

		public SingleLineAttribute(string tooltip)
		{
			this.Tooltip = tooltip;
		}
	}

	/// <summary>
	/// Attribute to indicate a value should be displayed as a slider within min/max range
	/// </summary>
	public class SingleLineClampAttribute : SingleLineAttribute
	{
		public double MinValue { get; private set; }

		public double MaxValue { get; private set; }

		/// <summary>
		/// Bounds are stored as given; nothing here checks that minValue does not exceed maxValue.
		/// </summary>
		public SingleLineClampAttribute(string tooltip, double minValue, double maxValue)
			: base(tooltip)
		{
			this.MinValue = minValue;
			this.MaxValue = maxValue;
		}
	}
}
