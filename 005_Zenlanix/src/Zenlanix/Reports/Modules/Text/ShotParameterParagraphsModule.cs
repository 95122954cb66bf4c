/*
 * A ParagraphsModule with a serialized shot parameter setting; it renders through the inherited
 * paragraph path.
 */
using UnityEngine;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics.FormattedContent;
using Zenlanix.Reports.Components;
using Zenlanix.Reports.Modules.DataSources;

namespace Zenlanix.Reports.Modules.Text
{
	public class ShotParameterParagraphsModule : ParagraphsModule
	{
		[SerializeField]
		private UnitDisplay.ShotParameter shotParameter;
	}
}
