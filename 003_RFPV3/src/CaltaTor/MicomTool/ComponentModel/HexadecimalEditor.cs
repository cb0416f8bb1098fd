using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.ComponentModel;
using System.Drawing.Design;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// Provides a custom editor that can be used to draw a picture on a property grid.
	/// </summary>
	public class HexadecimalEditor : UITypeEditor
	{
		/// <summary>
		/// Gets a value indicating whether the editor supports the painting of a representation of an object's value.
		/// </summary>
		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// Always true, so the grid reserves a small box beside the value for PaintValue to
			// draw into.
			return true;
		}

		/// <summary>
		/// Paints a representation of the value of an object using the specified System.Drawing.Graphics and System.Drawing.Rectangle.
		/// </summary>
		/// <param name="e">A PaintValueEventArgs, which indicates what to paint and where to paint it.</param>
		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
		public override void PaintValue(PaintValueEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}

			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RFPV3.GUI.PropertyGridComponent.IdeCommonLibrary.Resources.HexIconForPropertyPanel.bmp"))
			using (Bitmap bitmap = new Bitmap(stream))
			{
				// The bitmap is read from the manifest resource on every paint and released after
				// it. It is drawn at its own size from the top-left corner of e.Bounds and is not
				// scaled to fit.
				e.Graphics.DrawImageUnscaled(bitmap, e.Bounds.X, e.Bounds.Y);
			}
		}
	}
}
