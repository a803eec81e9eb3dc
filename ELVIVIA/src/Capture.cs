using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELVIVIA
{
	// An internal Win32 DLL GDI wrapper class.
	// This class includes only the few
	// functions that we need.	
	internal class GDI32 
	{
		[DllImport( "coredll")]
		public extern static bool BitBlt(int hdcDest, // handle to destination DC 
			int nXDest,  // x-coord of destination upper-left corner 
			int nYDest,  // y-coord of destination upper-left corner 
			int nWidth,  // width of destination rectangle 
			int nHeight, // height of destination rectangle 
			int hdcSrc,  // handle to source DC 
			int nXSrc,   // x-coordinate of source upper-left corner 
			int nYSrc,   // y-coordinate of source upper-left corner 
			int dwRop  // raster operation code 
			);
		[DllImport( "coredll")]
		public extern static int CreateCompatibleBitmap(int hdc, // handle to DC 
			int nWidth,  // bitmap width in pixels 
			int nHeight  // bitmap height in pixels 
			);
		[DllImport( "coredll")]
		public extern static int CreateCompatibleDC(int hdc// handle to DC 
			);
		[DllImport( "coredll")]
		public extern static bool DeleteDC(
			int hdc      // handle to DC 
			);
		[DllImport( "coredll")]
		public extern static bool DeleteObject(
			int hObject  // handle to graphic object 
			);
		[DllImport( "coredll")]
		public extern static int GetDeviceCaps(int hdc, // handle to DC 
			int nIndex  // index for desired information  
			);
		[DllImport( "coredll")]
		public extern static int SelectObject(int hdc, // handle to DC 
			int hgdiobj  // handle to graphic object          
			);
	}

	// An internal Win32 DLL User32 wrapper class.
	// This class includes only the few functions 
	// that we need.
	internal class User32 
	{
		[DllImport( "coredll")]
		public extern static int GetDesktopWindow();
		[DllImport( "coredll")]
		public extern static int GetWindowDC(int hWnd //  handle to window 
			);
		[DllImport( "coredll")]
		public extern static int ReleaseDC(int hWnd, // handle to window 
			int hDC  // handle to DC 
			);
	}
	
	public class Example
	{
		public void CaptureScreen(string fileName, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			// Get the handle to the desktop device context.
			int hdcSrc = User32.GetWindowDC(User32.GetDesktopWindow());

			// Create a device context that is compatible with
			// the desktop device context.
			int hdcDest = GDI32.CreateCompatibleDC(hdcSrc);
		
			// Create a bitmap that is compatible with 
			// the desktop device context.
			int hBitmap = GDI32.CreateCompatibleBitmap(
				hdcSrc,
				GDI32.GetDeviceCaps(hdcSrc, 8), // HORZRES
				GDI32.GetDeviceCaps(hdcSrc, 10)); // VERTRES
		
			// Select the bitmap object into the device context.
			GDI32.SelectObject(hdcDest, hBitmap);
		
			// Copy (blt) the bits from the desktop device context 
			// to that of the new device context. In this case,
			// it is the compatible bitmap that will get the bits.
			GDI32.BitBlt(hdcDest, 0, 0, 
				GDI32.GetDeviceCaps(hdcSrc, 8), 
				GDI32.GetDeviceCaps(hdcSrc, 10), 
				hdcSrc, 0, 0, 0x00CC0020);
		
			// Save the newly created compatible bitmap to a file.
			try
			{
				SaveImageAs(hBitmap, fileName, imageFormat);
			}
			finally
			{
				// Cleanup
				Cleanup(hBitmap, hdcSrc, hdcDest);
			}
		}
	

		// Cleanup before leaving
		void Cleanup(int hBitmap, int hdcSrc, int hdcDest)
		{
			User32.ReleaseDC(User32.GetDesktopWindow(), hdcSrc);
			GDI32.DeleteDC(hdcDest);
			GDI32.DeleteObject(hBitmap);
		}
	
		// Save the bitmap object to disk
		void SaveImageAs(int hBitmap, string fileName, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			// Using a using clause guarantees that
			// the dispose method will be called at the
			// end of the using block
			using(System.Drawing.Bitmap image = 
					  System.Drawing.Image.FromHbitmap(new 
					  System.IntPtr(hBitmap)))
			{
				// Save the compatible bitmap to the file on disk.
				// You may use any of the ImageFormat types here.
				image.Save(fileName, imageFormat);
			}
		}
	
	}
}
