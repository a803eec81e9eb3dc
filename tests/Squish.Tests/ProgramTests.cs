using System.Linq;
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
				MenuItem demo = app.Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Demo");
				Assert.True(demo.Checked);
				Assert.Equal(12, app.Targets.Count());
			}
		}
	}
}
