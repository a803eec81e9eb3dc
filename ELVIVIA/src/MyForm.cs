/*
 * Switches a form into and out of full-screen view by hiding its menu, border, control box, status
 * bars and toolbar, and later putting them back. The previous border style, menu and toolbar are
 * kept in static fields. So a call with true must come before the call with false, and only one
 * form can be switched at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELVIVIA
{
  public class MyForm
  {
    private static FormBorderStyle mFormBorderStyle;
    private static MainMenu mMainMenu;
    private static int mHeight;
    private static ToolBar mToolBar;

    public static void FullScreen(Form f, Boolean t)
    {
      if (t == true)
      {
        f.WindowState = FormWindowState.Maximized;
        mFormBorderStyle = f.FormBorderStyle;
        f.FormBorderStyle = FormBorderStyle.None;
        f.ControlBox = false;
        mMainMenu = f.Menu;
        f.Menu = null;
        foreach (Control c in f.Controls)
        {
          if (c is StatusBar)
          {
            c.Visible = false;
          }
          if (c is ToolBar)
          {
            // If there are several toolbars, the last one found is the one removed and later
            // restored.
            mToolBar = c as ToolBar;
          }
        }
        // The toolbar is removed after the loop so that f.Controls is not changed while it is
        // being enumerated.
        f.Controls.Remove(mToolBar);
      }
      else
      {
        f.WindowState = FormWindowState.Normal;
        f.FormBorderStyle = mFormBorderStyle;
        f.ControlBox = true;
        f.Menu = mMainMenu;
        foreach (Control c in f.Controls)
        {
          if (c is StatusBar)
          {
            c.Visible = true;
          }
        }
        f.Controls.Add(mToolBar);
      }
    }    
  }
}
