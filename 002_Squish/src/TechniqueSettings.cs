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
			ClientSize = new System.Drawing.Size(240, 268);
			mTechniqueGrid.Dock = DockStyle.Top;
			mTechniqueGrid.Height = 134;
			mAppGrid.Dock = DockStyle.Fill;
			mAppGrid.SelectedObject = SquishForm.Settings;
			Controls.Add(mAppGrid);
			Controls.Add(mTechniqueGrid);
		}

		public Technique TheTechnique
		{
			set { mTechniqueGrid.SelectedObject = value; }
		}
	}
}
