/*
 * Builds an owned settings window with two property grids: the upper one edits whatever technique
 * is passed in through TheTechnique, the lower one edits SquishForm.Settings. Its Close button
 * returns OK and is also the cancel button, so Escape closes the window too.
 */
using System.Windows.Forms;

namespace Squish
{
	/// <summary>
	/// Shows and edits the settings of the current technique and of the program.
	/// </summary>
	public class TechniqueSettings : Form
	{
		private PropertyGrid mTechniqueGrid = new PropertyGrid();
		private PropertyGrid mAppGrid = new PropertyGrid();

		public TechniqueSettings(Form owner)
		{
			Owner = owner;
			Text = "Settings";
			ClientSize = new System.Drawing.Size(240, 300);
			foreach (PropertyGrid grid in new PropertyGrid[] { mTechniqueGrid, mAppGrid })
			{
				grid.HelpVisible = false;
				grid.ToolbarVisible = false;
			}
			mTechniqueGrid.Dock = DockStyle.Top;
			mTechniqueGrid.Height = 150;
			mAppGrid.Dock = DockStyle.Fill;
			mAppGrid.SelectedObject = SquishForm.Settings;
			Button close = new Button();
			close.Text = "Close";
			close.Dock = DockStyle.Bottom;
			close.DialogResult = DialogResult.OK;
			CancelButton = close;
			// The Fill grid is added first, so WinForms docks it last and it takes only the space
			// left by the top grid and the button.
			Controls.Add(mAppGrid);
			Controls.Add(mTechniqueGrid);
			Controls.Add(close);
		}

		public Technique TheTechnique
		{
			set { mTechniqueGrid.SelectedObject = value; }
		}
	}
}
