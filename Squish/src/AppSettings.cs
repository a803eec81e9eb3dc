/*
 * Keeps the app-wide settings and turns mouse input into a smoothed touch stream, paced by a
 * Windows Forms timer, for the active technique in SquishForm.mTechnique. The mouse handlers only
 * store the raw position and queue Down and Up events with their tick times. OnTick takes at most
 * one event from the queue on each tick. While the touch is down it smooths the position through
 * separate X and Y low-pass filters once the settle time has passed. It then sends Down, Up and
 * every tick to the technique, and also measures the real tick rate. The filter property setters
 * write both axis filters so the two stay matched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;

using Sharp3D.Math.Core;

namespace Squish
{
    public class AppSettings
    {
        // Timer to invoke a tick at the a specified frame rate
        [XmlIgnore]
        public Timer mTimer = new Timer();

        // Times between ticks
        private long mLastTime = Environment.TickCount;
        /// <summary>
        /// Measured ticks per second after smoothing by mActualFPSFilter, updated on every OnTick.
        /// </summary>
        private double mActualFrameRate;

        // Filter on the actual frame rate.
        ELVIVIA.LowPassFilter mActualFPSFilter = new ELVIVIA.LowPassFilter(1.0);

        // Default technique, Shift, ZoomPointing, NavSwipe
        public string DefaultTechnique ="Shift";

        // Filters to use
        ELVIVIA.LowPassDynamicFilter mFilterX = new ELVIVIA.LowPassDynamicFilter(8.0, 40.0, 150.0, 500.0);
        /// <summary>
        /// Both axes start with the same parameters, and every filter setter writes both, so the
        /// getters only need to read mFilterX.
        /// </summary>
        ELVIVIA.LowPassDynamicFilter mFilterY = new ELVIVIA.LowPassDynamicFilter(8.0, 40.0, 150.0, 500.0);

        // Some state about the touch.
        protected Boolean mDown = false;

        // Different forms of the touch position
        protected Vector2F mRawInputPosition = new Vector2F();
        protected Vector2F mFilteredInputPosition = new Vector2F();

        // How many samples to keep?
        private static int mInputBufferSize = 3;
        /// <summary>
        /// Newest point first. The trim in OnTick runs before the add and only when Count &gt; 3,
        /// so the buffer can hold 4 points: with 3 nothing is removed and the add makes 4; with 4
        /// one is removed and the add makes 4 again.
        /// </summary>
        private LinkedList<Vector2F> mInputBuffer = new LinkedList<Vector2F>();

        // Event queue and class
        private enum TouchEvent { None, Down, Up };

        private class TouchEventInfo
        {
            public TouchEvent Event;
            public long Time;

            public TouchEventInfo(TouchEvent te, long teTime)
            {
                this.Event = te;
                this.Time = teTime;
            }
        }

        /// <summary>
        /// Filled by OnDown and OnUp, and drained by OnTick at no more than one event per tick.
        /// </summary>
        private Queue<TouchEventInfo> mEventQueue = new Queue<TouchEventInfo>();
        protected Boolean mUseEventQueue = true;
        /// <summary>
        /// Set to the time of the last event taken from the queue, Down or Up, and used as the
        /// start of the settle window.
        /// </summary>
        private long mTouchDownTime = 0;
        /// <summary>
        /// For 500 ms after that event the filtered position is just the raw position; after that
        /// the filters are applied.
        /// </summary>
        private long mTouchDownSettleTime = 500;

        private Size mDisplaySize = new Size(240, 320);
        private bool mUseDirtyRectangles = true;

        private bool mPaint = true;
        private bool mShowBackground = true;

        private bool mAllowDragging = true;
        private long mDragTimeOut = 2000; //2.0 seconds
        private float mDragTargetRadius = 20;

        /// <summary>
        /// The handler is attached and the timer enabled here, so ticks begin as soon as the object
        /// exists, before any FrameRate is set.
        /// </summary>
        public AppSettings()
        {
            // Create/start a timer thread to tick over at the desired rate
            this.mTimer.Tick += new EventHandler(OnTick);
            this.mTimer.Enabled = true;
        }

        #region Size of display
        public Size DisplaySize
        {
            get { return this.mDisplaySize; }
            set { this.mDisplaySize = value; }
        }
        #endregion
        #region Use fast paint
        public bool UseDirtyRectangles
        {
            get { return this.mUseDirtyRectangles; }
            set { this.mUseDirtyRectangles = value; }
        }
        #endregion
        #region Paint the screen
        public bool Paint
        {
            get { return this.mPaint; }
            set { this.mPaint = value; }
        }
        #endregion
        #region Show the background image
        public bool ShowBackground
        {
            get { return this.mShowBackground; }
            // Unlike the other settings, changing this redraws the whole form at once.
            set { this.mShowBackground = value; SquishForm.RedrawAll(); }
        }
        #endregion
        #region Enable/disable dragging
        public bool AllowDragging
        {
            get { return this.mAllowDragging; }
            set { this.mAllowDragging = value; }
        }
        #endregion
        #region Pause before dragging
        public double DragTimeOut
        {
            get { return this.mDragTimeOut; }
            // The fractional part is dropped when the value is stored as whole milliseconds, e.g.
            // 1500.9 becomes 1500.
            set { this.mDragTimeOut = (long)value; }
        }
        #endregion
        #region Distance to target to initiate dragging
        public double DragTargetRadius
        {
            get { return this.mDragTargetRadius; }
            set { this.mDragTargetRadius = (float)value; }
        }
        #endregion

        #region Time between timer ticks
        [XmlIgnore]
        public long FrameInterval
        {
            get
            {
                if (this.mTimer != null)
                    return this.mTimer.Interval;
                else
                    return long.MaxValue;
            }
        }
        #endregion
        #region Desired frame rate
        public int FrameRate
        {
            get
            {
                // Integer division, so the rate is read back from the interval: an interval of 33
                // ms gives 1000 / 33 = 30.
                if (this.mTimer != null)
                    return (1000 / this.mTimer.Interval);
                else
                    return 0;
            }

            // A value of 0 makes 1000 / value throw DivideByZeroException. For 30 the interval
            // becomes 33 ms, and the fps filter is cleared and seeded with the read-back rate of
            // 30, so ActualFrameRate starts near the target. The timer is off while this is done.
            set
            {
                this.mTimer.Enabled = false;
                this.mTimer.Interval = 1000 / value;

                this.mActualFPSFilter.Clear();
                this.mActualFPSFilter.Apply((float)this.FrameRate);

                this.mTimer.Enabled = true;
            }
        }
        #endregion
        #region Actual frames per seconds
        public double ActualFrameRate
        {
            get { return this.mActualFrameRate; }
        }
        #endregion

        #region Filter parameters
        public double FilterCutoffFrequencyLow
        {
            get { return this.mFilterX.CutoffFrequencyLow; }
            set
            {
                this.mFilterX.CutoffFrequencyLow = value;
                this.mFilterY.CutoffFrequencyLow = value;
            }
        }

        public double FilterCutoffFrequencyHigh
        {
            get { return this.mFilterX.CutoffFrequencyHigh; }
            set
            {
                this.mFilterX.CutoffFrequencyHigh = value;
                this.mFilterY.CutoffFrequencyHigh = value;
            }
        }

        public double FilterVelocityLow
        {
            get { return this.mFilterX.VelocityLow; }
            set
            {
                this.mFilterX.VelocityLow = value;
                this.mFilterY.VelocityLow = value;
            }
        }

        public double FilterVelocityHigh
        {
            get { return this.mFilterX.VelocityHigh; }
            set
            {
                this.mFilterX.VelocityHigh = value;
                this.mFilterY.VelocityHigh = value;
            }
        }

        public Boolean FilterOn
        {
            get { return this.mFilterX.On; }
            set
            {
                this.mFilterX.On = value;
                this.mFilterY.On = value;
            }
        }
        #endregion

        #region Whether to use the event queue
        public Boolean UseEventQueue
        {
            get { return this.mUseEventQueue; }
            set { this.mUseEventQueue = value; }
        }
        #endregion

        /// <summary>
        /// Throws away the filter history and the point buffer and moves the filtered position
        /// straight to the raw one, so the next filtered sample has no pull from earlier input.
        /// </summary>
        public void ClearFilters()
        {
            this.mFilterX.Clear();
            this.mFilterY.Clear();
            this.mInputBuffer.Clear();
            this.mFilteredInputPosition = this.mRawInputPosition;
        }

        public Vector2F InputPosition
        {
            get { return this.mFilteredInputPosition; }
        }

        public void ClearEventQueue()
        {
            this.mEventQueue.Clear();
        }

        #region Mouse event handlers
        /// <summary>
        /// The handlers only record the position and queue a time-stamped event; all processing
        /// waits for OnTick.
        /// </summary>
        public void OnDown(object sender, MouseEventArgs e)
        {
            Debug.WriteLine("OnDown", "Settings");

            this.mRawInputPosition.X = e.X;
            this.mRawInputPosition.Y = e.Y;

            mEventQueue.Enqueue(new TouchEventInfo(TouchEvent.Down, Environment.TickCount));
        }

        /// <summary>
        /// Moves are not queued; the next tick simply reads the latest raw position.
        /// </summary>
        public void OnMove(object sender, MouseEventArgs e)
        {
            this.mRawInputPosition.X = e.X;
            this.mRawInputPosition.Y = e.Y;
        }

        public void OnUp(object sender, MouseEventArgs e)
        {
            Debug.WriteLine("OnUp", "Settings");

            this.mRawInputPosition.X = e.X;
            this.mRawInputPosition.Y = e.Y;

            mEventQueue.Enqueue(new TouchEventInfo(TouchEvent.Up, Environment.TickCount));
        }
        #endregion

        #region Timer event handlers
        public void OnTick(object sender, EventArgs e)
        {
            // Elapsed time is clamped to at least 1 ms to avoid dividing by zero; 25 ms between
            // ticks gives 40 fps before smoothing.
            double fps = 1000.0 / Math.Max(Environment.TickCount - mLastTime, 1);
            this.mActualFrameRate = mActualFPSFilter.Apply(fps);
            mLastTime = Environment.TickCount;

            TouchEvent eventToProcess = TouchEvent.None;
            // Only one event is taken per tick, so a Down and an Up queued between two ticks are
            // handled on two ticks in a row.
            if (mEventQueue.Count > 0)
            {
                TouchEventInfo curEvent = mEventQueue.Dequeue();
                mTouchDownTime = curEvent.Time;
                eventToProcess = curEvent.Event;
            }

            // A new touch clears the filter history so it does not blend with where the last touch
            // ended.
            if (eventToProcess == TouchEvent.Down)
            {
                mDown = true;
                this.mFilterX.Clear();
                this.mFilterY.Clear();
                this.mInputBuffer.Clear();
            }

            if (mDown == true)
            {
                // If the settle time has not passed, go to the raw point.
                if (Environment.TickCount - mTouchDownTime > mTouchDownSettleTime)
                {
                    this.mFilteredInputPosition.X = this.mFilterX.Apply(this.mRawInputPosition.X);
                    this.mFilteredInputPosition.Y = this.mFilterY.Apply(this.mRawInputPosition.Y);
                }
                else
                    this.mFilteredInputPosition = this.mRawInputPosition;

                // Trim before adding keeps the buffer at no more than 4 points.
                if (this.mInputBuffer.Count > mInputBufferSize)
                    this.mInputBuffer.RemoveLast();

                this.mInputBuffer.AddFirst(this.mFilteredInputPosition);
            }

            switch (eventToProcess)
            {
                case TouchEvent.Down:
                    if (SquishForm.mTechnique != null)
                        SquishForm.mTechnique.OnDown(this.mFilteredInputPosition);
                    break;

                // The position is read before mDown is cleared. Clearing the queue afterwards
                // drops any events that were queued before this Up was handled.
                case TouchEvent.Up:
                    Vector2F p = this.mFilteredInputPosition;
                    mDown = false;
                    
                    // Send the up to the technique.
                    if (SquishForm.mTechnique != null)
                        SquishForm.mTechnique.OnUp(p);

                    // Clear the event queue.
                    mEventQueue.Clear();
                    break;
            }

            // The technique gets a tick on every timer tick, even when no touch is down, and
            // always after any Down or Up for that tick.
            if (SquishForm.mTechnique != null)
                SquishForm.mTechnique.OnTick(mFilteredInputPosition);
        }
        #endregion
    }
}
