/*
 * Drives the whole program through App, checking the start-up state, a missing background image,
 * the settings dialog, saved settings, closing and the status bar. Each test disposes its App
 * before the next one runs. The technique is read from the static SquishForm.mTechnique, not from
 * an App. Tests that move or rewrite files under Shift Config put them back in a finally block, so
 * later tests see the original files.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System;
using System.Windows.Forms;
using Squish;
using Xunit;

namespace Squish.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void StartOpensTheDemoGridWithShiftAndNoMessage()
		{
			using (App app = new App())
			{
				Assert.Empty(app.Modals);
				Assert.IsType<CopyShiftTechnique>(SquishForm.mTechnique);
				// The second top-level menu holds the layout choices, and at start its Demo item
				// is the checked one.
				MenuItem demo = app.Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Demo");
				Assert.True(demo.Checked);
				// Twelve is also the count that TargetCollection.CreateGrid gives in ToolkitTests.
				Assert.Equal(12, app.Targets.Count());
			}
		}

		[Fact]
		public void StartWithoutTheBackgroundSaysSoAndPaintsWhite()
		{
			// This path is built from the base directory, so it does not depend on the working
			// directory.
			string background = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shift Config/background1.png");
			File.Move(background, background + ".away");
			try
			{
				using (App app = new App())
				{
					Assert.NotEmpty(app.Modals);
					// (120,160) falls on the background, which becomes plain white when the image
					// is missing.
					Assert.Equal(Color.FromArgb(255, 255, 255), app.Render().GetPixel(120, 160));
				}
			}
			finally
			{
				File.Move(background + ".away", background);
			}
		}

		[Fact]
		public void SettingsDialogEditsTheTechniqueAndTheProgram()
		{
			using (App app = new App())
			{
				// With the background drawn, this pixel is light grey (230,230,230) rather than
				// white.
				Assert.Equal(Color.FromArgb(230, 230, 230), app.Render().GetPixel(120, 160));
				object[] shown = null;
				// Answer handles the modal form. It gathers the object of every PropertyGrid,
				// turns the background off, and closes the form so that the Toolbar call returns.
				app.Answer = f =>
				{
					shown = f.Controls.OfType<PropertyGrid>().Select(g => g.SelectedObject).ToArray();
					shown.OfType<AppSettings>().Single().ShowBackground = false;
					f.Close();
				};
				app.Toolbar("Modify Settings");
				Assert.Contains(SquishForm.mTechnique, shown);
				Assert.Contains(app.Settings, shown);
				Assert.Equal(Color.FromArgb(255, 255, 255), app.Render().GetPixel(120, 160));
			}
		}

		[Fact]
		public void SaveWritesSettingsThatAreReadBack()
		{
			// These paths are relative to the working directory, unlike the background path above.
			string[] files = { "Shift Config/Shift.xml", "Shift Config/settings.xml" };
			using (App app = new App())
			{
				// The original file contents are kept so the finally block can write them back.
				string[] saved = files.Select(File.ReadAllText).ToArray();
				try
				{
					((ShiftTechnique)SquishForm.mTechnique).OffsetLength = 80;
					((ShiftTechnique)SquishForm.mTechnique).OffsetDirection = 90;
					app.Settings.FrameRate = 20;
					app.Toolbar("Save Settings");

					// Switching to another technique and back checks that Shift keeps the values
					// that were saved.
					app.Menu("Technique", "Press");
					app.Menu("Technique", "Shift");
					Assert.Equal(80, ((ShiftTechnique)SquishForm.mTechnique).OffsetLength, 3);
					using (App again = new App())
					{
						Assert.Equal(80, ((ShiftTechnique)SquishForm.mTechnique).OffsetLength, 3);
						Assert.Equal(90, ((ShiftTechnique)SquishForm.mTechnique).OffsetDirection, 3);
						Assert.Equal(20, again.Settings.FrameRate);
					}
				}
				finally
				{
					for (int i = 0; i < files.Length; i++)
						File.WriteAllText(files[i], saved[i]);
				}
			}
		}

		// In a domain of its own: Application.Exit also ends the next message loop of the domain.
		[Fact]
		public void CloseEndsTheProgram()
		{
			AppDomain domain = AppDomain.CreateDomain("close", null, AppDomain.CurrentDomain.SetupInformation);
			domain.DoCallBack(CloseInDomain);
			// GetData returns a boxed bool, and false means the form was hidden once Close ran.
			Assert.Equal(false, domain.GetData("visible"));
		}

		static void CloseInDomain()
		{
			using (App app = new App())
			{
				app.Toolbar("Close Application");
				// Visibility is recorded before Dispose, while the form still exists.
				AppDomain.CurrentDomain.SetData("visible", app.Form.Visible);
			}
		}

		[Fact]
		public void StatusBarShowsTheFrameRateSetAndMeasured()
		{
			using (App app = new App())
			{
				// The two 100 ms holds give the measured rate some frames to count before Render.
				app.Hold(100);
				app.Hold(100);
				app.Render();
				StatusBar bar = app.Form.Controls.OfType<StatusBar>().Single();
				// The text starts with 10, then a space and a digit.
				Assert.Matches(@"^10 \d", bar.Text);
			}
		}
}
}
