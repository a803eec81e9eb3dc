using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELVIVIA;
using Squish;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Squish.Tests
{
	/// <summary>
	/// Drives SquishForm the way a user does: its menus and toolbar, the touch input through
	/// SquishForm.Settings and its timer tick, and its painting. Modal forms that open meanwhile are
	/// answered by a timer that runs in their message loop.
	/// </summary>
	public class App : IDisposable
	{
		public SquishForm Form;
		public AppSettings Settings;
		public List<string> Modals = new List<string>();
		public Action<Form> Answer = f => f.Close();

		public App()
		{
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			// What a fresh start of the program holds in its statics.
			typeof(SquishForm).GetField("mFullScreen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			ExperimentForm.Log = null;
			Answering(() => Form = new SquishForm());
			Settings = SquishForm.Settings;
			Form.Show();
		}

		public void Dispose()
		{
			Settings.mTimer.Enabled = false;
			Form.Dispose();
		}

		public void Answering(Action action)
		{
			var answered = new HashSet<Form>();
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
					if (f.Modal && f.Visible && answered.Add(f))
					{
						Modals.Add(f.Text);
						Answer(f);
					}
			};
			timer.Start();
			try { action(); }
			finally { timer.Dispose(); }
		}

		public void Menu(params string[] path)
		{
			Menu items = Form.Menu;
			MenuItem item = null;
			foreach (string text in path)
				items = item = items.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);
			Answering(item.PerformClick);
		}

		public void Toolbar(string toolTip)
		{
			ToolBar bar = Form.Controls.OfType<ToolBar>().Single();
			ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().Single(b => b.ToolTipText == toolTip);
			MethodInfo click = typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance);
			Answering(() => click.Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(button) }));
		}

		/// <summary>A key press on the focused control, routed as the message loop routes it.</summary>
		public void Key(Keys key)
		{
			Control focused = Form.ActiveControl ?? Form;
			Message down = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
			if (!focused.PreProcessMessage(ref down))
				typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(focused, new object[] { down });
		}

		static MouseEventArgs At(int x, int y)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		}

		public void Tick()
		{
			Answering(() => Settings.OnTick(null, EventArgs.Empty));
		}

		public void Down(int x, int y) { Settings.OnDown(Form, At(x, y)); Tick(); }
		public void Move(int x, int y) { Settings.OnMove(Form, At(x, y)); Tick(); }
		public void Up(int x, int y) { Settings.OnUp(Form, At(x, y)); Tick(); }
		public void Tap(int x, int y) { Down(x, y); Up(x, y); }

		/// <summary>Holds the touch still for the given time, ticking as the frame timer does.</summary>
		public void Hold(int milliseconds)
		{
			Thread.Sleep(milliseconds);
			Tick();
		}

		public TargetCollection Targets { get { return SquishForm.mTechnique.Targets; } }

		public Target Target(string name)
		{
			return Targets.GetTargetByName(name);
		}

		/// <summary>A full repaint of the form, as the program's first paint does.</summary>
		public Bitmap Render()
		{
			SquishForm.RedrawAll();
			return Paint();
		}

		/// <summary>A repaint as each frame brings, of what changed only.</summary>
		public Bitmap Paint()
		{
			Bitmap bmp = new Bitmap(240, 320);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				MethodInfo paint = typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance);
				paint.Invoke(Form, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 240, 320)) });
			}
			return bmp;
		}

		public static bool IsRedOrYellow(Color c)
		{
			return c.R > 200 && c.B < 100;
		}
	}
}
