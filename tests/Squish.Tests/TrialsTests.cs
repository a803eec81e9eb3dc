/*
 * Tests the practice-trial mode. Tapping the start button hides it and enables target T. A hit or
 * a miss on T then leads to a new T for the next task. Arrow keys change the target size and the
 * start direction, and Enter toggles the menu and toolbar for a full-screen view.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELVIVIA;
using Xunit;

namespace Squish.Tests
{
	public class TrialsTests
	{
		[Fact]
		public void PracticeTrialsGoFromStartButtonToTargetToTheNextTask()
		{
			using (App app = new App())
			{
				app.Settings.AllowDragging = false; // taps may fall near the last lift point
				app.Menu("Mode", "Practice Trials");
				for (int task = 0; task < 2; task++)
				{
					Target start = app.Target("start");
					Target target = app.Target("T");
					Assert.True(start.Visible && start.Enabled);
					Assert.False(target.Enabled);
					// A practice task starts at the smallest size, 1 by 1.
					Assert.Equal(new Size(1, 1), target.Size);
					app.Tap((int)start.CenterF.X, (int)start.CenterF.Y);
					Assert.False(start.Visible);
					Assert.True(target.Enabled);

					// A hit, then a miss: each leads to the next task.
					if (task == 0)
						app.Tap((int)target.CenterF.X, (int)target.CenterF.Y);
					else
						app.Tap(5, 5);
					app.Render();
					// After Render, T is a new Target object, which shows that the next task has
					// begun.
					Assert.NotSame(target, app.Target("T"));
				}
			}
		}

		[Fact]
		public void KeysChangeSizeDirectionAndFullScreen()
		{
			using (App app = new App())
			{
				app.Menu("Mode", "Practice Trials");
				// Down makes T larger and Up makes it smaller again, so the size steps 1 → 3 → 1.
				app.Key(Keys.Down);
				Assert.Equal(new Size(3, 3), app.Target("T").Size);
				app.Key(Keys.Up);
				Assert.Equal(new Size(1, 1), app.Target("T").Size);
				// N: the start button below the target; S: above it.
				Assert.True(app.Target("start").CenterF.Y > app.Target("T").CenterF.Y);
				app.Key(Keys.Right);
				Assert.True(app.Target("start").CenterF.Y < app.Target("T").CenterF.Y);

				// The menu object is kept so the test can check that the second Enter brings back
				// the same one.
				Menu menu = app.Form.Menu;
				app.Key(Keys.Enter);
				Assert.Null(app.Form.Menu);
				Assert.Empty(app.Form.Controls.OfType<ToolBar>());
				app.Key(Keys.Enter);
				Assert.Same(menu, app.Form.Menu);
				Assert.Single(app.Form.Controls.OfType<ToolBar>());
			}
		}
	}
}
