/*
 * Draws a small outlined bar whose filled part grows from the left with Value; the fill rectangle
 * shares the frame's location and height, and only its width is recomputed.
 */
using System;
using System.Drawing;

namespace ELVIVIA
{
	public class MiniProgressBar
	{
		private Pen mPen;
		private SolidBrush mBrush;
		private Rectangle mFrame = new Rectangle();
		private Rectangle mFill = new Rectangle();
		private float mMin;
		private float mValue;
		private float mMax;

		public MiniProgressBar(Color color, Size size, float min, float max)
		{
			Color = color;
			Size = size;
			Min = min;
			Max = max;
			Value = min;
		}

		public Color Color
		{
			get { return mPen.Color; }
			set
			{
				mPen = new Pen(value);
				mBrush = new SolidBrush(value);
			}
		}
		public float Min
		{
			get { return mMin; }
			set
			{
				mMin = value;
			}
		}
		public float Value
		{
			get { return mValue; }
			set
			{
				mValue = value;
				// Fill width is the value's fraction of the range times the frame width, capped at
				// the frame: min 0, max 10, width 50 and value 4 give 20.
				mFill.Width = Math.Min((int)((mValue-mMin)/(mMax-mMin)*mFrame.Width), mFrame.Width);
			}
		}
		public float Max
		{
			get { return mMax; }
			set
			{
				mMax = value;
			}
		}

		public Point Location
		{
			get { return mFrame.Location; }
			set
			{
				mFrame.Location = value;
				mFill.Location = value;
			}
		}
		public Size Size
		{
			get { return mFrame.Size; }
			set
			{
				mFrame.Size = value;
				mFill.Size = value;
				// Reassigning Value rescales the fill width to the new frame width.
				Value = mValue;
			}
		}

		public Rectangle Rectangle
		{
			get
			{
				return mFrame;
			}
		}

		public void Draw(Graphics g)
		{
			g.DrawRectangle(mPen, mFrame);
			g.FillRectangle(mBrush, mFill);
		}
	}
}
