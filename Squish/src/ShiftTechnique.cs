/*
 * Turns a press into a two-stage selection: while the contact is down and not yet active, each
 * tick asks the chosen escalation delegate whether to activate. Once it says yes, Draw shows the
 * whole backbuffer moved by mDefaultOffset with the cursor painted on it. Each escalation delegate
 * uses mStartEscalation, set on press, to capture its start time, position or dwell threshold on
 * its first call after that press. On release the finger-diameter estimate is adapted first, while
 * mActivated still reflects that press; deactivation then shifts mInputAdjustment by the movement
 * made while active. Both adaptation steps are delegates chosen in the constructor.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using Sharp3D.Math.Core;
using ELVIVIA;

namespace Squish {
	public class ShiftTechnique : Technique {
		
		// cursor pos
		protected Vector2F mDefaultOffset = new Vector2F( 0, -50 ); 
		/// <summary>
		/// Filtered input position at activation; DeActivate subtracts it from the final filtered
		/// position to get the adaptation delta.
		/// </summary>
		protected Vector2F mActivationPosition;
		
		// escalation
		public delegate bool EscalationFunction();
		protected EscalationFunction Escalate;
		
		public enum EscalationMethods { Immediate, Dwell, Gesture, AmbiguityNearestAreaRatio, AmbiguityClosest, AmbiguityUnderFinger };
		
		private EscalationMethods mEscalationMethod;

		private bool mStartEscalation;
		private long mEscalationStartTime;
		/// <summary>
		/// Base dwell in the milliseconds of Environment.TickCount; the ambiguity methods scale it
		/// per press.
		/// </summary>
		private long mEscalationHesitationTime = 300; 
		private Vector2F mEscalationStart;
		/// <summary>
		/// Distance the input must travel from its position at the first tick of a press before
		/// EscalateOnGesture fires.
		/// </summary>
		private double mEscalationGestureThreshold = 15;
		
		/// <summary>
		/// 30 x 30, the divisor for target area in AmbiguityNearestAreaRatio.
		/// </summary>
		private float mFingerArea = 30 * 30;
		private LogisticFunction mLogistic = new LogisticFunction();
		private long mAmbiguityHesitationThreshold;
		/// <summary>
		/// -1 marks the learned diameter as unset; AmbiguityUnderFinger and the FingerDiameter
		/// setter replace it, and ClearEscalationAdaption restores it.
		/// </summary>
		private float mFingerDiameterAdjusted = -1;
		private float mFingerDiameter = 24;
		/// <summary>
		/// Rebuilt on each press by AmbiguityUnderFinger.
		/// </summary>
		private List<Target> mCandidateTargets;
		
		private Pen mGreenPen = new Pen(Color.Green);
		private Pen mLightGreenPen = new Pen(Color.LightGreen);
		private Pen mBluePen = new Pen(Color.Blue);
		/// <summary>
		/// Its Max and Location are set on each press to that press's dwell threshold and a point
		/// beside the finger.
		/// </summary>
		private MiniProgressBar mEscalationbar = new MiniProgressBar(Color.Blue, new Size(50,4), 0, 100);
		private Brush mGreenBrush = new SolidBrush(Color.Green);
		private Font mEscalationFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);

		private	bool mAdaptDebugVisualization;
		
		// adapt input point
		private bool mAdaptInputPoint = true;
		/// <summary>
		/// Rate and cap for AdaptInputPointMax; only the rate is used by AdaptInputPointWeight.
		/// </summary>
		protected float mInputAdjustmentLearningRate = 0.33f;
		protected float mInputAdjustmentLearningMax = 4;
		public delegate void AdaptInputPointFunction( Vector2F delta );
		protected AdaptInputPointFunction AdaptToInputPoint; // adaption function
		
		// adapt escalation (finger diameter)
		private bool mAdaptEscalation = true;
		/// <summary>
		/// The rate scales each diameter step and the max caps the error used, so at these defaults
		/// one release changes the diameter by at most 0.25 * 0.25 = 0.0625.
		/// </summary>
		float mLearningRate = 0.25f;
		float mLearningMax = 0.25f;
		public delegate void AdaptEscalationFunction();
		protected AdaptEscalationFunction AdaptToEscalation; // adaption function
	
		public float OffsetLength {
			get { return mDefaultOffset.GetLength(); }
			set {
				float l = value;
				// Zero is replaced by 1, so this setter never shrinks the offset to nothing and
				// its direction survives for later calls.
				if( l == 0 )
					l = 1;
				mDefaultOffset.Normalize();
				mDefaultOffset *= l;
			}
		}
		
		public float OffsetDirection {
			get {
				Vector2F v = mDefaultOffset;
				v.Normalize();
				// Angle clockwise from straight up in screen coordinates, where y grows downward:
				// (0,-50) gives 0 and (50,0) gives 90.
				return (float)(Math.Atan2(v.X, -v.Y) * 180 / Math.PI);
			}
			set {
				double theta = value * Math.PI / 180;
				float len = mDefaultOffset.GetLength();
				if( len == 0 )
					len = 1;
				// Rotates the up vector (0,-1) by theta, giving (sin theta, -cos theta); 90 yields
				// (1,0), which is then scaled back to the old length.
				mDefaultOffset.X = (float)(Math.Cos( theta ) * 0 - Math.Sin( theta ) * -1);
				mDefaultOffset.Y = (float)(Math.Sin( theta ) * 0 + Math.Cos( theta ) * -1);
				mDefaultOffset *= len;
			}
		}
		
		public ShiftTechnique() {
			mCursorOffset = new Vector2F( 0, 0 ); // offset computed from active
			mShowCursor = false; //inactive cursor is useless
			AdaptToInputPoint = AdaptInputPointMax;
			AdaptToEscalation = AdaptToEscalationSimple;
			// Assigned through the property so Escalate is set before OnTick first calls it.
			EscalationMethod = EscalationMethods.AmbiguityUnderFinger;
		}
		

		public override void OnTick( Vector2F p ) {
			base.OnTick( p );

			// Escalate runs only during a press before activation, so each method's setup branch
			// runs on the first tick after the press.
			if( mDown && !mActivated && Escalate() )
				Activate();
		}
		
		public override void Draw( Graphics g, Bitmap img ) {
			if( mActivated ) {
				Graphics gpp = Graphics.FromImage( img );
				// draw ppcursor on pp backbuffer
				mCursor.Draw( gpp );
				gpp.Dispose();
				// blit pp backbuffer onto screen
				g.DrawImage( img, (int)mDefaultOffset.X, (int)mDefaultOffset.Y );
				// The whole image moved, so the full image area is marked dirty.
				AddDirtyRectangle( new Rectangle( 0, 0, img.Width, img.Height ) ); // all of the view moved
				if( SquishForm.Settings.AllowDragging )
					DrawDragHandle( g );
			}
			else {
				// While inactive no backbuffer is shifted, so the base draw gets no image.
				base.Draw( g, null );
			}
		}

		public override void OnTechDown( Vector2F p ) {
			if( !mEnabled )
				return;
			Debug.WriteLine("OnDown", "ShiftTechnique");
			// Flags before the base handling so the next Escalate call restarts its timing or
			// measurement for this press.
			StartEscalation();
			base.OnTechDown( p );
		}
		
		public override void OnTechUp( Vector2F p ) {
			if( !mEnabled )
				return;
			Debug.WriteLine("OnUp", "ShiftTechnique");
			// Runs before DeActivate so AdaptToEscalationSimple still sees whether this press
			// activated.
			if( mAdaptEscalation )
				AdaptToEscalation();
			base.OnTechUp( p );
			if( mActivated )
				DeActivate();
		}

		
		public EscalationMethods EscalationMethod {
			get { return mEscalationMethod; }
			set { 
				// An unlisted value leaves the current delegate in place but is still stored.
				switch( value ) {
					case EscalationMethods.Immediate : Escalate = EscalateImmediately; break;
					case EscalationMethods.Dwell : Escalate = EscalateOnHesitation; break;
					case EscalationMethods.Gesture : Escalate = EscalateOnGesture; break;
					case EscalationMethods.AmbiguityNearestAreaRatio : Escalate = AmbiguityNearestAreaRatio; break;
					case EscalationMethods.AmbiguityClosest  : Escalate = AmbiguityClosest; break;
					case EscalationMethods.AmbiguityUnderFinger  : Escalate = AmbiguityUnderFinger; break;
				};
				mEscalationMethod = value;
			}
		}
		
		private void StartEscalation() {
			mStartEscalation = true;
		}

		// invalidates on next
		private bool EscalateImmediately() {
			if( mStartEscalation )
				mStartEscalation = false;
			// Always true, so activation happens on the first tick of a press.
			return true;
		}

		public long EscalationHesitationTime { 
			get { return mEscalationHesitationTime; } 
			set { mEscalationHesitationTime = value; } 
		}
		
		// invalidates on next
		private bool EscalateOnHesitation() {
			if( mStartEscalation ) {
				mStartEscalation = false;
				mEscalationStartTime = Environment.TickCount;
			}
			// True once more than mEscalationHesitationTime ms have passed since the first tick of
			// the press.
			return(( Environment.TickCount - mEscalationStartTime ) > mEscalationHesitationTime );
		}
		
		public double EscalationGestureThreshold { 
			get { return mEscalationGestureThreshold; } 
			set { mEscalationGestureThreshold = value; } 
		}

		// invalidates on next
		private bool EscalateOnGesture() {
			if( mStartEscalation ) {
				mStartEscalation = false;
				mEscalationStart = mInputPosition;
			}
			// Measures straight-line distance from where the input was on the first tick of the
			// press.
			return (( mInputPosition - mEscalationStart ).GetLength() > mEscalationGestureThreshold );
		}

		private bool AmbiguityNearestAreaRatio() {// consider only nearest candidate selectable
			if( mStartEscalation ) {
				mStartEscalation = false;
				
				// find nearest target
				Target nearest = null;
				float nearestDistance = float.MaxValue;
				// Nearest means smallest squared distance between the input and a target centre,
				// among enabled, visible targets only.
				foreach( Target t in Targets ) {
					if( !(t.Enabled && t.Visible) )
						continue;
					float d = ( mInputPosition - t.CenterF ).GetLengthSquared();
					if( d < nearestDistance ) {
						nearestDistance = d;
						nearest = t;
					}
				}
				
				float ratio;
				if( nearest == null )
					ratio = 10; // range max
				else
					ratio = ( nearest.SizeF.X * nearest.SizeF.Y ) / mFingerArea;
				
				// Dwell scales with target area over finger area: a 60 x 30 target gives 1800 /
				// 900 = 2, so 600 ms at the default 300; with no target the ratio 10 gives 3000
				// ms.
				mAmbiguityHesitationThreshold = (long)( ratio * mEscalationHesitationTime );
				if( nearest != null )
					Debug.WriteLine(" tsize: " + nearest.SizeF +  " tarea: " + nearest.SizeF.X * nearest.SizeF.Y + " farea: " + mFingerArea + "  ratio: " + ratio + "  dwell: " + mAmbiguityHesitationThreshold );
				mEscalationStartTime = Environment.TickCount;
			}
			// Half a frame interval is added to the threshold before comparing elapsed time.
			return (( Environment.TickCount - mEscalationStartTime ) > mAmbiguityHesitationThreshold + SquishForm.Settings.FrameInterval / 2 );
		}
		
		public float FingerDiameter { // artificially accentuated finger diameter
			get { return mFingerDiameter; } 
			set { 
				mFingerDiameter = value; 
				// The learned diameter follows the new value only while unset or when adaptation
				// is off; otherwise the learned value is kept.
				if(( mFingerDiameterAdjusted == -1 ) || !mAdaptEscalation )
					mFingerDiameterAdjusted = value; 
			}
		}
				
		private bool AmbiguityClosest() {// consider only nearest candidate selectable
			if( mStartEscalation ) {
				mStartEscalation = false;
					
				// find nearest target
				Target nearest = null;
				float nearestDistance = float.MaxValue;
				foreach( Target t in Targets ) {
					if( !(t.Enabled && t.Visible) )
						continue;
					float d = ( mInputPosition - t.CenterF ).GetLengthSquared();
					if( d < nearestDistance ) {
						nearestDistance = d;
						nearest = t;
					}
				}
				
				// get dominant dimension of target
				double min;
				if( nearest == null ) // shortest dimension, for km normalized to finger size of 24 px with 240 px dimension target, maybe infinite
					min = 240; // 10 * 24
				else
					min = Math.Min( nearest.SizeF.X, nearest.SizeF.Y );
					
				// Error is the nearest target's shorter side minus the learned finger diameter, or
				// 240 minus it with no target.
				double w = min - mFingerDiameterAdjusted; // error
				mLogistic.A = 1;
				mLogistic.M = 0;
				mLogistic.N = 4;
				mLogistic.Tau = 3;
				// Dwell is l times three times the base; with l = 0.5 and the default 300 ms, that
				// is 450 ms.
				double l = mLogistic.Compute( w ); // normalized error
				
				// l is in interval [0..1] relative to two finger diameters, scale by dwell amplitude
				mAmbiguityHesitationThreshold = (long)( l * 3 * mEscalationHesitationTime );
				Debug.WriteLine(" tsize: " + min +  " fdiam: " + mFingerDiameterAdjusted + "  l: " + l + "  dwell: " + mAmbiguityHesitationThreshold);
				mEscalationbar.Max = mAmbiguityHesitationThreshold;
				mEscalationbar.Location = ELVIVIA.Sharp3D.Vector2FToPoint( mInputPosition + new Vector2F( mFingerDiameterAdjusted, -mFingerDiameterAdjusted ) );
				mEscalationStartTime = Environment.TickCount;
			}
			return (( Environment.TickCount - mEscalationStartTime ) > mAmbiguityHesitationThreshold + SquishForm.Settings.FrameInterval / 2 );
		}

		private bool AmbiguityUnderFinger() {
			if( mStartEscalation ) {
				// Seeds the learned diameter from the base value on first use.
				if( mFingerDiameterAdjusted == -1 )
					mFingerDiameterAdjusted = mFingerDiameter;
				mStartEscalation = false;
				// calculate surface area of finger under inscribed circle target that identifies target
				mCandidateTargets = new List<Target>(); 
				foreach( Target t in Targets ) {
					if( !(t.Enabled && t.Visible) )
						continue;
					// Candidates are enabled, visible targets whose rectangle meets a circle of
					// radius diameter / 1.5 around the input; a 24 px diameter gives radius 16.
					if( Geometry.CircleRectangleIntersect( mInputPosition, mFingerDiameterAdjusted/1.5f, t.Rectangle ) )
						mCandidateTargets.Add( t ); 
				}
				
				// find finger closest target, i.e., dominant dimension of target is minimum dimension
				Target closest = null;
				float smallest = float.MaxValue; // inf distance, 	ambiguity
				// Picks the candidate whose shorter side is smallest, e.g. 20 x 40 over 30 x 30,
				// so a 24 px finger gives w = 20 - 24 = -4.
				foreach( Target t in mCandidateTargets ) {
					float min = Math.Min( t.SizeF.X, t.SizeF.Y );
					if( min < smallest ) {
						smallest = min;
						closest = t;
					}
				}
				
				// get dominant dimension of target
				if( closest == null ) // shortest dimension, for km normalized to finger size of 24 px with 240 px dimension target, maybe infinite
					smallest = 240; // 10 * 24
					
				double w = smallest - mFingerDiameterAdjusted; // error
				mLogistic.A = 1;
				mLogistic.M = 0;
				mLogistic.N = 4;
				mLogistic.Tau = 3;
				double l = mLogistic.Compute( w ); // normalized error
				
				// l is in interval [0..1] relative to two finger diameters, scale by dwell amplitude
				mAmbiguityHesitationThreshold = (long)( l * 3 * mEscalationHesitationTime );
				mEscalationbar.Max = mAmbiguityHesitationThreshold;
				// Places the bar one diameter to the right of and one diameter above the input.
				mEscalationbar.Location = ELVIVIA.Sharp3D.Vector2FToPoint( mInputPosition + new Vector2F( mFingerDiameterAdjusted, -mFingerDiameterAdjusted ) );
				
				Debug.WriteLine(" tsize: " + smallest +  " fdiam: " + mFingerDiameterAdjusted + "  l: " + l + "  dwell: " + mAmbiguityHesitationThreshold);
				
				// escalate on dwell
				mEscalationStartTime = Environment.TickCount;
			}
			// Same dwell test as the other ambiguity methods, against this press's threshold.
			return (( Environment.TickCount - mEscalationStartTime ) > mAmbiguityHesitationThreshold + SquishForm.Settings.FrameInterval / 2 );
		}
		
			
		/// <summary>
		/// Draws the learned diameter as a green circle, with its value beside it, at a fixed
		/// screen spot.
		/// </summary>
		protected void DrawEscalation( Graphics g ) {
			Vector2F p = new Vector2F( 120, 50 );
			Rectangle r1 = new Rectangle( (int)(p.X - mFingerDiameterAdjusted / 2), (int)(p.Y - mFingerDiameterAdjusted / 2 ), 
			                             (int)mFingerDiameterAdjusted, (int)mFingerDiameterAdjusted );
			Rectangle r2 = new Rectangle( (int)(p.X - mFingerDiameter / 2), (int)(p.Y - mFingerDiameter / 2 ), 
			                             (int)mFingerDiameter, (int)mFingerDiameter );
			g.DrawEllipse( mGreenPen, r1 );
			g.DrawString( mFingerDiameterAdjusted.ToString(), 
			               mEscalationFont, 
			               mGreenBrush, p.X + mFingerDiameterAdjusted, p.Y );
			// Marks the box of whichever circle, learned or base, is larger as dirty.
			if( mFingerDiameter < mFingerDiameterAdjusted )
				AddDirtyRectangle( r1 );
			else
				AddDirtyRectangle( r2 );
		}
		
		public bool AdaptDebugVisualization {
			get { return mAdaptDebugVisualization; }
			set { mAdaptDebugVisualization = value; }
		}

		protected virtual void Activate() {
			mShowCursor = true;
			mActivated = true;
			// DeActivate measures the adaptation delta from this point.
			mActivationPosition = mFilteredInputPosition;
			if( ExperimentForm.Log != null )
				(ExperimentForm.Log as MyLogger).TimeActivated = Environment.TickCount;
		}
		
		protected virtual void DeActivate() {
			// The delta is the filtered input's movement from activation to release.
			if( mAdaptInputPoint )
				AdaptToInputPoint( mFilteredInputPosition - mActivationPosition );
			// Cleared so the next activation starts without an offset.
			mCursorOffset = new Vector2F( 0, 0 );
			mActivated = false;
			mShowCursor = false;
		}

		public bool AdaptInputPoint { get { return mAdaptInputPoint; } set { mAdaptInputPoint = value; } }
		public void ClearInputPointAdaption() { mInputAdjustment.X = 0; mInputAdjustment.Y = 0; }
		public double InputAdjustmentLearningRate { get { return mInputAdjustmentLearningRate; } set { mInputAdjustmentLearningRate = (float)value; } }
		public double InputAdjustmentLearningMax { get { return mInputAdjustmentLearningMax; } set { mInputAdjustmentLearningMax = (float)value; } }
		
		// differences in perpendicular directions cancel each other out
		protected void AdaptInputPointWeight( Vector2F delta ) {
			// Adds a fixed fraction of every delta, so deltas in opposite directions cancel over
			// time.
			mInputAdjustment += mInputAdjustmentLearningRate * delta;
			System.Diagnostics.Debug.WriteLine("delta: " + delta + " mInputAdjustment: " + mInputAdjustment, "Adapt");
		}
		
		// each delta directional component is learned
		protected void AdaptInputPointMax( Vector2F delta ) {
			// Step length is |delta| times the rate, capped at the max: delta (30,40) has length
			// 50, 50 * 0.33 = 16.5, capped to 4, so (2.4,3.2) is added.
			float l = Math.Min( delta.GetLength() * mInputAdjustmentLearningRate, mInputAdjustmentLearningMax );
			Vector2F v = delta.Clone();
			// A zero delta adds nothing and skips normalizing a zero vector.
			if( l > 0 ) {
				v.Normalize();
				mInputAdjustment += v * l;
			}
			Debug.WriteLine("deltaraw: " + delta + " l: " + v * l + " v * l: " + l + " mInputAdjustment: " + mInputAdjustment, "Adapt Input Point");
		}

		public bool AdaptEscalation { get { return mAdaptEscalation; } set { mAdaptEscalation = value; } }
		/// <summary>
		/// The next AmbiguityUnderFinger press reseeds the learned diameter from FingerDiameter.
		/// </summary>
		public void ClearEscalationAdaption() { mFingerDiameterAdjusted = -1; }
		public double AdaptToEscalationLearningRate { get { return mLearningRate; } set { mLearningRate = (float)value; } }
		public double AdaptToEscalationLearningMax { get { return mLearningMax; } set { mLearningMax = (float)value; } }
		
		private void AdaptToEscalationSimple() {
			// get target dimensions
			// find nearest target
			Target nearest = null;
			float nearestDistance = float.MaxValue;
			foreach( Target t in Targets ) {
				if( !(t.Enabled && t.Visible) )
					continue;
				float d = ( mInputPosition - t.CenterF ).GetLengthSquared();
				if( d < nearestDistance ) {
					nearestDistance = d;
					nearest = t;
				}
			}
			
			// get dominant dimension of target
			double min;
			if( nearest == null ) // shortest dimension, for km normalized to finger size of 24 px with 240 px dimension target, maybe infinite
				min = 240; // 10 * 24
			else
				min = Math.Min( nearest.SizeF.X, nearest.SizeF.Y );
				
			// Grows the diameter only after a press that activated and w > 0, and shrinks it only
			// after one that did not and w < 0. With w = 10 and the defaults the step is 0.25 *
			// min(10, 0.25) = 0.0625; w = 0 changes nothing.
			double w = min - mFingerDiameterAdjusted; // error
		
			// adjust finger diameter
			if(( w > 0 ) && mActivated ) { // underestimate, err in favor of negative adaption when targets are different size
				mFingerDiameterAdjusted += mLearningRate * (float)Math.Min( w, mLearningMax );
				Debug.WriteLine("UP delta: " + w + " mFingerDiameter: " + mFingerDiameterAdjusted + "  rate: " + mLearningRate + "   max: " + mLearningMax, "Adapt Escalation");
			}else if(( w < 0 )  && !mActivated ) { // don't adjust while activated
				mFingerDiameterAdjusted -= mLearningRate * (float)Math.Min( -w, mLearningMax );
				Debug.WriteLine("DOWN delta: " + w + " mFingerDiameter: " + mFingerDiameterAdjusted + "  rate: " + mLearningRate + "   max: " + mLearningMax, "Adapt Escalation");
			}
		}

	}
}
