/*
 * Drives the program through the App test harness, which sends menu commands, taps and drags and
 * then checks hit tests and pixels of the rendered bitmap.
 */
using System.Drawing;
using System.Linq;
using ELVIVIA;
using Squish;
using Xunit;

namespace Squish.Tests
{
	public class DemoTests
	{
		[Fact]
		public void EachLayoutShowsItsTargets()
		{
			using (App app = new App())
			{
				// counts[i] is the expected number of targets in layout i, and the length of the
				// array sets how many layouts are tried.
				int[] counts = { 14, 12, 10, 3, 1, 4, 10, 4, 4 };
				for (int layout = 0; layout < counts.Length; layout++)
				{
					app.Menu("Mode", "Layout", layout.ToString());
					Assert.Equal(counts[layout], app.Targets.Count());
					// Uses the target named "T" where there is one, or else the first target.
					Target shown = app.Target("T") ?? app.Targets.First();
					Assert.True(App.IsRedOrYellow(app.Render().GetPixel((int)shown.CenterF.X, (int)shown.CenterF.Y)));
				}
				// Switching layouts must not raise any modal dialog.
				Assert.Empty(app.Modals);
			}
		}

		// Layout 0 has the pin at (100,100) and a 48 by 48 target at (176,16) whose corner handle
		// appears once it is selected; a drag that starts on the handle resizes the target.
		[Fact]
		public void LayoutZeroShowsThePinAndResizesByTheHandle()
		{
			using (App app = new App())
			{
				app.Menu("Technique", "Press");
				app.Menu("Mode", "Layout", "0");
				Assert.IsType<ImageTarget>(Target.HitTest(app.Targets.Targets, new Point(108, 112)));
				Assert.Equal(Color.FromArgb(200, 0, 0), app.Render().GetPixel(108, 112));

				Target target = Target.HitTest(app.Targets.Targets, new Point(200, 40));
				// This first tap selects the target, so its handle exists before the hit test at
				// (228,68).
				app.Tap(200, 40);
				Target handle = Target.HitTest(app.Targets.Targets, new Point(228, 68));
				Assert.Equal(new Size(10, 10), handle.Size);
				app.Tap(228, 68);
				app.Down(230, 70);
				app.Move(220, 90);
				app.Up(220, 90);
				// The drag from (230,70) to (220,90) moves by (-10,+20), so 48 by 48 becomes 38 by
				// 68, and the handle follows the new corner.
				Assert.Equal(new Size(38, 68), target.Size);
				Assert.Equal(new Point(176 + 38, 16 + 68), handle.Location);
			}
		}
	}
}
