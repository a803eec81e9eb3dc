/*
 * Tests experiment mode and the ExperimentalFramework harness through App, whose Answer callback
 * fills in modal dialogs. One test runs a trials file from the menu to the end and reads back both
 * log files. The other two drive the harness directly, with setting callbacks that record what
 * they receive. They check the values that reach each callback, the rows written to the log, and
 * how often the complete and stopped events fire.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Experiment_Harness;
using Squish;
using Xunit;

namespace Squish.Tests
{
	public class ExperimentTests
	{
		/// <summary>Answers the start dialog with the trials file, or Cancel where it is null.</summary>
		static void StartWith(App app, string trialsFile)
		{
			// A form without a text box, such as a message box, is only closed. A form with one is
			// treated as the start dialog and is either filled and started or cancelled.
			app.Answer = f =>
			{
				TextBox file = f.Controls.OfType<TextBox>().SingleOrDefault();
				if (file == null)
					f.Close();
				else if (trialsFile == null)
					f.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
				else
				{
					file.Text = trialsFile;
					f.Controls.OfType<Button>().Single(b => b.Text == "Start").PerformClick();
				}
			};
		}

		[Fact]
		public void ExperimentRunsTheTrialsFileAndLogsARowPerTrial()
		{
			string log = "/My Documents/Shift Data/study.txt";
			using (App app = new App())
			{
				StartWith(app, "Shift Config/study.xml");
				app.Menu("Mode", "Experiment");
				Assert.Equal(new[] { "study 1.0", "" }, app.Modals);
				Assert.IsType<CopyShiftTechnique>(SquishForm.mTechnique);
				app.Key(Keys.Enter); // out of full screen, where the status bar shows the trial
				app.Render();
				Assert.EndsWith(" Shift index B:1 T:1", app.Form.Controls.OfType<StatusBar>().Single().Text);

				// The first three trials tap the target centre and the fourth taps 100 pixels
				// below it, which gives the fourth log row an Error of 2.
				for (int trial = 0; trial < 4; trial++)
				{
					app.Render();
					var start = app.Target("start").CenterF;
					app.Tap((int)start.X, (int)start.Y);
					var target = app.Target("T").CenterF;
					if (trial < 3)
						app.Tap((int)target.X, (int)target.Y);
					else
						app.Tap((int)target.X, (int)target.Y + 100);
				}
				Assert.Equal(3, app.Modals.Count);
				Assert.IsType<Technique>(SquishForm.mTechnique);
			}

			string[] lines = File.ReadAllLines(log);
			// The log can hold rows from earlier runs, so this run's rows start after the last
			// header line that begins with "Order".
			int header = System.Array.FindLastIndex(lines, l => l.StartsWith("Order\t"));
			string[] columns = lines[header].Split('\t');
			var rows = lines.Skip(header + 1).Select(l => l.Split('\t')).ToList();
			Assert.Equal(4, rows.Count);
			// Columns are looked up by their header names, not by fixed positions.
			int error = System.Array.IndexOf(columns, "Error");
			int condition = System.Array.IndexOf(columns, "Condition");
			Assert.Equal(new[] { "0", "0", "0", "2" }, rows.Select(r => r[error]));
			Assert.Equal(new[] { "Shift", "Shift", "Press", "Press" }, rows.Select(r => r[condition]));

			string[] details = File.ReadAllLines("/My Documents/Shift Data/study_details.txt");
			Assert.StartsWith("TimeStamp\tInputPosition\t", details.Last(l => l.Contains("InputPosition")));
		}

		/// <summary>
		/// Wraps the fragment in a Trials root, writes it to a new temp file and returns the path.
		/// An empty fragment gives a file with no trials.
		/// </summary>
		static string TrialsFile(string xml)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "<Trials>" + xml + "</Trials>");
			return path;
		}

		[Fact]
		public void HarnessHandsOnlyNamedValuesAndEndsOnce()
		{
			using (App app = new App())
			{
				var calls = new List<string>();
				int completed = 0;
				var framework = new ExperimentalFramework("rules", () => { calls.Add("go"); return true; }, "1");
				framework.AddSetting(new Setting("A", v => { calls.Add("A" + v); return true; }, "int"));
				framework.AddSetting(new Setting("B", v => { calls.Add("B" + v); return true; }, "int"));
				framework.OnExperimentComplete += () => completed++;
				string prefix = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "rules");
				framework.SetLoggingParam(prefix, "Data");

				// The first trial sets A to 1 and B to 2. The second sets only A, to 3.
				StartWith(app, TrialsFile("<t><A param='1'/><B param='2'/></t><t><A param='3'/></t>"));
				app.Answering(() => framework.ShowStartDialog(app.Form));
				framework.LogString("first");
				framework.StepExperiment();
				framework.LogString("second");
				framework.StepExperiment();
				framework.LogString("none");
				framework.StepExperiment();

				// Each setting callback gets only the values named in its trial, and the go
				// callback runs after them. The third step goes past the last trial, so it runs
				// nothing.
				Assert.Equal(new[] { "A1", "B2", "go", "A3", "go" }, calls);
				Assert.Equal(1, completed);
				// The header holds the setting names and then "Data". A trial without B leaves
				// that column empty, and "none" is never logged because it comes after the last
				// trial.
				Assert.Equal(new[] { "A\tB\tData", "1\t2\tfirst", "3\t\tsecond" }, File.ReadAllLines(prefix + ".txt"));
			}
		}

		[Fact]
		public void HarnessStopsOnCancelUnreadableEmptyOrRefused()
		{
			using (App app = new App())
			{
				var reasons = new List<string>();
				int goes = 0;
				var framework = new ExperimentalFramework("rules", () => { goes++; return true; }, "1");
				framework.AddSetting(new Setting("A", v => v != "bad", "int"));
				framework.OnExperimentStopped += reason => reasons.Add(reason);

				// The four starts fail in turn: cancelled, a file that does not exist, a file with
				// no trials, and a file whose second trial A refuses. Each failure raises
				// OnExperimentStopped once.
				foreach (string file in new[] { null, "missing.xml", TrialsFile(""), TrialsFile("<t><A param='1'/></t><t><A param='bad'/></t>") })
				{
					StartWith(app, file);
					app.Answering(() => framework.ShowStartDialog(app.Form));
				}
				// Stepping after all four failed starts must not run the go callback again, so
				// goes stays at 1.
				framework.StepExperiment();

				Assert.Equal(1, goes);
				Assert.Equal(4, reasons.Count);
				Assert.Contains("refused", reasons[3]);
			}
		}
	}
}
