/*
 * Base form that drives trials through an ExperimentalFramework. InitializeFramework registers
 * named settings whose callbacks parse values into the protected fields, and writes logging
 * headers from the shared Logger. When the framework starts a trial, OnStartTrial marshals to the
 * form's thread with Invoke and either shows the pending message or calls the overridable
 * StartTrial. EndTrial logs the Logger's data row and steps the framework on.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Experiment_Harness;

namespace ELVIVIA
{
	public class ExperimentForm : Form
	{
		private delegate void VoidParamCallback();

		protected ExperimentalFramework mFramework;
		public static Logger Log;

		private VoidParamCallback mMessageCB;
		private VoidParamCallback mStartTrialCB;
		private VoidParamCallback mEndTrialCB;
		private VoidParamCallback mEndExperimentCB;

		protected int mGroup;
		protected int mOrder;
		protected int mTrial;
		protected int mBlock;
		protected string mCondition;
		protected string mMessageBox;

		public ExperimentForm()
		{
		}

		/// <summary>
		/// Expects text like "12,34"; a missing comma throws IndexOutOfRangeException and
		/// non-numeric parts throw FormatException.
		/// </summary>
		private Point ParsePoint(string str)
		{
			string[] parts = str.Split(new char[] { ',' });
			return new Point(int.Parse(parts[0]), int.Parse(parts[1]));
		}

		private Size ParseSize(string str)
		{
			string[] parts = str.Split(new char[] { ',' });
			return new Size(int.Parse(parts[0]), int.Parse(parts[1]));
		}

		private bool SetGroup(string str)
		{
			mGroup = int.Parse(str);
			return true;
		}

		private bool SetOrder(string str)
		{
			mOrder = int.Parse(str);
			return true;
		}

		private bool SetTrial(string str)
		{
			mTrial = int.Parse(str);
			return true;
		}

		private bool SetBlock(string str)
		{
			mBlock = int.Parse(str);
			return true;
		}

		protected virtual bool SetCondition(string str)
		{
			mCondition = str;
			return true;
		}

		private bool SetMessageBox(string str)
		{
			mMessageBox = str;
			return true;
		}

		/// <summary>
		/// Log must be assigned before this call, because its header methods are called here.
		/// filePath is joined to the name with no separator added.
		/// </summary>
		public void InitializeFramework(string filePath, string experimentName)
		{
			mFramework = new ExperimentalFramework(experimentName, new GoFunction(OnStartTrial), "1.0");
			mFramework.OnExperimentComplete += new ExperimentComplete(OnEndExperiment);
			mFramework.OnExperimentStopped += new ExperimentStopped(OnExperimentStopped);

			mFramework.AddSetting(new Setting("Order", new CallbackFunction(SetOrder), "int"));
			mFramework.AddSetting(new Setting("Condition", new CallbackFunction(SetCondition), "string"));
			mFramework.AddSetting(new Setting("Block", new CallbackFunction(SetBlock), "int"));
			mFramework.AddSetting(new Setting("Trial", new CallbackFunction(SetTrial), "int"));
			mFramework.AddSetting(new Setting("MessageBox", new CallbackFunction(SetMessageBox), "string"));

			mMessageCB = new VoidParamCallback(Message);
			mStartTrialCB = new VoidParamCallback(StartTrial);
			mEndTrialCB = new VoidParamCallback(EndTrial);
			mEndExperimentCB = new VoidParamCallback(EndExperiment);

			StringBuilder sb = new StringBuilder();
			Log.GetHeader(sb);
			mFramework.SetLoggingParam(filePath + experimentName, sb.ToString());

			sb = new StringBuilder();
			Log.GetDetailsHeader(sb);
			mFramework.LogDetails(sb.ToString());
		}

		protected bool OnStartTrial()
		{
			if (mMessageBox == null)
			{
				// Invoke blocks until the callback has run on the thread that owns the form's
				// handle, so the handle must exist by then.
				this.Invoke(mStartTrialCB);
			}
			else
			{
				this.Invoke(mMessageCB);
			}
			return true;
		}

		protected virtual void StartTrial()
		{
		}

		protected virtual void Message()
		{
			MessageBox.Show(mMessageBox);
			// Clearing the text makes the next OnStartTrial go to StartTrial instead of repeating
			// the message.
			mMessageBox = null;
			mFramework.StepExperiment();
		}

		private void OnEndTrial()
		{
			this.Invoke(mEndTrialCB);
		}

		protected virtual void EndTrial()
		{
			StringBuilder sb = new StringBuilder();
			Log.GetData(sb);
			// The data row must list its columns in the same order as the header passed to
			// SetLoggingParam.
			mFramework.LogString(sb.ToString());
			mFramework.StepExperiment();
		}

		protected virtual void OnExperimentStopped(string strArg)
		{
			MessageBox.Show(strArg, "Experiment stopped");
		}

		private void OnEndExperiment()
		{
			this.Invoke(mEndExperimentCB);
		}

		protected virtual void EndExperiment()
		{
		}
	}
}
