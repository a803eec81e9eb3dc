using System;
using System.Drawing;
using System.Linq;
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
				Bitmap shown = app.Render();
				app.Up(upX, upY);

				Assert.Same(small, selected);
				Assert.Equal(calloutY == 70, App.IsRedOrYellow(shown.GetPixel(120, 70)));
				Assert.Equal(calloutY == 85, App.IsRedOrYellow(shown.GetPixel(120, 85)));
			}
		}
	}
}
