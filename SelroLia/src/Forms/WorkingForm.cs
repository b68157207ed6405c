/*
 * A fixed-size, always-on-top progress dialog with no control box. Its progress bar is set from
 * outside, and its Cancel button passes the click on to the ICancelable given at construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Summary description for WorkingForm.
/// </summary>
/// 
namespace SelroLia.Forms
{
	public class WorkingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button cancelBtn;
		private ICancelable _cancelable;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WorkingForm(ICancelable ic)
		{
			InitializeComponent();
			_cancelable = ic;
		}

		public void updateCompleted(int completed)
		{
			// ProgressBar.Value throws outside Minimum..Maximum, and InitializeComponent leaves
			// these at 0 and 100, so completed must stay in that range. The call must also run on
			// the form's own thread.
			progressBar.Value = completed;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 56);
			this.label1.TabIndex = 1;
			this.label1.Text = "Please wait while AgentOutlook handles your request.  This operation may take a " +
				"long time depending on the number of emails that are being searched. You may can" +
				"cel this operation at any time.";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(16, 72);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(264, 23);
			this.progressBar.TabIndex = 2;
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(112, 104);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 0;
			this.cancelBtn.Text = "Cancel";
			this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
			// 
			// WorkingForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(296, 133);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.progressBar,
																		  this.label1,
																		  this.cancelBtn});
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(304, 160);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(304, 160);
			this.Name = "WorkingForm";
			this.Text = "AgentOutlook Working...";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		private void cancelBtn_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult is Cancel, so a click also closes the dialog when it was
			// opened with ShowDialog.
			_cancelable.cancel();
		}
	}
}
