/*
 * Tracks a pointer position as a float vector and draws it either as a crosshair with a pen or as
 * a bitmap centered on that position. The offset, half the size rounded down, links the two: Size
 * and UseBitmap recompute it, and Rectangle and both Draw methods add or subtract it around the
 * location. The default 9 by 9 size gives an offset of 4.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Sharp3D.Math.Core;

namespace ELVIVIA
{
	public class Cursor
	{
		private Point mOffset;
		private Bitmap mCursorBitmap;
		private bool mBitmapCursor = false;

		private Size mSize = new Size(9,9);
		private Pen mPen = new Pen(Color.Black);
		private Vector2F mLocation = new Vector2F();

		public Cursor()
		{
			UseBitmap = false;
		}

		public bool UseBitmap
		{
			get { return mBitmapCursor; }
			set 
			{
				mBitmapCursor = value;
				if (mBitmapCursor)
				{
					// When a bitmap is already loaded, the Size setter adopts its size and
					// recomputes the offset, so returning early skips nothing.
					if (mCursorBitmap != null)
					{
						Size = mCursorBitmap.Size;
						return;
					}
					try
					{
						mCursorBitmap = new Bitmap("cursor2.png");
					}
					catch
					{
						// Any load failure falls back to a blank bitmap of the current size, so
						// Draw still has an image to use.
						mCursorBitmap = new Bitmap(Size.Width, Size.Height);
					}
					mSize = mCursorBitmap.Size;
				}
				else
				{
					Size = new Size(9, 9);
				}
				mOffset = new Point((int)Math.Floor((double)mSize.Width/2), (int)Math.Floor((double)mSize.Height/2));
			}
		}

		~Cursor()
		{
			if (mCursorBitmap != null) mCursorBitmap.Dispose();
			if (mPen != null) mPen.Dispose();
		}

		public Size Size
		{
			get { return mSize; }
			set 
			{
				mSize = value; 
				mOffset = new Point((int)Math.Floor((double)mSize.Width/2), (int)Math.Floor((double)mSize.Height/2));
			}
		}

		public Vector2F Location
		{
			get { return mLocation; }
			set { mLocation = value; }
		}

		public Point LocationPoint
		{
			get 
			{
				return new Point((int)mLocation.X, (int)mLocation.Y);
			}
		}

		public float X
		{
			get { return mLocation.X; }
			set { mLocation.X = value; }
		}
		public float Y
		{
			get { return mLocation.Y; }
			set { mLocation.Y = value; }
		}

		public Rectangle Rectangle
		{
			get
			{
				return new Rectangle((int)mLocation.X-mOffset.X, (int)mLocation.Y-mOffset.Y, mSize.Width, mSize.Height);
			}
		}

		public void Draw(Graphics g)
		{
			if (mBitmapCursor)
			{
				ImageAttributes ia = new ImageAttributes();
				// Pixels of pure magenta (255, 0, 255) in the bitmap are made transparent by the
				// color key.
				Color color = Color.FromArgb(255, 0, 255);
				ia.SetColorKey(color, color);
				g.DrawImage(mCursorBitmap, Rectangle, 0, 0, mCursorBitmap.Width, mCursorBitmap.Height, GraphicsUnit.Pixel, ia);
				ia.Dispose();
			}
			else
			{
				// Each arm runs from the offset out to one pixel short of the center, leaving the
				// center pixel undrawn; with offset 4 at x = 100, the left arm spans x 96 to 99.
				g.DrawLine(mPen, (int)mLocation.X-mOffset.X, (int)mLocation.Y, (int)mLocation.X-1, (int)mLocation.Y);
				g.DrawLine(mPen, (int)mLocation.X+mOffset.X, (int)mLocation.Y, (int)mLocation.X+1, (int)mLocation.Y);
				g.DrawLine(mPen, (int)mLocation.X, (int)mLocation.Y-mOffset.Y, (int)mLocation.X, (int)mLocation.Y-1);
				g.DrawLine(mPen, (int)mLocation.X, (int)mLocation.Y+mOffset.Y, (int)mLocation.X, (int)mLocation.Y+1);
			}
		}

		public void Draw(Graphics g, Point p)
		{
			g.DrawLine(mPen, p.X-mOffset.X, p.Y, p.X-1, p.Y);
			g.DrawLine(mPen, p.X+mOffset.X, p.Y, p.X+1, p.Y);
			g.DrawLine(mPen, p.X, p.Y-mOffset.Y, p.X, p.Y-1);
			g.DrawLine(mPen, p.X, p.Y+mOffset.Y, p.X, p.Y+1);
		}
	}
}
