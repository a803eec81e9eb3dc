using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ELVIVIA
{
	/// <summary>
	/// C# HDC Test
	/// Draws through a GDI device context obtained from a managed Graphics object.
	/// </summary>
	class HDCTest
	{
		// An internal Win32 DLL wrapper class.
		// This class includes only the few functions 
		// that we need.
		public class GDI 
		{
			[DllImport( "coredll" )]
			internal static extern bool Rectangle (
				IntPtr hdc, // handle to device context
				int ulCornerX, // x-coord of bounding-rectangle's upper-left corner  
				int ulCornerY, // y-coord of bounding-rectangle's upper-left corner  
				int lrCornerX, // x-coord of bounding-rectangle's lower-right corner  
				int lrCornerY // y-coord of bounding-rectangle's lower-right corner  
				);
		}

		private void GetHdcForGDI1(PaintEventArgs e)
		{
			Pen pen = new Pen(Color.Red, 1.0f);
			// We need a GDI HDC in order to use the Rectangle function.
			// While it is held, no other managed graphics functions
			// may be used on the Graphics object, so it is released
			// again right after drawing.
			e.Graphics.DrawRectangle(pen, 10, 10, 100, 50);
			
			IntPtr hdc = e.Graphics.GetHdc();
			GDI.Rectangle(hdc, 10, 0, 110, 120);
			e.Graphics.ReleaseHdc(hdc);
		}

		public void Test()
		{
		}
	}
}
