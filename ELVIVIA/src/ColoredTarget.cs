/*
 * Draws a rectangular target whose fill and border colors depend on its current state (Up, Down,
 * Over or Disabled). Each state has its own brush and pen, stored in two dictionaries. A color
 * setter replaces one entry and then re-picks the current pair, and OnStateChange re-picks the
 * pair when the state changes. Construct must add every dictionary key before any color setter
 * runs, because the setters index the dictionaries directly. A Transparent color stores null, so
 * Draw skips that fill or border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ELVIVIA
{
  public class ColoredTarget : Target
  {
    /// <summary>
    /// These point at entries in mFills and mLines for the current state and are not owned on their
    /// own. Dispose releases the objects through the dictionaries instead.
    /// </summary>
    private Pen mCurrentBorder = null;
    private Brush mCurrentFill = null;

    protected override void OnStateChange(Target.TargetState oldState, Target.TargetState newState)
    {
      SetCurrentColor();
    }

    private void SetCurrentColor()
    {
      this.mCurrentFill = mFills[this.mState];
      this.mCurrentBorder = mLines[this.mState];
    }

    /// <summary>
    /// Construct adds every TargetState key. SetFillColor, SetLineColor and SetCurrentColor read
    /// entries by key, so a key that was never added would throw.
    /// </summary>
    private Dictionary<Target.TargetState, SolidBrush> mFills = new Dictionary<Target.TargetState, SolidBrush>();
    private Dictionary<Target.TargetState, Pen> mLines = new Dictionary<Target.TargetState, Pen>();
    private bool mAlreadyDisposed = false;

    public ColoredTarget()
      : base()
    {

    }

    /// <summary>
    /// Construct sets red defaults first, and the lines below override some of them. For example,
    /// the Over border ends up black instead of the red that Construct set.
    /// </summary>
    public ColoredTarget(Point location, Size size, Color fillcolor, String name)
    {
      Construct();

      Location = location;
      Size = size;
      BackColor = fillcolor;
      BorderColor = Color.Black;
      DownLineColor = Color.Black;
      FillOverColor = Color.Yellow;
      BorderOverColor = Color.Black;
      Name = name;
    }

    protected override void Construct()
    {
      mFills[TargetState.Up] = null;
      mFills[TargetState.Down] = null;
      mFills[TargetState.Over] = null;
      mFills[TargetState.Disabled] = null;
      mLines[TargetState.Up] = null;
      mLines[TargetState.Down] = null;
      mLines[TargetState.Over] = null;
      mLines[TargetState.Disabled] = null;

      FillOverColor = Color.Yellow;
      BorderOverColor = Color.Red;
      FillDisabledColor = Color.White;
      BorderDisabledColor = Color.Red;
      DownColor = Color.LightYellow;
      DownLineColor = Color.Red;
      BorderColor = Color.Red;
      BackColor = Color.Red; // We have to select a fill color. BackColor is the fill color in the 'Up' state.
    }

    /// <summary>
    /// The current fill is cleared first because the old brush is about to be disposed and may be
    /// the one mCurrentFill points at. SetCurrentColor then picks the new brush, which only changes
    /// the visible fill if s is the current state.
    /// </summary>
    private void SetFillColor(TargetState s, Color c)
    {
      this.mCurrentFill = null;

      if (mFills[s] != null)
        mFills[s].Dispose();

      if (c != Color.Transparent)
        mFills[s] = new SolidBrush(c);
      else
        mFills[s] = null;
      SetCurrentColor();
    }

    private void SetLineColor(TargetState s, Color c)
    {
      this.mCurrentBorder = null;

      if (mLines[s] != null)
        mLines[s].Dispose();

      if (c != Color.Transparent)
        mLines[s] = new Pen(c);
      else
        mLines[s] = null;
      SetCurrentColor();
    }

    public Color BackColor
    {
      set
      {
        SetFillColor(TargetState.Up, value);
      }
    }

    public Color DownColor
    {
      set
      {
        SetFillColor(TargetState.Down, value);
      }
    }

    public Color DownLineColor
    {
      set
      {
        SetLineColor(TargetState.Down, value);
      }
    }

    public Color BorderColor
    {
      set
      {
        SetLineColor(TargetState.Up, value);
      }
    }

    public Color BorderOverColor
    {
      set
      {
        SetLineColor(TargetState.Over, value);
      }
    }

    public Color FillOverColor
    {
      set
      {
        SetFillColor(TargetState.Over, value);
      }
    }

    public Color FillDisabledColor
    {
      set
      {
        SetFillColor(TargetState.Disabled, value);
      }
    }

    public Color BorderDisabledColor
    {
      set
      {
        SetLineColor(TargetState.Disabled, value);
      }
    }

    /// <summary>
    /// The fill covers mRect and the border is drawn on mRectLine. Nothing is drawn while mVisible
    /// is false.
    /// </summary>
    public override void Draw(Graphics g)
    {
      if (mVisible)
      {
        if (mCurrentFill != null)
          g.FillRectangle(this.mCurrentFill, mRect);
        if (mCurrentBorder != null)
        {
          g.DrawRectangle(mCurrentBorder, mRectLine);
        }
      }
    }

    /// <summary>
    /// The flag makes any later call return at once. The current pen and brush are nulled first
    /// because they point at objects the loops dispose.
    /// </summary>
    protected override void Dispose(bool isDisposing)
    {
      if (mAlreadyDisposed)
        return;
      if (isDisposing)
      {
        mCurrentFill = null;
        mCurrentBorder = null;
        foreach (SolidBrush b in mFills.Values)
          if (b != null)
            b.Dispose();
        foreach (Pen p in mLines.Values)
          if (p != null)
            p.Dispose();
      }
      mAlreadyDisposed = true;
      base.Dispose();
    }
  }
}
