/*
 * Runs a target-selection form in three modes: Demo hands mouse input and painting to a Demo
 * object, Practice Trials shows a start button and then a target in one of eight directions, and
 * Experiment builds each trial from values the ExperimentalFramework passes to the setting
 * callbacks. The active technique is loaded by name from an XML file in mConfigPath and shares the
 * target collection with the form. Its MouseDown, MouseMove and MouseUp events are what reach the
 * handlers here; the form's own mouse events go to Settings. A release on the start button enables
 * the targets, and the next release scores the selection and either builds a new practice task or
 * ends the experiment trial. All drawing goes to a back buffer, either in full after RedrawAll or
 * only in the dirty rectangles that are pushed from several places and drained on each paint.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ELVIVIA;
using System.Xml.Serialization;
using Sharp3D.Math.Core;
using System.Diagnostics;
using System.IO;
using Experiment_Harness;

namespace Squish
{
	public class SquishForm: ExperimentForm
	{
        /// <summary>
        /// Static, and replaced on every ChooseTechnique call, which also subscribes this form's
        /// handlers to the new object's events.
        /// </summary>
        public static Technique mTechnique;
        /// <summary>
        /// While true, the next OnPaint redraws everything instead of only the dirty rectangles;
        /// RedrawAll sets it and OnPaint clears it after drawing.
        /// </summary>
        static private bool mFirstPaint = true;
        private static bool mFullScreen = false;

		/// <summary>
		/// ChooseTechnique points this dialog at each newly loaded technique, so it has to exist
		/// before the first ChooseTechnique call in the constructor.
		/// </summary>
		private TechniqueSettings mTechniqueSettings;
        public static AppSettings Settings;
        private static Demo mDemoApp;

		/// <summary>
		/// Relative to the working directory, and every file name is appended to it directly, so
		/// the trailing slash is needed: "Offset" becomes "Shift Config/Offset.xml".
		/// </summary>
		public static string mConfigPath = @"Shift Config/";

		private Pen mPen = new Pen(Color.Black);
		private Pen mPen2 = new Pen(Color.Red);
        
        
        private Rectangle mCursorRect = new Rectangle( 0, 0, 10, 10 );

        private TargetCollection mTargetConfig = new TargetCollection();
		/// <summary>
		/// Set by the experiment callbacks. StartTrial uses mTargetSize as an index into
		/// TargetSizes, so only 0 to 7 give a task.
		/// </summary>
		protected int mTargetSize;
		protected string mDirection;
		protected int mFingerOrder;
		protected string mFinger;
		protected string mAdapt;
		/// <summary>
		/// Practice-mode index into TargetSizes. Every read goes through % TargetSizes.Length, so
		/// Down can raise it past 7: 9 % 8 = 1 selects the 3 by 3 size.
		/// </summary>
		private int mTargetSizeNum = 0;
        private int mTaskDirectionNum = 0;
		
		private Bitmap mBackBuffer;
		private Bitmap mBackground;

        private string mTechniqueName;

        /// <summary>
        /// Target sizes passed to the target collection's Create. SetUpTask draws a circle around
        /// any target narrower than 6, which here means the first two sizes.
        /// </summary>
        private Vector2F[] TargetSizes = { new Vector2F( 1, 1 ), 
											 new Vector2F( 3, 3 ), 
											 new Vector2F( 6, 6 ), 
											 new Vector2F( 12, 12 ), 
											 new Vector2F( 18, 18 ), 
											 new Vector2F( 24, 24 ), 
											 new Vector2F( 48, 48 ), 
											 new Vector2F( 96, 96 ) };
  
        /// <summary>
        /// The arrow keys cycle through this order, practice trials pick from it at random, and
        /// SetUpTask turns each name into a unit direction.
        /// </summary>
        private string[] TaskDirections = { "N", "S", "E", "W", "NW", "NE", "SW", "SE" };

        private Pen mCirclePen1;
        private Pen mCirclePen2;
        private Target mStartButton;
        /// <summary>
        /// True between SetUpTask and a release on the start button. OnMouseUp uses it to tell the
        /// start phase from the target phase.
        /// </summary>
        private bool mWaitForStartButtonClick = true;
        /// <summary>
        /// Field initializers run before the constructor body, so these paths are built from the
        /// static mConfigPath before any settings are loaded.
        /// </summary>
        private Sound mClickUpSound = new Sound( mConfigPath + "clickup.wav" );
        private Sound mErrorSound = new Sound( mConfigPath + "error.wav" );
        private Sound mNotifySound = new Sound(mConfigPath + "notify.wav");
        private ApplicationMode mAppMode = ApplicationMode.Demo;
        private Brush mBackgroundColor = new SolidBrush(Color.White);

        /// <summary>
        /// Rectangles that need their background redrawn. UpdateDirtyRectangle pushes them for the
        /// technique, the demo and SetUpTask, and OnPaint empties the stack after every paint.
        /// </summary>
        private Stack<Rectangle> mDirtyRectangles = new Stack<Rectangle>();
        /// <summary>
        /// With mCircleRadius 6 and a target center of (100,50), mCircle2 starts at (94,44) and is
        /// 13 wide, and mCircle1 starts at (93,43) and is 15 wide, so the two form rings one pixel
        /// apart.
        /// </summary>
        private Rectangle mCircle1 = new Rectangle(0, 0, 15, 15);
        private Rectangle mCircle2 = new Rectangle(0, 0, 13, 13);
        private int mCircleRadius = 6;
        private bool mCircleShow = false;
        /// <summary>
        /// The start button's center is placed this far from the target's center, on the side
        /// opposite the task direction.
        /// </summary>
        private float mStartButtonDistance = 120;
        /// <summary>
        /// Starts as null, so the first StartTrial loads a technique as soon as a condition has
        /// been set.
        /// </summary>
        private string mLastCondition = null;
        /// <summary>
        /// Demo layout number. The Layout menu items set it to 0 through 8.
        /// </summary>
        private int mLayout = 1; 

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButtonSettings;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolBarButton toolBarButtonSave;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItemExperiment;
        private System.Windows.Forms.MenuItem menuItemTrials;
        private System.Windows.Forms.MenuItem menuItemDemo;
        private System.Windows.Forms.ToolBarButton toolBarButtonClose;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuItem14;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuItem18;
        private System.ComponentModel.IContainer components = null;

        private enum ApplicationMode
        {
            Demo = 0,
            Experiment = 1,
            Trials = 2,
        }

		/// <summary>
		/// The steps run in a fixed order. Settings must exist before the background fallback reads
		/// Settings.DisplaySize and before ChooseTechnique reads Settings.DefaultTechnique.
		/// mTechniqueSettings must be created before ChooseTechnique assigns to it. A technique
		/// must exist before SetUpDemo or SetUpTask touches mTechnique.
		/// </summary>
		public SquishForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Load the users settings
            System.IO.FileStream fs = null;
            try
            {
                // FileMode.Open throws when settings.xml is missing; the catch below reports it
                // and falls back to default settings.
                fs = new FileStream(mConfigPath + "settings.xml", FileMode.Open);
                XmlSerializer serializer = null;
                serializer = new XmlSerializer(typeof(AppSettings));
                Settings = (AppSettings)serializer.Deserialize(fs);
                fs.Close();
            }
            catch (Exception exc)
            {
                // XmlSerializer reports bad XML as an exception whose InnerException holds the
                // detail, so that detail is written to the debug output.
                if (exc.InnerException != null)
                    System.Diagnostics.Debug.WriteLine(exc.InnerException.ToString());
                MessageBox.Show(string.Format("Couldn't load app settings: {0}", exc.Message));
                if (fs != null)
                    fs.Close();
                Settings = new AppSettings();
            }

            // Load the background
            try
            {
                mBackground = new Bitmap(mConfigPath + "background1.png");
            }
            catch (Exception exc)
            {
                if (exc.InnerException != null)
                    System.Diagnostics.Debug.WriteLine(exc.InnerException.ToString());
                MessageBox.Show(string.Format("Couldn't set background image: {0}", exc.Message));
                Settings.ShowBackground = false;
                // The blank bitmap only sets the back buffer size, because ShowBackground was just
                // turned off and OnPaint then clears to white instead of drawing it.
                mBackground = new Bitmap(Settings.DisplaySize.Width, Settings.DisplaySize.Height);
            }

			// The back buffer matches the background in size. OnPaint draws everything into it and
			// copies it to the window with a single DrawImage.
			mBackBuffer = new Bitmap( mBackground.Width, mBackground.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb );

			this.MouseMove += new MouseEventHandler( Settings.OnMove );
			this.MouseDown += new MouseEventHandler( Settings.OnDown );
			this.MouseUp += new MouseEventHandler( Settings.OnUp );
            // Each timer tick invalidates the form, so Settings' timer sets the repaint rate.
            Settings.mTimer.Tick += new EventHandler( OnTick );

            mTechniqueSettings = new TechniqueSettings( this );
            ChooseTechnique( Settings.DefaultTechnique );

            // mAppMode starts as Demo, so the constructor always ends up in SetUpDemo here.
            switch (mAppMode)
            {
                case ApplicationMode.Demo: SetUpDemo(mLayout); break;
                case ApplicationMode.Experiment: break;
                case ApplicationMode.Trials: SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length], "N"); break;
            }

            SetModeMenuItems();
        }

        /// <summary>
        /// Callback for the TargetSizeNum setting. int.Parse throws on text that isn't an integer,
        /// and every value it parses is accepted, including ones outside 0 to 7.
        /// </summary>
        private bool SetTargetSizeNum(string str)
        {
            mTargetSize = int.Parse(str);
            return true;
        }

        private bool SetDirection(string str)
        {
            mDirection = str;
            return true;
        }

        /// <summary>
        /// Callback for the FingerOrder setting; the value is parsed the same way as TargetSizeNum.
        /// </summary>
        private bool SetFingerOrder(string str)
        {
            mFingerOrder = int.Parse(str);
            return true;
        }

        private bool SetFinger(string str)
        {
            mFinger = str;
            return true;
        }

        /// <summary>
        /// Callback for the Adapt setting, applied only when the current technique is a
        /// ShiftTechnique or a subclass of it. "1" clears the learnt adaption and turns adaption
        /// on. "-1" clears it and turns adaption off. Any other value, such as "0", turns adaption
        /// off but keeps what was learnt.
        /// </summary>
        private bool SetAdapt(string str)
        {
            mAdapt = str;

            if (mTechnique is ShiftTechnique)
            {
                if (mAdapt == "1")
                {
                    (mTechnique as ShiftTechnique).ClearInputPointAdaption();
                    (mTechnique as ShiftTechnique).AdaptInputPoint = true;
                }
                else if (mAdapt == "-1")
                {
                    (mTechnique as ShiftTechnique).ClearInputPointAdaption(); 
                    (mTechnique as ShiftTechnique).AdaptInputPoint = false;
                }
                else
                {
                    (mTechnique as ShiftTechnique).AdaptInputPoint = false;
                }
            }

            return true;
        }


		/// <summary>
		/// Reached through the technique's MouseDownEvent. In Demo mode the press goes to the demo;
		/// otherwise the shared target collection handles it at the same point.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			Debug.WriteLine( "OnMouseDown", "SquishForm" );

			Point pt = new Point( e.X, e.Y );
			if (mAppMode == ApplicationMode.Demo)
			{
				if (mDemoApp != null)
					mDemoApp.OnMouseDown(sender, e);
			}
			else
			{
				mTechnique.Targets.Press( pt );
			}
        }

        /// <summary>
        /// Reached through the technique's MouseMoveEvent, and dispatched the same way as
        /// OnMouseDown.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
			Point pt = new Point( e.X, e.Y );
			if (mAppMode == ApplicationMode.Demo)
			{
				if (mDemoApp != null)
					mDemoApp.OnMouseMove(sender, e);
			}
			else
			{
				mTechnique.Targets.OnMouseMove( pt );
			}
        }

		/// <summary>
		/// Scores a release. In Demo mode the release goes to the demo, and a hit on its targets
		/// plays the click sound while a miss plays the error sound. In the other two modes the
		/// first release has to land on the start button. A release on nothing plays the error
		/// sound, and a release on any other target does nothing. The next release counts as a hit
		/// when the target is named "T", a wrong-target miss on any other target, and a full miss
		/// on empty space.
		/// </summary>
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			Debug.WriteLine( "OnMouseUp", "SquishForm" );

			Point pt = new Point( e.X, e.Y );
            if (mAppMode == ApplicationMode.Demo)
            {
				if (mDemoApp != null)
					mDemoApp.OnMouseUp(sender, e);

                Target hit = mTechnique.Targets.PressOff(pt);
                if (hit == null)
                {
                    mErrorSound.Play();
                    Debug.WriteLine("Miss Start Button");
                }
                else
                {
                    Debug.WriteLine("Hit Start Button");
                    mClickUpSound.Play();
                }
            }
            else if (mAppMode == ApplicationMode.Trials)
            {
                Target hit = mTechnique.Targets.PressOff(pt);

                if (mWaitForStartButtonClick)
                {
                    if (hit == null)
                    {
                        mErrorSound.Play();
                        Debug.WriteLine("Miss Start Button");
                    }
                    else if (hit == mStartButton)
                    {
                        Debug.WriteLine("Hit Start Button");
                        mClickUpSound.Play();

                        // The targets stay disabled from SetUpTask until this point, so nothing
                        // but the start button can be selected before it.
                        foreach (Target tgt in mTechnique.Targets)
                        {
                            tgt.Enabled = true;
                        }
                        mStartButton.Visible = false;
                        // The start button's area is marked dirty so the next paint erases it.
                        UpdateDirtyRectangle(mStartButton.Rectangle);

                        mWaitForStartButtonClick = false;
                    }
                }
                else
                {
                    if (hit == null)
                    {
                        mErrorSound.Play();
                        Debug.WriteLine("Target Miss All Targets");
                    }
                    else if (hit.Name == "T")
                    {
                        mClickUpSound.Play();
                        Debug.WriteLine("Target Hit");
                    }
                    else
                    {
                        Debug.WriteLine("Target Miss, Hit Wrong Target");
                        mErrorSound.Play();
                    }
                    // Next has an exclusive upper bound, so this yields 0 to 7. The new practice
                    // task keeps the current size and takes a random direction.
                    Random rndDirection = new Random();
                    SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length], TaskDirections[rndDirection.Next(0, TaskDirections.Length)]);
                }

                Settings.ClearEventQueue();
            }
            else
            {
                Target hit = mTechnique.Targets.PressOff(pt);
                if (mWaitForStartButtonClick)
                {
                    if (hit == null)
                    {
                        mErrorSound.Play();
                        Debug.WriteLine("Miss Start Button");
                    }
                    else if (hit == mStartButton)
                    {
                        Debug.WriteLine("Hit Start Button");
                        mClickUpSound.Play();

                        // The trial is only started in the log when a framework exists. The
                        // release point and the start button's center are recorded as the trial's
                        // start.
                        if (mFramework != null)
                        {
                            ExperimentForm.Log.StartTrial();
                            if (ExperimentForm.Log != null)
                            {
                                (ExperimentForm.Log as MyLogger).PointStart = pt;
                                (ExperimentForm.Log as MyLogger).StartTarget = ELVIVIA.Sharp3D.Vector2FToPoint(hit.CenterF);
                            }
                        }

                        foreach (Target tgt in mTechnique.Targets)
                        {
                            tgt.Enabled = true;
                        }
                        mStartButton.Visible = false;
                        UpdateDirtyRectangle(mStartButton.Rectangle);

                        mWaitForStartButtonClick = false;
                    }
                }
                else
                {
                    // Error code 2 means no target was hit, 1 a target other than "T", and 0 the
                    // target "T".
                    if (hit == null)
                    {
                        mErrorSound.Play();
                        Debug.WriteLine("Target Miss All Targets");
                        if (ExperimentForm.Log != null)
                            (ExperimentForm.Log as MyLogger).Error = 2;
                    }
                    else if (hit.Name == "T")
                    {
                        mClickUpSound.Play();
                        Debug.WriteLine("Target Hit");
                        if (ExperimentForm.Log != null)
                            (ExperimentForm.Log as MyLogger).Error = 0;
                    }
                    else
                    {
                        Debug.WriteLine("Target Miss, Hit Wrong Target");
                        mErrorSound.Play();
                        if (ExperimentForm.Log != null)
                            (ExperimentForm.Log as MyLogger).Error = 1;
                    }
                    // The trial ends after the second release whether it was a hit or a miss.
                    EndTrial();
                }
            }

            // Every release, in any mode, finishes by clearing Settings' event queue.
            Settings.ClearEventQueue();
		}

        /// <summary>
        /// Grows the area by one pixel on each side, so (10,10,64,64) becomes (9,9,66,66) and an
        /// outline drawn on the edge is repainted too. Rectangle is a struct, so the caller's value
        /// is left unchanged.
        /// </summary>
        private void UpdateDirtyRectangle(Rectangle r)
        {
            r.X -= 1;
            r.Y -= 1;
            r.Width += 2;
            r.Height += 2;
            mDirtyRectangles.Push(r);
        }

        public void OnTick(object sender, EventArgs e)
        {
            Invalidate();
        }

		/// <summary>
		/// Only sets the flag and doesn't invalidate. The full redraw happens on the next paint,
		/// which the timer triggers.
		/// </summary>
		public static void RedrawAll()
        {
            mFirstPaint = true;
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole window from the back buffer, so the default
        /// erase would only add a blank frame.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {            
        }

		protected override void OnPaint(PaintEventArgs e)
		{
            Graphics g = Graphics.FromImage(mBackBuffer);
            #region Divided up into Demo and not Demo
			if (mAppMode == ApplicationMode.Demo)
			{
				// Demo mode assumes mDemoApp is set. The demo gets the dirty stack only once the
				// first full paint is done and dirty rectangles are turned on.
				if (Settings.UseDirtyRectangles && !mFirstPaint)
					mDemoApp.OnPaint(g, mDirtyRectangles);
				else
					mDemoApp.OnPaint(g);
			}
			else
			{
				#region Clean Background
				// Clear the background
				if (Settings.UseDirtyRectangles && !mFirstPaint)
				{
					// Draw only the dirty rectangles
					while (mDirtyRectangles.Count > 0)
					{
						// This DrawImage overload copies the part of the background under ClipRect
						// to the same position, so only that area is restored.
						Rectangle ClipRect = mDirtyRectangles.Pop();
						if (Settings.ShowBackground)
							g.DrawImage(mBackground, ClipRect.X, ClipRect.Y,
								ClipRect, GraphicsUnit.Pixel);
						else
							g.FillRectangle(mBackgroundColor, ClipRect);
					}
				}
				else
				{
					// Draw the full background
					if (Settings.ShowBackground)
						g.DrawImage(mBackground, 0, 0);
					else
						g.Clear(Color.White);
				}
				#endregion

				// Targets and the small-target circles go on top of the restored background.
				mTargetConfig.Draw(g);
				if (mCircleShow)
				{
					g.DrawEllipse(mCirclePen1, mCircle1);
					g.DrawEllipse(mCirclePen2, mCircle2);
				}
            }
            #endregion
			// The stack is cleared in both branches, so rectangles the demo didn't use are dropped
			// instead of being carried into the next frame.
			mDirtyRectangles.Clear();
			// The technique draws last, over the targets, and also gets the back buffer bitmap.
			mTechnique.Draw(g, mBackBuffer);

            g.Dispose();

            e.Graphics.DrawImage(mBackBuffer, 0, 0);

			// The flag is cleared only after a full paint has run, so a RedrawAll between paints
			// still gets its full redraw.
			if (mFirstPaint)
			{
				mFirstPaint = false;
			}

			if (statusBar1.Visible)
			{
				// The format ".#" gives at most one decimal and no leading zero: 29.94 shows as
				// "29.9", and 0.46 shows as ".5".
				statusBar1.Text = string.Format("{0} {1:.#}", Settings.FrameRate, Settings.ActualFrameRate);
				if (mFramework != null)
				{
					statusBar1.Text += string.Format(" {0} {1} B:{2} T:{3}",
						mCondition, mFinger, mBlock, mTrial);
				}
			}
        }

		#region Keyboard Handling
        /// <summary>
        /// KeyPreview is set, so the form gets these keys first. The arrow keys rebuild the task
        /// through SetUpTask in any mode, and Enter toggles full screen.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                Debug.WriteLine("UP");
                // Up wraps below zero to the last size: 0 becomes -1, which is then set to 7.
                mTargetSizeNum--;
                if (mTargetSizeNum < 0)
                    mTargetSizeNum = TargetSizes.Length - 1;

                SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length],
                    TaskDirections[mTaskDirectionNum % TaskDirections.Length]);
            }
            if (e.KeyCode == Keys.Down)
            {
                Debug.WriteLine("DOWN");
                // Down doesn't wrap here; the modulo in each SetUpTask call maps 8 back to size 0.
                mTargetSizeNum++;

                SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length],
                    TaskDirections[mTaskDirectionNum % TaskDirections.Length]);
            }
            if (e.KeyCode == Keys.Left)
            {
                Debug.WriteLine("LEFT");
                // Left wraps from 0 to 7 the same way Up does, while Right relies on the modulo.
                mTaskDirectionNum--;
                if (mTaskDirectionNum < 0)
                    mTaskDirectionNum = TaskDirections.Length - 1;

                SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length],
                    TaskDirections[mTaskDirectionNum % TaskDirections.Length]);
            }
            if (e.KeyCode == Keys.Right)
            {
                Debug.WriteLine("RIGHT");
                mTaskDirectionNum++;

                SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length],
                    TaskDirections[mTaskDirectionNum % TaskDirections.Length]);
            }
            if (e.KeyCode == Keys.Enter)
            {
                Debug.WriteLine("ENTER");
                mFullScreen = !mFullScreen;
                MyForm.FullScreen(this, mFullScreen);
            }
        }

        private void OnKeyUp( object sender, KeyEventArgs e )
        {
        }

        // The arrow keys belong to OnKeyDown, not to moving the focus between controls
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning false for every key also keeps Enter and Escape from acting as dialog
            // keys, so they reach OnKeyDown too.
            return false;
        }
		#endregion

		/// <summary>
		/// Closing the settings dialog hands focus back to the form. In Demo mode the demo takes
		/// the possibly changed background choice and the whole window is redrawn.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.toolBarButtonSettings)
			{
                mTechniqueSettings.ShowDialog();
                this.Focus();
                Debug.WriteLine( "Dialog Close" );
                if (mAppMode == ApplicationMode.Demo && mDemoApp != null)
                {
                    mDemoApp.ShowBackground = Settings.ShowBackground;
                    RedrawAll();
                }
            }
			else if(e.Button == this.toolBarButtonSave)
			{
                Debug.WriteLine( "Type: " + mTechnique.GetType().Name );
                SaveSettings();
			}
			else if(e.Button == this.toolBarButtonClose)
			{
				System.Windows.Forms.Application.Exit();
			}
		}

        /// <summary>
        /// The names passed by these handlers must match the cases in ChooseTechnique and
        /// SaveSettings and the names of the XML files in mConfigPath.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            ChooseTechnique("Press");
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            ChooseTechnique("Offset");
        }

        private void menuItem4_Click(object sender, EventArgs e)
        {
            ChooseTechnique("SimpleShift");
        }

        private void menuItem7_Click(object sender, EventArgs e)
        {
            ChooseTechnique("ExplicitShift");
        }

        private void menuItem9_Click(object sender, EventArgs e)
        {
            ChooseTechnique("BubbleShift");
        }

        private void menuItem11_Click(object sender, EventArgs e)
        {
            ChooseTechnique("Shift");
        }

        private void menuItem6_Click(object sender, EventArgs e)
        {
            ChooseTechnique("PrecisionShift");
        }

        /// <summary>
        /// Loads the named technique from mConfigPath + name + ".xml", so "Shift" reads "Shift
        /// Config/Shift.xml" as a CopyShiftTechnique. If that fails, it creates a default object of
        /// the same type. It then connects the events, targets and log callback, and records the
        /// name so the next start loads it again.
        /// </summary>
        private void ChooseTechnique(string s)
        {
			mTechniqueName = s;
            System.IO.FileStream fs = null;
            try
            {
                fs = new FileStream(mConfigPath + s + ".xml", FileMode.Open);
                XmlSerializer serializer = null;
                // Each name has to be read with the same type that SaveSettings writes it with.
                // Both switches share this mapping, and SimpleShift and ExplicitShift both use
                // ShiftTechnique.
                switch (mTechniqueName)
                {
                    case "SimpleShift":
                        serializer = new XmlSerializer(typeof(ShiftTechnique));
                        mTechnique = (ShiftTechnique)serializer.Deserialize(fs);
                        break;
                    case "ExplicitShift":
                        serializer = new XmlSerializer(typeof(ShiftTechnique));
                        mTechnique = (ShiftTechnique)serializer.Deserialize(fs);
                        break;
                    case "BubbleShift":
                        serializer = new XmlSerializer(typeof(BubbleShiftTechnique));
                        mTechnique = (BubbleShiftTechnique)serializer.Deserialize(fs);
                        break;
                    case "Shift":
                        serializer = new XmlSerializer(typeof(CopyShiftTechnique));
                        mTechnique = (CopyShiftTechnique)serializer.Deserialize(fs);
                        break;
                    case "PrecisionShift":
                        serializer = new XmlSerializer(typeof(PrecisionShiftTechnique));
                        mTechnique = (PrecisionShiftTechnique)serializer.Deserialize(fs);
                        break;
                    case "Offset":
                        serializer = new XmlSerializer(typeof(OffsetTechnique));
                        mTechnique = (OffsetTechnique)serializer.Deserialize(fs);
                        break;
                    // Any name not listed, including "Press", loads a plain Technique.
                    case "Press": // Press
                    default:
                        serializer = new XmlSerializer(typeof(Technique));
                        mTechnique = (Technique)serializer.Deserialize(fs);
                        break;

                }
                fs.Close();
            }
            catch (Exception exc)
            {
                if (exc.InnerException != null)
                    System.Diagnostics.Debug.WriteLine(exc.InnerException.ToString());
                MessageBox.Show(string.Format("Couldn't load settings for {0}: {1}", mTechniqueName, exc.Message));
                // If failed, just create a default technique
                if ( fs != null )
                    fs.Close();
                switch (mTechniqueName)
                {
                    case "SimpleShift":
                        mTechnique = new ShiftTechnique();
                        break;
                    case "ExplicitShift":
                        mTechnique = new ShiftTechnique();
                        break;
                    case "BubbleShift":
                        mTechnique = new BubbleShiftTechnique();
                        break;
                    case "Shift":
                        mTechnique = new CopyShiftTechnique();
                        break;
                    case "PrecisionShift":
                        mTechnique = new PrecisionShiftTechnique();
                        break;
                    case "Offset":
                        mTechnique = new OffsetTechnique();
                        break;
                    case "Press": 
                    default:
                        mTechnique = new Technique();
                        break;
                }
            }

            // These subscriptions are what send the technique's mouse events to this form's
            // handlers and its dirty areas to the paint stack.
            mTechnique.DirtyRectangleEvent += new DirtyRectangleHandler(UpdateDirtyRectangle);
            mTechnique.MouseDownEvent += new MouseEventHandler(this.OnMouseDown);
            mTechnique.MouseMoveEvent += new MouseEventHandler(this.OnMouseMove);
            mTechnique.MouseUpEvent += new MouseEventHandler(this.OnMouseUp);
            
            // In Demo mode the technique works on the demo's targets. During the constructor
            // mDemoApp is still null, so SetUpDemo assigns them later. In the other modes it
            // shares mTargetConfig with OnPaint.
            if (mAppMode == ApplicationMode.Demo)
            {
                if (mDemoApp != null)
                    mTechnique.Targets = mDemoApp.TargetCollection;
            }
            else
            {
                mTechnique.Targets = mTargetConfig;
            }

            mTechnique.mLogDetailsCallback = LogDetails;

            // Storing the name means SaveSettings writes the last chosen technique as the default
            // for the next start.
            Settings.DefaultTechnique = mTechniqueName;

            mTechniqueSettings.TheTechnique = mTechnique;

            RedrawAll();
        }
        
        /// <summary>
        /// Runs two independent steps: a failure while saving the technique doesn't stop the app
        /// settings from being saved. StreamWriter overwrites each file.
        /// </summary>
        public void SaveSettings()
        {
            // First - save the Technique Settings
            System.IO.TextWriter tw = null;
            try
            {
                tw = new StreamWriter( mConfigPath + mTechniqueName + ".xml" );
                XmlSerializer serializer = null;
                switch (mTechniqueName)
                {
                    case "SimpleShift":
                        serializer = new XmlSerializer(typeof(ShiftTechnique));
                        break;
                    case "ExplicitShift":
                        serializer = new XmlSerializer(typeof(ShiftTechnique));
                        break;
                    case "BubbleShift":
                        serializer = new XmlSerializer(typeof(BubbleShiftTechnique));
                        break;
                    case "Shift":
                        serializer = new XmlSerializer(typeof(CopyShiftTechnique));
                        break;
                    case "PrecisionShift":
                        serializer = new XmlSerializer(typeof(PrecisionShiftTechnique));
                        break;
                    case "Offset":
                        serializer = new XmlSerializer(typeof(OffsetTechnique));
                        break;
                    case "Press":
                    default:
                        serializer = new XmlSerializer(typeof(Technique));
                        break;
                }
                serializer.Serialize(tw, mTechnique);
                tw.Close();
            }
            catch (Exception exc)
            {
                if (exc.InnerException != null)
                    System.Diagnostics.Debug.WriteLine(exc.InnerException.ToString());
                MessageBox.Show(string.Format("Couldn't save settings for {0}: {1}", mTechniqueName, exc.Message));
                if ( tw != null )
                    tw.Close();
            }

            // Second - save the App settings
            try
            {
                tw = new StreamWriter(mConfigPath + "settings.xml");
                XmlSerializer serializer = null;
                serializer = new XmlSerializer(typeof(AppSettings));
                serializer.Serialize(tw, Settings);
                tw.Close();
            }
            catch (Exception exc)
            {
                if (exc.InnerException != null)
                    System.Diagnostics.Debug.WriteLine(exc.InnerException.ToString());
                MessageBox.Show(string.Format("Couldn't save app settings: {0}", exc.Message));
                if (tw != null)
                    tw.Close();
            }
        }

        /// <summary>
        /// The condition string is used as a technique name, so the technique is reloaded only when
        /// the condition changes from one trial to the next. The task's size comes from
        /// TargetSizes[mTargetSize]. The target "T"'s center and size are then stored in the log.
        /// </summary>
        protected override void StartTrial()
        {
			System.Diagnostics.Debug.WriteLine("StartTrial");

			if (mLastCondition != mCondition)
			{
				ChooseTechnique(mCondition);
				mLastCondition = mCondition;
			}

			SetUpTask(TargetSizes[mTargetSize], mDirection);
			(ExperimentForm.Log as MyLogger).TargetLoc =
				ELVIVIA.Sharp3D.Vector2FToPoint(mTechnique.Targets.GetTargetByName("T").CenterF);
			(ExperimentForm.Log as MyLogger).TargetSize =
				mTechnique.Targets.GetTargetByName("T").Size;
		}

		/// <summary>
		/// Builds a new Demo for the layout on every call. Its targets are bound to the technique
		/// only when the form is in Demo mode.
		/// </summary>
		public void SetUpDemo(int layout)
		{
			mDemoApp = new Demo(mConfigPath, layout);
            mDemoApp.DirtyRectangleEvent += new DirtyRectangleHandler(UpdateDirtyRectangle);
			mDemoApp.ShowBackground = Settings.ShowBackground;
            if (mTechnique != null && mAppMode == ApplicationMode.Demo)
            {
                mTechnique.Targets = mDemoApp.TargetCollection;
            }
			RedrawAll();
		}

		/// <summary>
		/// Marks the old targets and the circle dirty, then builds the targets for the given size
		/// and direction with all of them disabled. It then places the start button 120 units from
		/// the target "T", on the side opposite the direction.
		/// </summary>
		private void SetUpTask(Vector2F size, string direction)
		{
			#region Clean Screen
			// Remove all existing targets
			if (mTechnique.Targets.Targets != null)
			{
				foreach (Target oldTarget in mTechnique.Targets)
				{
					UpdateDirtyRectangle(oldTarget.Rectangle);
				}
			}

			if (mCircleShow)
			{
				// Only the outer circle is marked dirty, because it encloses the inner one and the
				// dirty rectangle adds another pixel on each side.
				UpdateDirtyRectangle(mCircle1);
			}
			#endregion

			#region Get Target Vector
			Vector2F VecDistTask;
			switch (direction)
			{
				case "N":
					VecDistTask = new Vector2F(0, -1);
					break;
				case "S":
					VecDistTask = new Vector2F(0, 1);
					break;
				case "W":
					VecDistTask = new Vector2F(-1, 0);
					break;
				case "E":
					VecDistTask = new Vector2F(1, 0);
					break;
				case "NW":
					VecDistTask = new Vector2F(-1, -1);
					break;
				case "NE":
					VecDistTask = new Vector2F(1, -1);
					break;
				case "SW":
					VecDistTask = new Vector2F(-1, 1);
					break;
				case "SE":
					VecDistTask = new Vector2F(1, 1);
					break;
				default:
					VecDistTask = new Vector2F(0, -1);
					break;
			}
			// Normalizing gives the diagonals the same distance as the axes. For "NE", (1,-1)
			// becomes about (0.707,-0.707), and multiplied by 120 that is about (84.9,-84.9).
			VecDistTask.Normalize();
			VecDistTask = VecDistTask * mStartButtonDistance;
			#endregion

			// Set up the target configuration and starting button
			// (the start button is reused, so it is taken out before Create disposes the old targets)
			if (mStartButton != null)
				mTechnique.Targets.Remove(mStartButton);
			// The shared start button was taken out above, so the new collection holds only the
			// targets Create builds until it is added back below.
			mTechnique.Targets.Create(size, VecDistTask, direction);
			mTargetConfig = mTechnique.Targets;

			// Disable all the targets
			foreach (Target tg in mTechnique.Targets)
			{
				tg.Enabled = false;
			}

			// The start button is built once, as a red 64 by 64 target named "start", and reused
			// for every task.
			if (mStartButton == null)
			{
				ColoredTarget startButton = new ColoredTarget();
				startButton.BackColor = Color.Red;
				startButton.Size = new Size(64, 64);
				startButton.Name = "start";
				mStartButton = startButton;
			}
			// The layout has to contain a target named "T" that is a ColoredTarget, because t is
			// used without a null check.
			Target t1 = mTargetConfig.GetTargetByName("T");
            ColoredTarget t = t1 as ColoredTarget;
			t.BorderOverColor = Color.Yellow;


			// For narrow targets the circles are centered on CenterF, truncated to whole pixels,
			// and offset by mCircleRadius.
			if (t.Size.Width < 6)
			{
				if (mCirclePen1 == null)
				{
					mCirclePen1 = new Pen(Color.Red);
					mCirclePen2 = new Pen(Color.Red);
				}
				mCircle2.X = (int)t.CenterF.X - mCircleRadius;
				mCircle1.X = (int)t.CenterF.X - mCircleRadius - 1;
				mCircle2.Y = (int)t.CenterF.Y - mCircleRadius;
				mCircle1.Y = (int)t.CenterF.Y - mCircleRadius - 1;

				mCircleShow = true;
			}
			else
			{
				mCircleShow = false;
			}

			// Integer halves are used here: a target at (190,90) that is 3 wide and 3 high gives a
			// center of (191,91).
			Vector2F t1pos = new Vector2F(t1.Location.X + t1.Size.Width / 2, t1.Location.Y + t1.Size.Height / 2);
			Vector2F VecStart;

			VecStart = t1pos - VecDistTask;

			// Example with a center of (200,100) and direction NE: VecStart is about
			// (115.1,184.9). Subtracting half of the 64-wide button gives 83.1 and 152.9, which
			// the int casts truncate to (83,152).
			mStartButton.Location = new Point((int)(VecStart.X - mStartButton.Size.Width / 2), (int)(VecStart.Y - mStartButton.Size.Height / 2));

			mStartButton.Enabled = true;
			mStartButton.Visible = true;
			// The start button is the one enabled and visible member of the collection until
			// OnMouseUp enables the rest.
			mTechnique.Targets.Add(mStartButton);

			mWaitForStartButtonClick = true;
		}

		/// <summary>
		/// Accepts every condition string; StartTrial later uses it as a technique name.
		/// </summary>
		protected override bool SetCondition(string str)
		{
			mCondition = str;
			return true;
		}

		/// <summary>
		/// The log's trial is closed before the base class ends the trial.
		/// </summary>
		protected override void EndTrial()
		{
			System.Diagnostics.Debug.WriteLine("EndTrial");
			ExperimentForm.Log.EndTrial();
			base.EndTrial();
		}

		/// <summary>
		/// The framework and its log are set up only on the first choice of Experiment.
		/// StepExperiment matches each setting name to an element name in a trials file. Rows of
		/// the data log list the setting values in the order they are added here. The start dialog
		/// is modal, and the form goes full screen after it closes, even when it was cancelled.
		/// </summary>
		private void menuItemExperiment_Click(object sender, EventArgs e)
		{
			mDemoApp = null;
			mAppMode = ApplicationMode.Experiment;

			if (mFramework == null)
			{
				ExperimentForm.Log = new MyLogger();

				InitializeFramework("/My Documents/Shift Data/", "study");
				mFramework.AddSetting(new Setting("TargetSizeNum", new CallbackFunction(SetTargetSizeNum), "int"));
				mFramework.AddSetting(new Setting("Direction", new CallbackFunction(SetDirection), "string"));
				mFramework.AddSetting(new Setting("FingerOrder", new CallbackFunction(SetFingerOrder), "int"));
				mFramework.AddSetting(new Setting("Finger", new CallbackFunction(SetFinger), "string"));
				mFramework.AddSetting(new Setting("Adapt", new CallbackFunction(SetAdapt), "bool"));

				mFramework.ShowStartDialog(this);
			}

			SetModeMenuItems();
			mFullScreen = true;
			MyForm.FullScreen(this, true);
		}

        /// <summary>
        /// Practice starts with the current size and the "N" direction.
        /// </summary>
        private void menuItemTrials_Click(object sender, EventArgs e)
        {
            RedrawAll();
            mDemoApp = null;
            mAppMode = ApplicationMode.Trials;
            SetUpTask(TargetSizes[mTargetSizeNum % TargetSizes.Length], "N");
            SetModeMenuItems();
        }

        private void menuItemDemo_Click(object sender, EventArgs e)
        {
            mAppMode = ApplicationMode.Demo;
			SetUpDemo(mLayout);
            SetModeMenuItems();
        }

		/// <summary>
		/// Unchecks all three mode items and then checks the one for the current mode.
		/// </summary>
		private void SetModeMenuItems()
		{
            menuItemDemo.Checked = false;
            menuItemExperiment.Checked = false;
            menuItemTrials.Checked = false;
			switch (mAppMode)
			{
				case ApplicationMode.Demo: menuItemDemo.Checked = true; break;
				case ApplicationMode.Experiment: menuItemExperiment.Checked = true; break;
				case ApplicationMode.Trials: menuItemTrials.Checked = true; break;
			}
		}

        private void button1_Click(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Bound to the technique's mLogDetailsCallback. Lines go to the framework's details log,
		/// and are dropped while no framework exists.
		/// </summary>
		public void LogDetails(string s)
		{
			if (mFramework == null) return;

			mFramework.LogDetails(s);
		}

        /// <summary>
        /// The notify sound plays for messages that start with '!' and are longer than one
        /// character, so "!" alone stays silent.
        /// </summary>
        protected override void Message()
        {
			if ((mMessageBox != null) && (mMessageBox.Length > 1))
			{
				if (mMessageBox[ 0 ] == '!')
				{
					mNotifySound.Play();
				}
			}
			
			base.Message();
        }

        private void SquishForm_Deactivate(object sender, EventArgs e)
        {
            Debug.WriteLine(string.Format("SquishForm_Deactivate: {0} {1}", sender.ToString(), e.ToString()));
        }

        private void SquishForm_Closed(object sender, EventArgs e)
        {
            
        }

        private void SquishForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Each Layout item stores its number and rebuilds the demo, even outside Demo mode, where
        /// SetUpDemo replaces mDemoApp without binding its targets.
        /// </summary>
        private void menuItem10_Click(object sender, EventArgs e)
        {
            mLayout = 0;
            SetUpDemo(mLayout);
        }

        private void menuItem8_Click(object sender, EventArgs e)
        {
            mLayout = 1;
            SetUpDemo(mLayout);
        }

        private void menuItem12_Click(object sender, EventArgs e)
        {
            mLayout = 2;
            SetUpDemo(mLayout);
        }

        private void menuItem13_Click(object sender, EventArgs e)
        {
            mLayout = 3;
            SetUpDemo(mLayout);
        }

        private void menuItem14_Click(object sender, EventArgs e)
        {
            mLayout = 4;
            SetUpDemo(mLayout);
        }

        private void menuItem15_Click(object sender, EventArgs e)
        {
            mLayout = 5;
            SetUpDemo(mLayout);
        }

        private void menuItem16_Click(object sender, EventArgs e)
        {
            mLayout = 6;
            SetUpDemo(mLayout);
        }

        private void menuItem17_Click(object sender, EventArgs e)
        {
            mLayout = 7;
            SetUpDemo(mLayout);
        }

        private void menuItem18_Click(object sender, EventArgs e)
        {
            mLayout = 8;
            SetUpDemo(mLayout);
        }
                    
		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null unless a designer component assigns it, so this check guards
			// the Dispose call.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
			
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SquishForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemExperiment = new System.Windows.Forms.MenuItem();
            this.menuItemTrials = new System.Windows.Forms.MenuItem();
            this.menuItemDemo = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonSettings = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSave = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonClose = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem5);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.menuItem4);
            this.menuItem1.MenuItems.Add(this.menuItem9);
            this.menuItem1.MenuItems.Add(this.menuItem11);
            this.menuItem1.MenuItems.Add(this.menuItem6);
            this.menuItem1.Text = "Technique";
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Press";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Offset";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "SimpleShift";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Text = "BubbleShift";
            this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Text = "Shift";
            this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Precision Shift";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.MenuItems.Add(this.menuItemExperiment);
            this.menuItem5.MenuItems.Add(this.menuItemTrials);
            this.menuItem5.MenuItems.Add(this.menuItemDemo);
            this.menuItem5.MenuItems.Add(this.menuItem7);
            this.menuItem5.Text = "Mode";
            // 
            // menuItemExperiment
            // 
            this.menuItemExperiment.Text = "Experiment";
            this.menuItemExperiment.Click += new System.EventHandler(this.menuItemExperiment_Click);
            // 
            // menuItemTrials
            // 
            this.menuItemTrials.Text = "Practice Trials";
            this.menuItemTrials.Click += new System.EventHandler(this.menuItemTrials_Click);
            // 
            // menuItemDemo
            // 
            this.menuItemDemo.Text = "Demo";
            this.menuItemDemo.Click += new System.EventHandler(this.menuItemDemo_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.MenuItems.Add(this.menuItem10);
            this.menuItem7.MenuItems.Add(this.menuItem8);
            this.menuItem7.MenuItems.Add(this.menuItem12);
            this.menuItem7.MenuItems.Add(this.menuItem13);
            this.menuItem7.MenuItems.Add(this.menuItem14);
            this.menuItem7.MenuItems.Add(this.menuItem15);
            this.menuItem7.MenuItems.Add(this.menuItem16);
            this.menuItem7.MenuItems.Add(this.menuItem17);
            this.menuItem7.MenuItems.Add(this.menuItem18);
            this.menuItem7.Text = "Layout";
            // 
            // menuItem10
            // 
            this.menuItem10.Text = "0";
            this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "1";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Text = "2";
            this.menuItem12.Click += new System.EventHandler(this.menuItem12_Click);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 246);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(240, 22);
            this.statusBar1.Text = "statusBar1";
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.Add(this.toolBarButtonSettings);
            this.toolBar1.Buttons.Add(this.toolBarButtonSave);
            this.toolBar1.Buttons.Add(this.toolBarButtonClose);
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonSettings
            // 
            this.toolBarButtonSettings.ImageIndex = 0;
            this.toolBarButtonSettings.Tag = "Settings";
            this.toolBarButtonSettings.ToolTipText = "Modify Settings";
            // 
            // toolBarButtonSave
            // 
            this.toolBarButtonSave.ImageIndex = 2;
            this.toolBarButtonSave.ToolTipText = "Save Settings";
            // 
            // toolBarButtonClose
            // 
            this.toolBarButtonClose.ImageIndex = 1;
            this.toolBarButtonClose.ToolTipText = "Close Application";
            // 
            // imageList1
            // 
            this.imageList1.Images.Clear();
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            // 
            // menuItem13
            // 
            this.menuItem13.Text = "3";
            this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Text = "4";
            this.menuItem14.Click += new System.EventHandler(this.menuItem14_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Text = "5";
            this.menuItem15.Click += new System.EventHandler(this.menuItem15_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Text = "6";
            this.menuItem16.Click += new System.EventHandler(this.menuItem16_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Text = "7";
            this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
            // 
            // menuItem18
            // 
            this.menuItem18.Text = "8";
            this.menuItem18.Click += new System.EventHandler(this.menuItem18_Click);
            // 
            // SquishForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.statusBar1);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "SquishForm";
            this.Text = "Squish";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.Closed += new System.EventHandler(this.SquishForm_Closed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Deactivate += new System.EventHandler(this.SquishForm_Deactivate);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SquishForm_Closing);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
	}



}
