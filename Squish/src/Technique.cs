/*
 * Turns pointer input into an offset, gain-scaled cursor that highlights targets, logs each step
 * and raises mouse events. Input enters through OnDown, OnTick/OnMove and OnUp. Outside a drag
 * these call the virtual OnTechDown, OnTechMove and OnTechUp, which subclasses can override. On a
 * non-drag release, a short window opens: a new press within the drag radius of the release point
 * before the timeout starts a drag instead of a normal press. During that window Draw shows a
 * dashed circle at the release point. The shared flags mDown and mDrag decide whether OnTick moves
 * the cursor.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Sharp3D.Math.Core;

using ELVIVIA;

namespace Squish {
    public class Technique {
        /// <summary>
        /// Must be assigned before OnMove, OnTechDown or OnTechUp run, since they call Highlight or
        /// HighlightOff on it without a null check.
        /// </summary>
        protected TargetCollection mTargets;
        [System.Xml.Serialization.XmlIgnore]
        public TargetCollection Targets {
            get { return mTargets; }
            set { mTargets = value; }
    }

        protected bool mActivated = false;

        protected Vector2F mFilteredInputPosition = new Vector2F();
        protected Vector2F mInputPosition = new Vector2F();
        /// <summary>
        /// Anchor for gain scaling, set in OnTechDown; cursor movement is measured from this point.
        /// </summary>
        private Vector2F mInputDownPosition; 
        [System.Xml.Serialization.XmlIgnore]
        public LogDetailsCallback mLogDetailsCallback;

        protected ELVIVIA.Cursor mCursor = new ELVIVIA.Cursor();
        /// <summary>
        /// Control-display gain applied to movement since the press. For example, press at
        /// (100,100), input now at (110,100), gain 2 gives a cursor at (120,100) before the offset.
        /// </summary>
        protected float mCDGain = 1.0f;
        /// <summary>
        /// Added after the gain, so it shifts the cursor by a fixed amount that does not scale.
        /// </summary>
        protected Vector2F mCursorOffset = new Vector2F(0.0f, 0.0f);

        protected bool mShowCursor = false;

        protected bool mDown = false;

        protected bool mEnabled = true;
        [System.Xml.Serialization.XmlIgnore]
        public bool Enabled {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        #region dragging
        bool mDrag = false;
        /// <summary>
        /// Environment.TickCount at the last non-drag release, or 0 once a press has closed the
        /// window.
        /// </summary>
        long mDragStartWindow;
        Vector2F mDragStartLocation;
        /// <summary>
        /// Set at drag start and added to the cursor location in drag move and up events.
        /// </summary>
        Vector2F mDragOffset;
        Pen mDragPen1 = new Pen(Color.White);
        /// <summary>
        /// Created lazily in DrawDragHandle; its dashed gray stroke is drawn over the solid white
        /// one.
        /// </summary>
        Pen mDragPen2;
        #endregion

        /// <summary>
        /// Only updates while pressed or dragging, so hover movement with nothing down does not
        /// move the cursor.
        /// </summary>
        public virtual void OnTick(Vector2F p) {
            if(mDown || mDrag) {
                UpdateInputLocation(p);
                OnMove(p);
            }
        }
        
        /// <summary>
        /// Added to the filtered input when adaptation is on; turning adaptation off zeroes it, so
        /// turning it back on starts with no offset.
        /// </summary>
        protected Vector2F mInputAdjustment = new Vector2F(0.0f, 0.0f);
        private bool mUseInputAdaptation = true;
        public bool UseInputAdaptation {
            get { return mUseInputAdaptation; }
            set { mUseInputAdaptation = value; if (!mUseInputAdaptation) ResetInputAdjustment();}
        }

        private void ResetInputAdjustment() { 
            mInputAdjustment.X = 0.0f;
            mInputAdjustment.Y = 0.0f;
        }

        public Technique() {
        }

        public event DirtyRectangleHandler DirtyRectangleEvent;

        protected void AddDirtyRectangle(Rectangle r) {
            if(DirtyRectangleEvent != null) {
                DirtyRectangleEvent(r);
            }
        }

        /// <summary>
        /// Pads the box by one pixel on every side. For example, a=(10,20) and b=(5,30) give X=4,
        /// Y=19, Width=7, Height=12.
        /// </summary>
        protected void AddDirtyRectangle(Point a, Point b) {
            if(DirtyRectangleEvent != null) {
                Rectangle r = new Rectangle();
                r.X = Math.Min(a.X, b.X) - 1;
                r.Y = Math.Min(a.Y, b.Y) - 1;
                r.Width = Math.Max(a.X, b.X) - Math.Min(a.X, b.X) + 2;
                r.Height = Math.Max(a.Y, b.Y) - Math.Min(a.Y, b.Y) + 2;
                DirtyRectangleEvent(r);
            }
        }

        public virtual void Draw(Graphics g, Bitmap img) {
            if(mDown && mShowCursor) {
                mCursor.Draw(g);
                AddDirtyRectangle(mCursor.Rectangle);
            }

            // The drag handle is drawn even while a press is in progress; DrawDragHandle hides it
            // itself while mDown is set.
            if (SquishForm.Settings.AllowDragging)
                DrawDragHandle(g);
        }

        /// <summary>
        /// Cursor equals down position plus scaled movement plus offset. mInputDownPosition must
        /// come from an earlier OnTechDown for the result to mean anything.
        /// </summary>
        protected virtual void UpdateInputLocation(Vector2F p) {
            mFilteredInputPosition = p;

            if(UseInputAdaptation) {
                mInputPosition = mFilteredInputPosition + mInputAdjustment;
            } else {
                mInputPosition = mFilteredInputPosition;
            }

            // Update the cursor
            mCursor.Location = mInputDownPosition + (mInputPosition - mInputDownPosition) * mCDGain + mCursorOffset;
        }

        public event MouseEventHandler MouseDownEvent;
        public event MouseEventHandler MouseMoveEvent;
        public event MouseEventHandler MouseUpEvent;

        protected void DrawDragHandle(Graphics g) {
            if(mDragPen2 == null) {
                mDragPen2 = new Pen(Color.Gray);
                mDragPen2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            }

            // The circle shows only between presses and only until DragTimeOut milliseconds have
            // passed since the last release.
            if (!mDown && SquishForm.Settings.AllowDragging && Environment.TickCount - mDragStartWindow < SquishForm.Settings.DragTimeOut) {
                // Square bounding box of a circle of DragTargetRadius around the last release
                // point, cast to whole pixels.
                Rectangle dragTarget = new Rectangle((int)(mDragStartLocation.X - SquishForm.Settings.DragTargetRadius), (int)(mDragStartLocation.Y - SquishForm.Settings.DragTargetRadius), (int)(SquishForm.Settings.DragTargetRadius * 2), (int)(SquishForm.Settings.DragTargetRadius * 2));

                g.DrawEllipse(mDragPen1, dragTarget);
                g.DrawEllipse(mDragPen2, dragTarget);

                AddDirtyRectangle(dragTarget);
            }
        }

        public void OnDown(Vector2F p) {
            MouseEventArgs m;

            // Compares squared lengths, so no square root is needed. A press exactly on the radius
            // does not start a drag.
            if (SquishForm.Settings.AllowDragging && Environment.TickCount - mDragStartWindow < SquishForm.Settings.DragTimeOut &&
                (p - mDragStartLocation).GetLengthSquared() < SquishForm.Settings.DragTargetRadius * SquishForm.Settings.DragTargetRadius) {
                System.Diagnostics.Debug.WriteLine("Drag Start");
                // The gap between the old release point and the new press, scaled by the gain.
                mDragOffset = (mDragStartLocation - p) * mCDGain;

                m = new MouseEventArgs(MouseButtons.Left, 1, (int)mCursor.X, (int)mCursor.Y, 0);
                if (MouseDownEvent != null)
                    MouseDownEvent(this, m);
                mDrag = true;
                // Closing the window means one release allows at most one drag.
                mDragStartWindow = 0;
            } else {
                // Any press outside the radius or timeout also closes the window.
                mDragStartWindow = 0;
                OnTechDown(p);
            }
        }

        public void OnMove(Vector2F p) {
            // While dragging, only move events are raised. There is no highlighting, logging or
            // OnTechMove.
            if(mDrag) {
                Vector2F newLocation = mCursor.Location + mDragOffset;
                MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, (int)newLocation.X, (int)newLocation.Y, 0);
                if (MouseMoveEvent != null)
                    MouseMoveEvent(this, m);
            } else {
                Target highlightedTarget = mTargets.Highlight(mCursor.LocationPoint);

                if (mLogDetailsCallback != null) {
                    // Five tab-separated fields: filtered input, adjusted input, cursor location,
                    // highlighted target name or empty, and Y or N for mActivated.
                    mLogDetailsCallback(String.Format("{0}\t{1}\t{2}\t{3}\t{4}", Logger.ToString(mFilteredInputPosition), Logger.ToString(mInputPosition), Logger.ToString(mCursor.Location), highlightedTarget == null ? "" : highlightedTarget.Name, mActivated ? "Y" : "N"));
                }

                if (ELVIVIA.ExperimentForm.Log != null) {
                    ((MyLogger)ELVIVIA.ExperimentForm.Log).AddUpDistance(mFilteredInputPosition);
                }

                OnTechMove(p);
            }
        }

        /// <summary>
        /// A drag release ends the drag without calling OnTechUp and without opening a new drag
        /// window.
        /// </summary>
        public void OnUp(Vector2F p) {
            if (mDrag) {
                System.Diagnostics.Debug.WriteLine("Drag End");
                Vector2F newLocation = mCursor.Location + mDragOffset;
                MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, (int)newLocation.X, (int)newLocation.Y, 0);
                if (MouseUpEvent != null)
                    MouseUpEvent(this, m);
                mDrag = false;
            } else {
                if (SquishForm.Settings.AllowDragging) {
                    mDragStartWindow = Environment.TickCount;
                    // The window is anchored at the adjusted input position, not the cursor. The
                    // press test in OnDown compares this against raw press coordinates.
                    mDragStartLocation = mInputPosition;
                }

                OnTechUp(p);
            }
        }

        #region Events

        /// <summary>
        /// Setting mDown makes OnTick start moving the cursor. Highlighting here uses the cursor
        /// location left by the last UpdateInputLocation.
        /// </summary>
        public virtual void OnTechDown(Vector2F p) {
            System.Diagnostics.Debug.WriteLine("OnDown", "Technique");

            mDown = true;

            // Store the location when the input went down
            mInputDownPosition = p;

            // Highlight the target under the cursor
            Target highlightedTarget = mTargets.Highlight(mCursor.LocationPoint);

            // Bookmark
            if (ELVIVIA.ExperimentForm.Log != null) {
                ((MyLogger)ELVIVIA.ExperimentForm.Log).PointDown = mCursor.LocationPoint;
                ((MyLogger)ELVIVIA.ExperimentForm.Log).TimeDown = Environment.TickCount;
                ((MyLogger)ELVIVIA.ExperimentForm.Log).AddUpDistance(mFilteredInputPosition);
            }

            if (mLogDetailsCallback != null)
                mLogDetailsCallback(String.Format("{0}\t{1}\t{2}\t{3}\t{4}", Logger.ToString(mFilteredInputPosition), Logger.ToString(mInputPosition), Logger.ToString(mCursor.Location), highlightedTarget == null ? "" : highlightedTarget.Name, mActivated ? "Y" : "N"));
        }

        public virtual void OnTechMove(Vector2F p) {
        }

        public virtual void OnTechUp(Vector2F p) {
            System.Diagnostics.Debug.WriteLine("OnUp", "Technique");

            // Clearing mDown stops OnTick updates and hides the cursor in Draw.
            mDown = false;

            // Since we're using the filtered input, we better update the filtered input before we send it out
            mFilteredInputPosition = p;

            // Bookmark
            if (ELVIVIA.ExperimentForm.Log != null) {
                ((MyLogger)ELVIVIA.ExperimentForm.Log).AddUpDistance(mFilteredInputPosition);

                ((MyLogger)ELVIVIA.ExperimentForm.Log).PointUp = mCursor.LocationPoint;
            }

            Point cursorPoint = mCursor.LocationPoint;
            MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, cursorPoint.X, cursorPoint.Y, 0);
            // Down and then Up are raised with the same arguments, so listeners see a click at the
            // cursor location at release, not at the press point.
            if (MouseDownEvent != null) {
                MouseDownEvent(this, m);
            }

            // Clears the highlight; the returned target is the one named in the log line below.
            Target highlightedTarget = mTargets.HighlightOff();

            if (mLogDetailsCallback != null)
                mLogDetailsCallback(String.Format("{0}\t{1}\t{2}\t{3}\t{4}", Logger.ToString(mFilteredInputPosition), Logger.ToString(mInputPosition), Logger.ToString(mCursor.Location), highlightedTarget == null ? "" : highlightedTarget.Name, mActivated ? "Y" : "N"));

            
            if (MouseUpEvent != null)
                MouseUpEvent(this, m);
            
        }

        #endregion
    }
}
