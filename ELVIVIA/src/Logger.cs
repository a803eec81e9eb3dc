/*
 * Times one trial at a time in milliseconds from Environment.TickCount: StartTrial records the
 * start, EndTrial stores the elapsed time, and GetHeader and GetData emit matching tab-terminated
 * columns that subclasses can extend.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using Sharp3D.Math.Core;

namespace ELVIVIA
{
	public class Logger
	{
		private long mTimeTrial;
		private long mTrialStartTime;

		public Logger()
		{
		}

		public long TrialTime
		{
			get { return mTimeTrial; }
		}

		public long TrialStartTime
		{
			get { return mTrialStartTime; }
		}

		public virtual void GetHeader(StringBuilder sb)
		{
			sb.Append("TimeTrial\t");
		}

		public virtual void GetData(StringBuilder sb)
		{
			sb.Append(string.Format("{0}\t", mTimeTrial));
		}

		public virtual void StartTrial()
		{
			Debug.WriteLine("> Start Trial Log");
			mTrialStartTime = Environment.TickCount;
		}

		public virtual void GetDetailsHeader(StringBuilder sb)
		{
			sb.Append(string.Format("{0}\t", "TimeStamp"));
		}

		public virtual void GetDetailsData(StringBuilder sb)
		{
		}

		public virtual void EndTrial()
		{
			Debug.WriteLine("> End Trial Log");
			// For a start of 1000 and an end of 3500, TrialTime becomes 2500.
			mTimeTrial = Environment.TickCount - mTrialStartTime;
		}

		/// <summary>
		/// Writes "x,y" with no spaces, the same shape ExperimentForm parses back into a Point.
		/// </summary>
		public static string ToString(Point p)
		{
			return p.X + "," + p.Y;
		}

		public static string ToString(Size p)
		{
			return p.Width + "," + p.Height;
		}

		public static string ToString(Vector2D p)
		{
			return p.X + "," + p.Y;
		}

		public static string ToString(Vector2F p)
		{
			return p.X + "," + p.Y;
		}
	}
}
