using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Sharp3D.Math.Core;

namespace ELVIVIA
{
    /// <summary>
    /// This class encapsulates the target collection. It provides a
    /// single interface to set all targets at once, a List interface to
    /// work with all targets as a single unit, and an IEnumerable interface.
    /// </summary>
    public class TargetCollection: IEnumerable<Target>, IEnumerable, IDisposable
    {
        private List<Target> mTargets = new List<Target>();  // the targets
        private Target mSelectedTarget;  // the currently selected targets
        private Target mHighLightedTarget;  // the currently highlighted target

        /// <summary>
        /// TargetCollection constructor.
        /// </summary>
        public TargetCollection()
        {
        }

        /// <summary>
        /// The property that provides access to the target collection.
        /// </summary>
        public List<Target> Targets
        {
            set
            {
                if( mTargets != null )
                {
                    foreach( Target t in mTargets )
                    {
                        t.Dispose();
                    }
                }
                mTargets = value;
                mTargetByNameCache = null;
                mSelectedTarget = null;
                mHighLightedTarget = null;
            }
            get
            {
                return mTargets;
            }
        }
        private Target mTargetByNameCache = null;

        #region Highlight Interface
        public Target Highlight( Point p )
        {
            Target t = Target.HitTest( mTargets, p );
            if( t != mHighLightedTarget )
            {
                if( mHighLightedTarget != null ) HighlightOff();
                if( t != null ) t.Over = true;
                mHighLightedTarget = t;
            }
            return mHighLightedTarget;
        }
        public Target HighlightOff()
        {
            Target t = mHighLightedTarget;
            if( mHighLightedTarget != null )
            {
                mHighLightedTarget.Over = false;
                mHighLightedTarget = null;
            }
            return t;
        }
        #endregion

        #region Pressed Interface
        public Target Press( Point p )
        {
            if( mTargets == null ) return null;
            mSelectedTarget = Target.HitTest( mTargets, p );
            if( mSelectedTarget != null )
            {
                mSelectedTarget.Down = true;
            }
            return mSelectedTarget;
        }
        public Target PressOff( Point p )
        {
            Target t = mSelectedTarget;
            if( mSelectedTarget != null )
            {
                mSelectedTarget.Down = false;
            }
            mSelectedTarget = null;
            return t;
        }
        #endregion

        public Target OnMouseMove( Point p )
        {
            return null;
        }

        /// <summary>
        /// Draw all targets in this collection.
        /// </summary>
        /// <param name="g"></param>
        public void Draw( Graphics g )
        {
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Draw( g );
                }
            }
        }

        #region Target Adders
        /// <summary>
        /// Adds a target to the target list.
        /// </summary>
        /// <param name="target"></param>
        public void Add( Target target )
        {
            mTargets.Add( target );
        }
        /// <summary>
        /// Attempts to remove the target from the target list.
        /// </summary>
        /// <param name="target"></param>
        /// <returns>Returns true if the target is found and removed.</returns>
        public bool Remove( Target target )
        {
            if( target == mTargetByNameCache ) mTargetByNameCache = null;
            return mTargets.Remove( target );
        }
        /// <summary>
        /// Attempts to remove the named target from the target list.
        /// </summary>
        /// <param name="targetName"></param>
        /// <returns>Returns true is named target is found and removed.</returns>
        public bool Remove( string targetName )
        {
            Target t = GetTargetByName( targetName );
            if( t == null ) return false;
            return Remove( t );
        }
        #endregion

        #region Target Creation
        public void Create( Vector2F size, Vector2F distance, string direction )
        {
            Random rnd = new Random();

            // clear targets
            if( mTargets != null )
            {
                foreach( Target oldTarget in mTargets )
                {
                    oldTarget.Dispose();
                }
            }
            mTargets = new List<Target>();

            // valid area
            Vector2F windowSize = new Vector2F( 240, 320 );

            // define margin
            Vector2F margin = new Vector2F( 10, 60 );
            margin.X += Math.Max( size.X, 64 ) / 2;
            margin.Y += Math.Max( size.Y, 64 ) / 2;

            Vector2F layoutBox = windowSize - 2 * margin;

            Vector2F layoutSpace = new Vector2F( layoutBox.X - Math.Abs( distance.X ), layoutBox.Y - Math.Abs( distance.Y ) );
            Vector2F location = new Vector2F( (float)rnd.NextDouble() * layoutSpace.X, (float)rnd.NextDouble() * layoutSpace.Y );
            System.Diagnostics.Debug.WriteLine( string.Format( "location: {0}", location ) );

            // add margin
            location += margin;

            ColoredTarget t;
            switch( direction )
            {
                case "S":
                    location.Y += layoutBox.Y - layoutSpace.Y;
                    break;
                case "N":
                    break;
                case "E":
                    location.X += layoutBox.X - layoutSpace.X;
                    break;
                case "W":
                    break;
                case "NE":
                    location.X += layoutBox.X - layoutSpace.X;
                    break;
                case "NW":
                    break;
                case "SW":
                    location.Y += layoutBox.Y - layoutSpace.Y;
                    break;
                case "SE":
                    location.Y += layoutBox.Y - layoutSpace.Y;
                    location.X += layoutBox.X - layoutSpace.X;
                    break;
            }
            System.Diagnostics.Debug.WriteLine( string.Format( "margin: {0} layoutBox: {1} layoutSpace: {2} location: {3} direction : {4}", margin.ToString(), layoutBox.ToString(), layoutSpace.ToString(), location.ToString(), direction ), "TargetCollection" );
            System.Diagnostics.Debug.WriteLine( string.Format("{0} {1} {2} {3}", location.X >= margin.X, location.X <= windowSize.X - margin.X, location.Y >= margin.Y, location.Y <= windowSize.Y - margin.Y) );
            t = new ColoredTarget();
            t.Location = new Point( (int)( location.X - size.X / 2 ), (int)( location.Y - size.Y / 2 ) );
            t.Size = new Size( (int)size.X, (int)size.Y );
            t.BackColor = Color.Red;
            t.Name = "T";
            mTargets.Add( t );
            mTargetByNameCache = null;
        }
        public void Create1( Vector2F size )
        {
            Random rnd = new Random();

            // clear targets
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mTargets = new List<Target>();

            // valid area
            Vector2F windowSize = new Vector2F( 240, 320 );

            // define margin
            Vector2F margin = new Vector2F( size.X / 2f + 30, size.Y / 2f + 60 );

            // define available size
            Vector2F freeSize = new Vector2F( size.X / 2f + 30, size.Y / 2f + 140 );

            freeSize = windowSize - freeSize;

            // define centerpoint
            Vector2F location = new Vector2F();
            location.X = rnd.Next( (int)margin.X, (int)freeSize.X );
            location.Y = rnd.Next( (int)margin.Y, (int)freeSize.Y );

            // create a grid of targets
            Vector2F grid = new Vector2F( 1, 1 );
            Vector2F space = new Vector2F( 10, 10 );

            // random distribution
            Vector2F highlightLocation = new Vector2F( 0, 0 );
            highlightLocation.X = rnd.Next( 0, (int)grid.X );
            highlightLocation.Y = rnd.Next( 0, (int)grid.Y );

            Vector2F startLocation = location - new Vector2F( ( size + space ).X * highlightLocation.X, ( size + space ).Y * highlightLocation.Y );
            startLocation -= size / 2f;

            for( int x = 0; x < grid.X; x++ )
            {
                for( int y = 0; y < grid.Y; y++ )
                {
                    Vector2F loc = startLocation + new Vector2F( ( size + space ).X * x, ( size + space ).Y * y );
                    ColoredTarget t = new ColoredTarget();
                    t.Location = new Point( (int)loc.X, (int)loc.Y );
                    t.Size = new Size( (int)size.X, (int)size.Y );
                    if( x == (int)highlightLocation.X && y == (int)highlightLocation.Y )
                    {
                        t.BackColor = Color.Red;
                        t.Name = "T";
                    }
                    else
                    {
                        t.Name = string.Format( "{0},{1}", x + 1, y + 1 );
                        t.BackColor = Color.Gray;
                    }
                    mTargets.Add( t );
                }
            }
            mTargetByNameCache = null;
        }
        public void Create2( Vector2D size )
        {
            Random rnd = new Random( Environment.TickCount );

            // clear targets
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mTargets = new List<Target>();

            Vector2D grid = new Vector2D( 3, 3 );

            Vector2D padding = new Vector2D( 2, 2 );

            Vector2D gridExtents = new Vector2D( ( size + padding ).X * grid.X, ( size + padding ).Y * grid.Y );
            gridExtents -= padding;

            Vector2D windowSize = new Vector2D( 240, 320 );

            Vector2D startLocation = ( windowSize - gridExtents ) / 2;
            Vector2D randomOffset = new Vector2D( 10, 120 );

            int rndBoundsX = Math.Max( (int)( startLocation.X - randomOffset.X ), 0 );
            int rndBoundsY = Math.Max( (int)( startLocation.Y - randomOffset.Y ), 0 );

            Vector2D location = new Vector2D();
            location.X = rnd.Next( -rndBoundsX, rndBoundsX );
            location.Y = rnd.Next( -rndBoundsY, rndBoundsY );

            startLocation += location;
            startLocation.Y -= 40;

            int highlightX = rnd.Next( 2, 4 );
            Vector2D highlightLocation = new Vector2D( highlightX, 1 );

            for( int x = 0; x < grid.X; x++ )
            {
                for( int y = 0; y < grid.Y; y++ )
                {
                    Vector2D loc = startLocation + new Vector2D( ( size + padding ).X * x, ( size + padding ).Y * y );
                    ColoredTarget t = new ColoredTarget();
                    t.Location = new Point( (int)loc.X, (int)loc.Y );
                    t.Size = new Size( (int)size.X, (int)size.Y );
                    if( x + 1 == highlightLocation.X && y + 1 == highlightLocation.Y )
                    {
                        t.BackColor = Color.Red;
                        t.Name = "T";
                    }
                    else
                    {
                        t.Name = string.Format( "{0},{1}", x + 1, y + 1 );
                        t.BackColor = Color.Gray;
                    }
                    mTargets.Add( t );
                }
            }
            mTargetByNameCache = null;
        }
        public void CreateGrid()
        {
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mTargets = new List<Target>();

            Vector2F[] gridsizes = new Vector2F[]
            {
                new Vector2F(6,6),
                new Vector2F(18,18),
                new Vector2F(48,48),
                new Vector2F(24,24),
            };
            Vector2F screenSize = new Vector2F( 240, 320 );
            float spacing = 80;
            Vector2F grid = new Vector2F( screenSize.X / spacing, screenSize.Y / spacing );
            int sizeindex = 0;
            for( int y = 0; y < grid.Y; y++ )
            {
                for( int x = 0; x < grid.X; x++ )
                {
                    ColoredTarget t = new ColoredTarget();
                    Vector2F location = new Vector2F();
                    location.X = x * spacing + spacing / 2;
                    location.Y = y * spacing + spacing / 2;
                    Vector2F gridSize = gridsizes[sizeindex % gridsizes.Length];
                    location -= gridSize / 2;
                    t.Location = new Point( (int)location.X, (int)location.Y );
                    t.Size = new Size( (int)gridSize.X, (int)gridSize.Y );
                    mTargets.Add( t );
                    ++sizeindex;
                }
            }
            mTargetByNameCache = null;
        }
        public void Create(ColoredTarget[] targets)
        {
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mTargets = new List<Target>();

            foreach( ColoredTarget t in targets )
            {
                mTargets.Add( t );
            }
            mTargetByNameCache = null;
        }
        public void CreateTest( string path )
        {
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mTargets = new List<Target>();

            mTargets.Add( new ColoredTarget( new Point( 60, 60 ), new Size( 7, 7 ), Color.Orange, "small orange" ) );
            mTargets.Add( new ColoredTarget( new Point( 68, 62 ), new Size( 6, 6 ), Color.LightBlue, "small light blue" ) );
            mTargets.Add( new ColoredTarget( new Point( 75, 57 ), new Size( 5, 5 ), Color.Purple, "small purple" ) );

            mTargets.Add( new ColoredTarget( new Point( 50, 130 ), new Size( 36, 36 ), Color.Red, "large red beside green" ) );
            mTargets.Add( new ColoredTarget( new Point( 90, 135 ), new Size( 8, 8 ), Color.LightGreen, "small green beside large" ) );

            mTargets.Add( new ColoredTarget( new Point( 130, 30 ), new Size( 48, 48 ), Color.Pink, "large pink" ) );
            mTargets.Add( new ColoredTarget( new Point( 180, 30 ), new Size( 48, 48 ), Color.LightSteelBlue, "large light blue" ) );
            mTargets.Add( new ColoredTarget( new Point( 150, 170 ), new Size( 8, 8 ), Color.RoyalBlue, "small royalblue" ) );

            mTargets.Add( new ColoredTarget( new Point( 20, 210 ), new Size( 100, 3 ), Color.Sienna, "thin horiz" ) );
            mTargets.Add( new ColoredTarget( new Point( 100, 20 ), new Size( 3, 100 ), Color.LightYellow, "thin vertical" ) );

            mTargets.Add( new ColoredTarget( new Point( 150, 120 ), new Size( 54, 24 ), Color.Gray, "button shaped" ) );

            mTargets.Add( new ImageTarget( new Point( 100, 100 ), "pin_red", path ) );
            mTargetByNameCache = null;

        }
        public void ClearTargets()
        {
            if( mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mTargets = new List<Target>();
            mTargetByNameCache = null;
        }
        private static Color[] mColors = new Color[]{
                Color.Red,
                Color.BlueViolet,
                Color.Blue,
                Color.Green,
                Color.YellowGreen,
                Color.Pink,
                Color.OliveDrab,
                Color.LightCyan};
        public static List<Target> CreateGrid( Vector2D size, Vector2D grid, Vector2D padding, Vector2D startloc )
        {
            List<Target> list = new List<Target>();

            Vector2D mid = new Vector2D( System.Math.Ceiling( grid.X / 2 ), System.Math.Ceiling( grid.Y / 2 ) );
            for( int x = 0; x < grid.X; x++ )
            {
                for( int y = 0; y < grid.Y; y++ )
                {
                    Vector2D loc = startloc + new Vector2D( ( size + padding ).X * x, ( size + padding ).Y * y );
                    ColoredTarget t = new ColoredTarget();
                    t.Location = new Point( (int)loc.X, (int)loc.Y );
                    t.Size = new Size( (int)size.X, (int)size.Y );
                    if( x + 1 == mid.X && y + 1 == mid.Y )
                    {
                        t.BackColor = Color.Red;
                        t.Name = "T";
                    }
                    else
                    {
                        t.Name = string.Format( "{0},{1}", x + 1, y + 1 );
                        t.BackColor = Color.Gray;
                        t.BorderColor = Color.Black;
                    }
                    list.Add( t );
                }
            }

            return list;
        }
        #endregion

        #region Get Targets by Name
        /// <summary>
        /// Returns the first target with the specified name. The last found target is cached.
        /// </summary>
        /// <param name="name">Named target to find</param>
        /// <returns>Target if found, null otherwise</returns>
        public Target GetTargetByName( string name )
        {
            if( mTargetByNameCache != null && mTargetByNameCache.Name == name ) return mTargetByNameCache;
            foreach( Target t in mTargets )
            {
                if( t.Name == name )
                {
                    mTargetByNameCache = t;
                    return t;
                }
            }
            return null;
        }
        #endregion

        public override string ToString()
        {
            string ret = "";
            foreach( Target t in mTargets )
            {
                ret += t.ToString() + ", ";
            }
            return ret;
        }

        #region IEnumerable Interface
        /// <summary>
        /// IEnumerable generic GetEnumerator method.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<Target> GetEnumerator()
        {
            foreach( Target t in mTargets )
            {
                yield return t;
            }
        }
        /// <summary>
        /// IEnumerable GetEnumerator method.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IDisposable Interface
        /// <summary>
        /// The public Dispose method for this class. Since this class may have to
        /// dispose of limited or finite resources that reside outside of the 
        /// .Net runtime, it uses the Dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// This is the method that does the actual work of disposing of this
        /// object's resources, if any. This object may have either managed
        /// or unmanaged resources to dispose. The isDisposing parameter
        /// allows the dispose method to adjust its behavior based on the
        /// state the object is being disposed of in. 
        /// 
        /// If disposing is false, the .Net Garbage Collector has called this dispose method.
        /// In general, when the GC runs, some resources are no longer being referenced in the
        /// program so they might not be destructed unless the Dispose method is called.
        /// The rule here is that if a managed resource has been passed to this object from
        /// outside, that resource won't be disposed when the GC runs.
        /// 
        /// The mAlreadyDisposed instance variable tracks multiple
        /// calls to the dispose method. It guarantees that you'll only do actions in the dispose
        /// method once.
        /// </summary>
        /// <param name="isDisposing">True when the Dispose method is explicitly called.
        /// If the GC calls the Dispose method (typically through a Finalize method), isDisposing is False.
        /// </param>
        protected virtual void Dispose( bool isDisposing )
        {
            if( mAlreadyDisposed ) return;
            if( isDisposing && mTargets != null )
            {
                foreach( Target t in mTargets )
                {
                    t.Dispose();
                }
            }
            mAlreadyDisposed = true;
        }

        /// <summary>
        /// This finalize only gets called if the programmer does NOT call Dispose!
        /// </summary>
        ~TargetCollection()
        {
            Dispose( false );
        }
        /// <summary>
        /// Flag to note this instance has already been disposed of.
        /// </summary>
        private bool mAlreadyDisposed = false;
        #endregion
    }
}
