/*
 * Adds to ELVIVIA.Logger the fields of one targeting trial: points, target, error, times and
 * distance, written as tab-separated columns. StartTrial resets the path distance and activation
 * time. TimeDown and TimeActivated are stored relative to TrialStartTime, and AddUpDistance sums
 * the path length from the points it is given. GetHeader and GetData each add eleven columns after
 * the base columns, in the same order, so the names and values stay lined up.
 */
using System;
using System.Text;
using System.Drawing;

using Sharp3D.Math;
using Sharp3D.Math.Core;

namespace Squish
{
    class MyLogger : ELVIVIA.Logger
    {
        protected long mTimeDown;
        protected long mTimeActivated;

        public Point StartTarget;
        public Point PointStart;
        public Point PointDown;
        public Point PointUp;
        public int Error;
        public Point TargetLoc;
        public Size TargetSize;
        public float Distance;

        protected Vector2F mLastPoint;

        public override void StartTrial()
        {
            base.StartTrial();
            Distance = -1;
            mTimeActivated = 0;
        }
        
        public long TimeDown
        {
            get { return mTimeDown; }
            // Give an absolute time: the stored value is its offset from TrialStartTime, e.g. a
            // start of 10000 and a value of 10750 stores 750.
            set { mTimeDown = value - TrialStartTime; }
        }
      
        public long TimeActivated
        {
            get { return mTimeActivated; }
            set { mTimeActivated = value - TrialStartTime; }
        }
     
        public void AddUpDistance(Vector2F p)
        {
            // -1, set by StartTrial, means no point yet; the first call only records the starting
            // point and sets Distance to 0.
            if(this.Distance == -1)
            {
                this.mLastPoint = p;
                this.Distance = 0;
            }
            else
            {
                this.Distance += (p - this.mLastPoint).GetLength();
                this.mLastPoint =p;
            }
        }

        public override void GetHeader(StringBuilder sb)
        {
            base.GetHeader(sb);

            sb.Append(
                String.Format(
                "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t",
                "TimeDown",
                "TimeActivated",
                "Error",

                "StartTarget",
                "PointStart",
                "PointDown",
                "PointEnd",

                "TargetLoc",
                "TargetSize",

                "Distance",
                "DistanceNet"
                ));
        }

        public override void GetData(StringBuilder sb)
        {
            // Straight-line distance from PointDown to PointUp, beside Distance, the summed path
            // length.
            double distanceNet = (new Vector2F(this.PointUp.X, this.PointUp.Y) - new Vector2F(this.PointDown.X, this.PointDown.Y)).GetLength();

            base.GetData(sb);

            // The column headed "PointEnd" holds PointUp.
            sb.Append(
                String.Format(
                "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t",
                TimeDown,
                TimeActivated,
                Error,

                ELVIVIA.Logger.ToString(StartTarget),
                ELVIVIA.Logger.ToString(PointStart),
                ELVIVIA.Logger.ToString(PointDown),
                ELVIVIA.Logger.ToString(PointUp),

                ELVIVIA.Logger.ToString(TargetLoc),
                ELVIVIA.Logger.ToString(TargetSize),

                Distance,
                distanceNet
                ));
        }

        /// <summary>
        /// Adds four column names after the base details header.
        /// </summary>
        public override void GetDetailsHeader(StringBuilder sb)
        {
            base.GetDetailsHeader(sb);

            sb.Append(
                String.Format(
                "{0}\t{1}\t{2}\t{3}\t",
                "InputPosition",
                "CursorPosition",
                "OverTarget",
                "Mode"));
        }
    }
}
