/*
 * Holds the targets of one layout and a background image, turns mouse input into selecting,
 * dragging and resizing a target, and paints the result. The constructor that takes a layout
 * number fills the TargetCollection and loads the background. The mouse handlers change the
 * selected target and report the areas that need repainting through DirtyRectangleEvent. The host
 * gathers those rectangles and hands them to OnPaint, which restores the background only inside
 * them and then draws every target. Only layout 0 sets mShowDragHandle, so resizing is possible
 * only there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sharp3D.Math.Core;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;


namespace ELVIVIA
{
  public delegate void DirtyRectangleHandler(Rectangle r);

  public delegate void LogDetailsCallback(string s);

  public class Demo
  {
    /// <summary>
    /// This is true between OnMouseDown and OnMouseUp, and OnMouseMove does nothing while it is
    /// false.
    /// </summary>
    private bool mDown = false;
    private bool mResize = false;
    private Target mSelectedTarget = null;
    private string mConfigPath;

    /// <summary>
    /// These hold the mouse position and the target size at the moment a resize started. The new
    /// size is the start size plus the mouse travel since then.
    /// </summary>
    Vector2D mResizeStart;
    Vector2D mSizeStart;
    /// <summary>
    /// This is the target location minus the mouse position at press time, which keeps the grab
    /// point under the cursor while dragging.
    /// </summary>
    Vector2D mSelectOffset;

    private bool mShowDragHandle = false;
    /// <summary>
    /// A small gray square kept at the selected target's bottom-right corner. A press on it resizes
    /// the target instead of moving it.
    /// </summary>
    private Target mResizeHandle = new ColoredTarget(new Point(0, 0), new Size(10, 10), Color.DarkGray, "");
    private TargetCollection mTargets = new TargetCollection();
    private Brush mBackgroundColor = new SolidBrush(Color.White);
    private bool mShowBackground;
    private Bitmap mBackground;
    private string mBackgroundFilename;

    public List<Target> Targets
    {
      get
      {
        return mTargets.Targets;
      }
      set
      {
        mTargets.Targets = value;
      }
    }

    [XmlIgnore]
    public TargetCollection TargetCollection
    {
      get
      {
        return mTargets;
      }
      set
      {
        mTargets = value;
      }
    }

    public double Test
    {
      get { return 123.0; }
      set { }
    }

    public Demo()
    {
      mResizeHandle.Visible = false;
      (mResizeHandle as ColoredTarget).DownColor = Color.LightGray;
      (mResizeHandle as ColoredTarget).FillOverColor = Color.Yellow;
    }

    /// <summary>
    /// Each layout number builds its own set of targets and then loads "background1.png". Layout 2
    /// replaces the list with a grid built from the given vectors and adds one 48 by 48 target. Any
    /// other number leaves mTargets as initialised and sets no background.
    /// </summary>
    public Demo(string path, int layout) : this()
    {
      // This must be set before any Background assignment, because the Background setter builds
      // the image path from it.
      mConfigPath = path;

      switch (layout)
      {
        case 0:
          {
            mTargets.CreateGrid();

            ImageTarget i = new ImageTarget(new Point(100, 100), "pin_red", path);
            mTargets.Targets.Add(i);

            mTargets.Targets.Add(mResizeHandle);
            mResizeHandle.Visible = false; // Not visible until something is selected

            mShowDragHandle = true;
            Background = "background1.png";
            break;
          }
        case 1:
          {
            mTargets.CreateGrid();

            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 2:
          {
            // Grid of targets
            mTargets.ClearTargets();
            mTargets.Targets = TargetCollection.CreateGrid(
                new Vector2D(8, 8), new Vector2D(3, 3), new Vector2D(2, 2),
                new Vector2D(70, 110));

            ColoredTarget t = new ColoredTarget(new Point(150, 110), new Size(48, 48), Color.Red, "T");
            mTargets.Add(t);

            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 3:
          {
            mTargets.ClearTargets();
            mTargets.Add(new ColoredTarget(new Point(40, 150), new Size(8, 8), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(100, 140), new Size(24, 24), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(160, 130), new Size(48, 48), Color.Red, "T"));

            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 4:
          {
            mTargets.ClearTargets();
            mTargets.Add(new ColoredTarget(new Point(140, 120), new Size(16, 16), Color.Red, "T"));

            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 5:
          {
            mTargets.ClearTargets();
            mTargets.Add(new ColoredTarget(new Point(40, 150), new Size(6, 6), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(100, 140), new Size(24, 24), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(160, 130), new Size(48, 48), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(120, 280), new Size(16, 16), Color.Red, "T"));

            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 6:
          {
            mTargets.ClearTargets();

            mTargets.Add(new ColoredTarget(new Point(40, 150), new Size(8, 8), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(100, 140), new Size(24, 24), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(160, 130), new Size(48, 48), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(120, 280), new Size(16, 16), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(25, 280), new Size(12, 12), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(60, 210), new Size(40, 40), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(220, 260), new Size(12, 12), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(220, 30), new Size(8, 8), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(20, 20), new Size(18, 18), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(110, 40), new Size(12, 12), Color.Red, "T"));

            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 7:
          {
            mTargets.ClearTargets();
            ColoredTarget t = new ColoredTarget(new Point(80, 150), new Size(3, 3), Color.Red, "T");
            t.BorderOverColor = Color.Yellow;
            
            mTargets.Add(t);
            mTargets.Add(new ColoredTarget(new Point(100, 140), new Size(4, 4), Color.Red, "T"));
            mTargets.Add(new ColoredTarget(new Point(140, 130), new Size(6, 6), Color.Red, "T"));
            t = new ColoredTarget(new Point(120, 135), new Size(2, 2), Color.Red, "T");
            t.BorderOverColor = Color.Yellow;
            
            mTargets.Add(t);
            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
        case 8:
          {
            mTargets.ClearTargets();
            mTargets.Add(new ColoredTarget(new Point(40, 170), new Size(8, 8), Color.Red, "T"));
            
            mTargets.Add(new ColoredTarget(new Point(80, 170), new Size(12, 12), Color.Red, "T"));

            mTargets.Add(new ColoredTarget(new Point(100, 170), new Size(24, 24), Color.Red, "T"));
            
            mTargets.Add(new ColoredTarget(new Point(160, 170), new Size(36, 36), Color.Red, "T"));
            mShowDragHandle = false;
            Background = "background1.png";
            break;
          }
      }

    }

    public bool ShowBackground
    {
      get
      {
        return mShowBackground;
      }
      set
      {
        mShowBackground = value;
      }
    }

    /// <summary>
    /// The image path is mConfigPath with the file name appended directly, so mConfigPath has to
    /// end with a path separator. A failed load shows a message and turns ShowBackground off. A
    /// successful load does not turn it on.
    /// </summary>
    public string Background
    {
      get
      {
        return mBackgroundFilename;
      }
      set
      {
        mBackgroundFilename = value;
        try
        {
          mBackground = new Bitmap(this.mConfigPath + mBackgroundFilename);
        }
        catch (Exception ex)
        {
          if (ex.InnerException != null)
            Debug.WriteLine(ex.InnerException.ToString());
          MessageBox.Show(String.Format("Couldn't set background image: {0}", ex.Message));
          ShowBackground = false;
        }
      }
    }

    /// <summary>
    /// The resize handle is tested first, so a press on it keeps the current selection. Otherwise
    /// the old selection is released and its area marked dirty, and then mTargets.Press picks the
    /// new target, if any.
    /// </summary>
    public void OnMouseDown(Object sender, MouseEventArgs e)
    {
      mDown = true;

      // Decide what to do first.  If the resize target is visible, maybe the user wants to
      // resize the object. If so, drag it.
      if (mShowDragHandle && mSelectedTarget != null && mResizeHandle.PointIn(new Point(e.X, e.Y)))
      {
        mResize = true;
        mResizeStart = new Vector2D(e.X, e.Y);
        mSizeStart = new Vector2D(mSelectedTarget.Size.Width, mSelectedTarget.Size.Height);
        mResizeHandle.Down = true;
      }
      else
      {
        mResize = false;
        if (mSelectedTarget != null)
        {
          if (mShowDragHandle)
          {
            mResizeHandle.Down = false;
            mResizeHandle.Visible = false;
            AddDirtyRectangle(mResizeHandle.Rectangle);
          }
          mSelectedTarget.Down = false;
          AddDirtyRectangle(mSelectedTarget.Rectangle);
          mSelectedTarget = null;
        }


        Target p = mTargets.Press(new Point(e.X, e.Y));

        // If we are pressing on a button, drag the button around.
        if (p != null)
        {
          mSelectedTarget = p;
          // For example, a target at (100,100) pressed at (110,105) gives an offset of (-10,-5).
          // Moving the mouse to (150,150) then puts the target at (140,145).
          mSelectOffset = new Vector2D(p.Location.X, p.Location.Y) - new Vector2D(e.X, e.Y);
          if (mShowDragHandle)
          {
            // The handle sits at location plus size, which is the target's bottom-right corner.
            mResizeHandle.Location = new Point(p.Location.X + p.Size.Width, p.Location.Y + p.Size.Height);
            mResizeHandle.Visible = true;
          }
        }
      }

    }

    /// <summary>
    /// Only the old target and handle areas are marked dirty, before they change. The new areas
    /// need no marking, because OnPaint draws every target after restoring the background.
    /// </summary>
    public void OnMouseMove(Object sender, MouseEventArgs e)
    {
      if (mDown)
      {
        if (mSelectedTarget != null)
        {
          AddDirtyRectangle(mSelectedTarget.Rectangle);
          AddDirtyRectangle(mResizeHandle.Rectangle);

          Vector2D temp;
          if (mResize)
          {
            // For example, a start size of (48,48) with the press at (200,200) and the mouse now
            // at (190,230) gives a size of (38,78). Each side is kept at 1 or more.
            temp = mSizeStart + new Vector2D(e.X, e.Y) - mResizeStart;
            temp.X = Math.Max(temp.X, 1);
            temp.Y = Math.Max(temp.Y, 1);
            mSelectedTarget.Size = new Size((int)temp.X, (int)temp.Y);
          }
          else
          {
            temp = mSelectOffset + new Vector2D(e.X, e.Y);
            mSelectedTarget.Location = new Point((int)temp.X, (int)temp.Y);
          }

          // The handle follows the bottom-right corner after either a move or a resize.
          mResizeHandle.Location = new Point(mSelectedTarget.Location.X + mSelectedTarget.Size.Width, mSelectedTarget.Location.Y + mSelectedTarget.Size.Height);
        }
      }
    }

    public void OnMouseUp(Object sender, MouseEventArgs e)
    {
      mDown = false;
    }

    /// <summary>
    /// Raised with each area the host should repaint. AddDirtyRectangle does nothing when there are
    /// no subscribers.
    /// </summary>
    public event DirtyRectangleHandler DirtyRectangleEvent;

    protected void AddDirtyRectangle(Rectangle r)
    {
      if (DirtyRectangleEvent != null)
      {
        DirtyRectangleEvent(r);
      }
    }

    protected void AddDirtyRectangle(Point a, Point b)
    {
      if (DirtyRectangleEvent != null)
      {
        // There is a situation where the button and the mouse cursor expand off the screen in the
        // direction of the origin due to the size of the mouse cursor.  The button may be at the
        // upper left edge of the screen and when we move the button away, we need to adjust the
        // dirty rectangle to take into account the size of the mouse cursor when it was in the
        // upper left part of the screen. This means we subtract from x and y and add 2 to
        // width and height (the insurance factor).
        Rectangle r = new Rectangle();
        // For example, a=(5,10) and b=(2,20) give X=1, Y=9, Width=5 and Height=12.
        r.X = Math.Min(a.X, b.X) - 1;
        r.Y = Math.Min(a.Y, b.Y) - 1;
        r.Width = Math.Max(a.X, b.X) - Math.Min(a.X, b.X) + 2;
        r.Height = Math.Max(a.Y, b.Y) - Math.Min(a.Y, b.Y) + 2;
        DirtyRectangleEvent(r);
      }
    }

    /// <summary>
    /// This empties the stack. Each popped rectangle gets the matching part of the background image
    /// copied to the same place, or a white fill. Then all targets, and the handle when it is
    /// shown, are drawn over the whole surface.
    /// </summary>
    public void OnPaint(Graphics g, Stack<Rectangle> dirtyRectangles)
    {
      while (dirtyRectangles.Count > 0)
      {
        Rectangle r = dirtyRectangles.Pop();

        if (ShowBackground)
          g.DrawImage(mBackground, r.X, r.Y, r, GraphicsUnit.Pixel);
        else
          g.FillRectangle(mBackgroundColor, r);
      }

      mTargets.Draw(g);

      if (mShowDragHandle)
        mResizeHandle.Draw(g);
    }

    /// <summary>
    /// This is a full repaint without dirty rectangles: the whole background image or white, then
    /// every target.
    /// </summary>
    public void OnPaint(Graphics g)
    {
      if (ShowBackground)
        g.DrawImage(mBackground, 0, 0);
      else
        g.Clear(Color.White);


      mTargets.Draw(g);

      if (mShowDragHandle)
        mResizeHandle.Draw(g);
    }
  }
}
