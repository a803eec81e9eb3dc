using System;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using Sharp3D.Math.Core;

namespace ELVIVIA
{
    /// <summary>
    /// This abstract class is used to define a uniform interface for all targets. A concrete child of this class is a target.
	/// </summary>
	public abstract class Target : ICloneable, IDisposable
	{
        /// <summary>
        /// The possible states of a target as indicated below.
        /// </summary>
        public enum TargetState { Up, Down, Over, Disabled }
        /// <summary>
        /// The dimensions of the rectangle
        /// </summary>
        protected Rectangle mRect;
        /// <summary>
        /// The dimensions of the rectangle minus 1 for lines and error avoidance.
        /// </summary>
        protected Rectangle mRectLine;
        /// <summary>
        /// Draws this target in the graphics object.
        /// </summary>
        /// <param name="g"></param>
        public abstract void Draw( Graphics g );
        /// <summary>
        /// The current state of the target.
        /// </summary>
        protected TargetState mState = TargetState.Up;
        /// <summary>
        /// Whether or not the target is visible and thus should be drawn.
        /// </summary>
        protected bool mVisible = true;
        /// <summary>
        /// This is the name that this target is going to have.
        /// </summary>
        private string mName = "";
        /// <summary>
        /// Flag to note this instance has already been disposed of.
        /// </summary>
        private bool mAlreadyDisposed = false;

        /// <summary>
        /// Target constructor.
        /// </summary>
        public Target()
        {
            Construct();
        }
        /// <summary>
        /// This method is called from the constructor whenever a target is constructed.
        /// </summary>
        protected virtual void Construct()
        {
            Enabled = true;
            mState = TargetState.Up;
        }
        /// <summary>
        /// Whether or not the target is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return ( mState != TargetState.Disabled ); }
            set
            {
                TargetState oldState = mState;
                mState = ( value ? TargetState.Up : TargetState.Disabled );
                OnStateChange( oldState, mState );
            }
        }
        /// <summary>
        /// Whether or not the target is Down. This is a Singlecast property.
        /// </summary>
        public bool Down
        {
            get { return ( mState == TargetState.Down ); }
            set
            {
                TargetState oldState = mState;
                mState = ( value ? TargetState.Down : TargetState.Up );
                OnStateChange( oldState, mState );
            }
        }
        /// <summary>
        /// Whether or not the target is Over. This is a Singlecast property.
        /// </summary>
        public bool Over
        {
            get { return ( mState == TargetState.Over ); }
            set
            {
                TargetState oldState = mState;
                mState = ( value ? TargetState.Over : TargetState.Up );
                OnStateChange( oldState, mState );
            }
        }
        /// <summary>
        /// This event is fired when the target's state changes. Target should be treated as read-only within this method.
        /// </summary>
        /// <param name="oldState"></param>
        /// <param name="newState"></param>
        protected virtual void OnStateChange( TargetState oldState, TargetState newState )
        {
        }
        /// <summary>
        /// Test to see if a given point is within the boundaries of this target. Disabled or invisible targets report a hit outside of the boundaries of the target.
        /// </summary>
        /// <param name="p">Test if this point is in this target.</param>
        /// <returns>True if the point is within this target's boundary and the target is enabled and visible.</returns>
        public bool PointIn( Point p )
        {
            return ( mVisible && mState != TargetState.Disabled && mRect.Contains( p ) );
        }
        /// <summary>
        /// Returns the first target in the list at a point. Returns null if none are hit.
        /// </summary>
        /// <param name="targets">A list of targets to do a collision test with.</param>
        /// <param name="p">A point to test against the target list.</param>
        /// <returns>Null if none are hit, the first hit target in the list otherwise.</returns>
        public static Target HitTest( List<Target> targets, Point p )
        {
            if( targets == null ) return null;
            foreach( Target t in targets )
            {
                if( t.PointIn( p ) )
                {
                    return t;
                }
            }
            return null;
        }

        #region Public Properties
        /// <summary>
        /// The dimensions of this target in a rectangle.
        /// </summary>
        public Rectangle Rectangle
        {
            set 
            {
                mRect = value;
                mRectLine = value;
                mRectLine.Width -= 1;
                mRectLine.Height -= 1;
            }
            get
            {
                return mRect;
            }
        }
        public RectangleF RectangleF
        {
            get
            {
                return new RectangleF( mRect.X, mRect.Y, mRect.Width, mRect.Height );
            }
        }
        /// <summary>
        /// The center point of this target.
        /// </summary>
        public Vector2F CenterF
        {
            get
            {
                return new Vector2F( mRect.Location.X + mRect.Width / 2f, mRect.Location.Y + mRect.Height / 2f );
            }
            set
            {
                value.X -= mRect.Width / 2;
                value.Y -= mRect.Height / 2;
                Location = Sharp3D.Vector2FToPoint( value );
            }
        }
        /// <summary>
        /// The upper left corner of this target.
        /// </summary>
        public Point Location
        {
            set 
            {
                mRect.Location = value;
                mRectLine.Location = value;
            }
            get 
            {
                return mRect.Location;
            }
        }
        public Vector2F SizeF
        {
            get
            {
                return new Vector2F( mRect.Width, mRect.Height );
            }
        }
        /// <summary>
        /// The bounding columns and rows of this target.
        /// </summary>
        public Size Size
        {
            get 
            {
                return mRect.Size;
            }
            set 
            {
                mRect.Size = value;
                mRectLine = mRect;
                mRectLine.Width -= 1;
                mRectLine.Height -= 1;
            }
        }
        /// <summary>
        /// Whether or not to draw this target.
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; }
        }
        #endregion

        /// <summary>
        /// Called if Dispose was not called. Programmer should make sure to call Dispose at appropriate times.
        /// </summary>
        ~Target()
        {
            Dispose( false );
        }

        /// <summary>
        /// The name of this target to be used for finding and replacing this target.
        /// </summary>
        public string Name
        {
            set { mName = value; }
            get { return mName; }
        }
        /// <summary>
        /// Debug method to write out the name and the rect of the target.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format( "{0} {1} {2} {3}", mName, mRect.ToString(), mState.ToString(), mVisible );
        }
        #region ICloneable Members
        /// <summary>
        /// Clones this target.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Disposes of this target.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        /// <summary>
        /// Does the actual work of disposing of this target.
        /// </summary>
        /// <param name="isDisposing"></param>
        protected virtual void Dispose( bool isDisposing )
        {
            if( mAlreadyDisposed ) return;
            if( isDisposing )
            {
                // release all disposable resources on this thread that are not shared between threads
            }
            mAlreadyDisposed = true;
        }
    }
}
