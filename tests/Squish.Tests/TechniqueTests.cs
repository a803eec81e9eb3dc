using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using ELVIVIA;
using Squish;
using Xunit;

namespace Squish.Tests
{
	public class TechniqueTests
	{
		// Layout 1 has a 6 by 6 target centred at (120,120), and nothing at (120,70), (120,85) or
		// (120,170). The Shift family's callout shows that target 50 px higher, the bubble 35 px.
		[Theory]
		[InlineData("Press", typeof(Technique), 120, 120, 120, 120, 0)]
		[InlineData("Offset", typeof(OffsetTechnique), 120, 170, 120, 170, 0)]
		[InlineData("SimpleShift", typeof(ShiftTechnique), 113, 118, 120, 120, 70)]
		[InlineData("BubbleShift", typeof(BubbleShiftTechnique), 113, 118, 120, 120, 85)]
		[InlineData("Shift", typeof(CopyShiftTechnique), 113, 118, 120, 120, 70)]
		[InlineData("Precision Shift", typeof(PrecisionShiftTechnique), 113, 118, 120, 120, 70)]
		public void EachTechniqueSelectsTheTargetUnderItsCursor(string menu, Type type, int downX, int downY, int upX, int upY, int calloutY)
		{
			using (App app = new App())
			{
				app.Menu("Technique", menu);
				Assert.Equal(type, SquishForm.mTechnique.GetType());
				Target small = Target.HitTest(app.Targets.Targets, new Point(120, 120));
				Target selected = null;
				SquishForm.mTechnique.MouseDownEvent += delegate { selected = app.Targets.FirstOrDefault(t => t.Down); };

				app.Down(downX, downY);
				app.Hold(100);
				app.Move(upX, upY);
				app.Hold(100);
				app.Render();
				Bitmap shown = app.Paint();
				app.Up(upX, upY);

				Assert.Same(small, selected);
				Assert.Equal(calloutY == 70, App.IsRedOrYellow(shown.GetPixel(120, 70)));
				Assert.Equal(calloutY == 85, App.IsRedOrYellow(shown.GetPixel(120, 85)));
				Assert.False(App.IsRedOrYellow(shown.GetPixel(120, 20))); // not shifted twice
				Bitmap after = app.Paint();
				Assert.False(App.IsRedOrYellow(after.GetPixel(120, 70)) || App.IsRedOrYellow(after.GetPixel(120, 85)));
			}
		}

		/// <summary>Whether the target at (x,y) shows 50 px higher.</summary>
		static bool ShiftedView(App app, int x, int y)
		{
			return App.IsRedOrYellow(app.Render().GetPixel(x, y - 50));
		}

		// SimpleShift draws the whole view 50 px higher once escalated. Layout 1 has a 6 by 6
		// target at (120,120) and a 48 by 48 one at (40,200), with nothing 50 px above either.
		[Fact]
		public void EscalationFollowsTheMethod()
		{
			using (App app = new App())
			{
				app.Menu("Technique", "SimpleShift");
				ShiftTechnique shift = (ShiftTechnique)SquishForm.mTechnique;
				app.Settings.AllowDragging = false; // a touch at the last lift point would drag

				shift.EscalationMethod = ShiftTechnique.EscalationMethods.Immediate;
				app.Down(120, 120);
				Assert.True(ShiftedView(app, 120, 120));
				app.Up(120, 120);

				shift.EscalationMethod = ShiftTechnique.EscalationMethods.Dwell;
				app.Down(120, 120);
				app.Hold(100);
				Assert.False(ShiftedView(app, 120, 120));
				app.Hold(300);
				Assert.True(ShiftedView(app, 120, 120));
				app.Up(120, 120);

				shift.EscalationMethod = ShiftTechnique.EscalationMethods.Gesture;
				app.Down(120, 115);
				app.Hold(400);
				Assert.False(ShiftedView(app, 120, 120));
				app.Move(120, 135);
				Assert.True(ShiftedView(app, 120, 120));
				app.Up(120, 135);

				// AmbiguityUnderFinger: at once for a target smaller than the finger, after a dwell
				// for a larger one.
				shift.EscalationMethod = ShiftTechnique.EscalationMethods.AmbiguityUnderFinger;
				app.Down(40, 200);
				app.Hold(100);
				Assert.False(ShiftedView(app, 40, 200));
				app.Hold(1000);
				Assert.True(ShiftedView(app, 40, 200));
				app.Up(40, 200);
				app.Down(120, 120);
				app.Hold(100);
				Assert.True(ShiftedView(app, 120, 120));
				app.Up(120, 120);
			}
		}

		// The callout, 35 px in radius, stays on the screen and clear of the finger: above it in
		// the middle, beside it at the top, sideways at the left and right edges.
		[Theory]
		[InlineData(120, 200)]
		[InlineData(120, 40)]
		[InlineData(225, 40)]
		[InlineData(120, 10)]
		[InlineData(10, 200)]
		[InlineData(230, 200)]
		public void ShiftCalloutKeepsClearOfTheEdges(int x, int y)
		{
			using (App app = new App())
			{
				CopyShiftTechnique shift = (CopyShiftTechnique)SquishForm.mTechnique;
				shift.EscalationMethod = ShiftTechnique.EscalationMethods.Immediate;
				app.Down(x, y);
				app.Render();
				float cx = x + shift.AdjustedOffset.X;
				float cy = y + shift.AdjustedOffset.Y;
				Assert.InRange(cx, 35, 240 - 35);
				Assert.InRange(cy, 35, 320 - 35);
				Assert.True(shift.AdjustedOffset.GetLength() >= 49.9f);
			}
		}

		// A lift opens the drag window at its point: a touch near it within DragTimeOut drags the
		// target there, which Demo layout 0 moves.
		[Fact]
		public void TouchNearTheLastLiftDragsTheTarget()
		{
			using (App app = new App())
			{
				app.Menu("Technique", "Press");
				app.Menu("Mode", "Layout", "0");
				Target target = Target.HitTest(app.Targets.Targets, new Point(120, 120));
				app.Tap(120, 120);
				app.Down(125, 120);
				app.Move(145, 150);
				app.Up(145, 150);
				Assert.Equal(new Point(117 + 20, 117 + 30), target.Location);

				app.Tap(60, 60);
				Thread.Sleep(2100);
				app.Down(60, 60);
				app.Move(80, 80);
				app.Up(80, 80);
				Assert.Equal(new Point(137, 147), target.Location);
			}
		}
	}
}
