/*
 * The experiment harness. A trials file holds, under its root, one element per trial, and in each
 * trial one element per setting, named as the setting, with the value in its param attribute (the
 * form GenerateTrials.WriteParam writes). StepExperiment hands each value of the next trial to the
 * callback of its setting and then calls the GoFunction. Rows of the data log begin with the
 * current trial's setting values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ELVIVIA;

namespace Experiment_Harness
{
	public delegate bool GoFunction();
	public delegate bool CallbackFunction(string value);
	public delegate void ExperimentComplete();
	public delegate void ExperimentStopped(string reason);

	public class Setting
	{
		public string Name;
		public CallbackFunction Callback;
		public string Type;

		public Setting(string name, CallbackFunction callback, string type)
		{
			Name = name;
			Callback = callback;
			Type = type;
		}
	}

	public class ExperimentalFramework
	{
		private string mExperimentName;
		private string mVersion;
		private GoFunction mGo;
		private List<Setting> mSettings = new List<Setting>();
		private List<XmlElement> mTrials = new List<XmlElement>();
		private int mTrialIndex = -1;
		private string mDataLog;
		private string mDetailsLog;
		private string mHeader;
		private bool mStopped = false;

		public event ExperimentComplete OnExperimentComplete;
		public event ExperimentStopped OnExperimentStopped;

		public ExperimentalFramework(string experimentName, GoFunction go, string version)
		{
			mExperimentName = experimentName;
			mGo = go;
			mVersion = version;
		}

		public void AddSetting(Setting setting)
		{
			mSettings.Add(setting);
		}

		/// <summary>
		/// The data log is pathPrefix.txt and the details log pathPrefix_details.txt, both appended
		/// to, in a folder created here where it is missing. The header follows the setting names on
		/// the first line of each run.
		/// </summary>
		public void SetLoggingParam(string pathPrefix, string header)
		{
			mDataLog = pathPrefix + ".txt";
			mDetailsLog = pathPrefix + "_details.txt";
			mHeader = header;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(mDataLog)));
			}
			catch (Exception e)
			{
				Stop(string.Format("Couldn't create the log folder for {0}: {1}", mDataLog, e.Message));
			}
		}

		public void LogString(string line)
		{
			if (mTrialIndex < 0 || mTrialIndex >= mTrials.Count)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (Setting s in mSettings)
			{
				XmlElement value = mTrials[mTrialIndex][s.Name];
				sb.Append(value == null ? "" : value.GetAttribute("param")).Append('\t');
			}
			Append(mDataLog, sb.Append(line).ToString());
		}

		public void LogDetails(string line)
		{
			Append(mDetailsLog, line);
		}

		private void Append(string path, string line)
		{
			if (mStopped || path == null)
				return;
			try
			{
				File.AppendAllText(path, line + Environment.NewLine);
			}
			catch (Exception e)
			{
				Stop(string.Format("Couldn't write the log {0}: {1}", path, e.Message));
			}
		}

		private void Stop(string reason)
		{
			mStopped = true;
			mTrials.Clear();
			mTrialIndex = -1;
			if (OnExperimentStopped != null)
				OnExperimentStopped(reason);
		}

		/// <summary>
		/// Moves to the next trial, hands its values to the settings' callbacks and calls the
		/// GoFunction. After the last trial OnExperimentComplete is raised once.
		/// </summary>
		public void StepExperiment()
		{
			if (mTrialIndex >= mTrials.Count)
				return;
			mTrialIndex++;
			if (mTrialIndex == mTrials.Count)
			{
				if (OnExperimentComplete != null)
					OnExperimentComplete();
				return;
			}
			foreach (XmlNode node in mTrials[mTrialIndex].ChildNodes)
			{
				Setting setting = mSettings.Find(delegate(Setting s) { return s.Name == node.Name; });
				if (setting == null)
					continue;
				string value = ((XmlElement)node).GetAttribute("param");
				if (!setting.Callback(value))
				{
					Stop(string.Format("Trial {0}: {1} refused the value \"{2}\"", mTrialIndex + 1, node.Name, value));
					return;
				}
			}
			mGo();
		}

		/// <summary>
		/// Loads the trials file and steps to the first trial. Returns the reason it can't, or null.
		/// </summary>
		private string Start(string trialsFile)
		{
			XmlDocument doc = new MyXMLReader().GetXMLDoc(trialsFile);
			if (doc == null)
				return string.Format("Couldn't read the trials file {0}", trialsFile);
			mTrials.Clear();
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				if (node is XmlElement)
					mTrials.Add((XmlElement)node);
			if (mTrials.Count == 0)
				return string.Format("The trials file {0} holds no trial", trialsFile);

			mStopped = false;
			mTrialIndex = -1;
			StringBuilder sb = new StringBuilder();
			foreach (Setting s in mSettings)
				sb.Append(s.Name).Append('\t');
			Append(mDataLog, sb.Append(mHeader).ToString());
			if (!mStopped)
				StepExperiment();
			return null;
		}

		public void ShowStartDialog(Form owner)
		{
			Form dialog = new Form();
			dialog.Text = mExperimentName + " " + mVersion;
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.ClientSize = new System.Drawing.Size(230, 90);
			Label label = new Label();
			label.Text = "Trials file:";
			label.SetBounds(5, 5, 220, 16);
			TextBox file = new TextBox();
			file.SetBounds(5, 26, 150, 20);
			Button browse = new Button();
			browse.Text = "Browse...";
			browse.SetBounds(160, 24, 65, 24);
			browse.Click += delegate
			{
				OpenFileDialog open = new OpenFileDialog();
				open.Filter = "Trials (*.xml)|*.xml|All files|*.*";
				if (open.ShowDialog(dialog) == DialogResult.OK)
					file.Text = open.FileName;
			};
			Button start = new Button();
			start.Text = "Start";
			start.DialogResult = DialogResult.OK;
			start.SetBounds(70, 58, 75, 24);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(150, 58, 75, 24);
			dialog.Controls.AddRange(new Control[] { label, file, browse, start, cancel });
			dialog.AcceptButton = start;
			dialog.CancelButton = cancel;

			string reason = "Cancelled";
			if (dialog.ShowDialog(owner) == DialogResult.OK)
				reason = Start(file.Text);
			dialog.Dispose();
			if (reason != null)
				Stop(reason);
		}
	}
}
