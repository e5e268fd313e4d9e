/*
 * Dialog that, on load, runs the solver in the given folder in a loop driven by two settings read
 * from a file there, and appends each run's captured output to a read-only text box. All the work
 * happens inside the Load handler, so the form appears only after every run has ended or one has
 * failed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace MMOC
{
	// Runs solver.exe in the project folder once per realization and shows its console output.
	public class outputDia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox outputText;
		private System.Windows.Forms.Button Closebutton;
		private System.ComponentModel.Container components = null;
		private string dir;
		public outputDia(string workingDirectory)
		{
			// Set before InitializeComponent, which puts dir in the title.
			dir = workingDirectory;
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.outputText = new System.Windows.Forms.TextBox();
			this.Closebutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.outputText.Font = new System.Drawing.Font("Courier New", 9F);
			this.outputText.Location = new System.Drawing.Point(12, 12);
			this.outputText.Multiline = true;
			this.outputText.Name = "outputText";
			this.outputText.ReadOnly = true;
			this.outputText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.outputText.Size = new System.Drawing.Size(560, 360);
			this.outputText.WordWrap = false;
			this.Closebutton.Location = new System.Drawing.Point(492, 384);
			this.Closebutton.Name = "Closebutton";
			this.Closebutton.Size = new System.Drawing.Size(80, 24);
			this.Closebutton.Text = "Close";
			this.Closebutton.Click += new System.EventHandler(this.Closebutton_Click);
			this.ClientSize = new System.Drawing.Size(584, 420);
			this.Controls.Add(this.Closebutton);
			this.Controls.Add(this.outputText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "outputDia";
			this.Text = "Running " + dir;
			this.Load += new System.EventHandler(this.outputDia_Load);
			this.ResumeLayout(false);
		}
		// Reads iCMMC and nReals, then for each realization puts its material file in as
		// material.dat (iCMMC 2: Monte_Carlo_Realizations\materialNNN.dat, 1: CM_material.dat,
		// 0: material.dat is already there) and runs the solver to its end.
		private void outputDia_Load(object sender, System.EventArgs e)
		{
			try
			{
				string[] lines = File.ReadAllLines(dir + "\\iMC_frmMain-outputDia.dat");
				int iCMMC = int.Parse(lines[0].Trim().Split(' ')[0]);
				int nReals = int.Parse(lines[1].Trim().Split(' ')[0]);
				for (int r = 1; r <= nReals; r++)
				{
					if (iCMMC == 2)
					{
						Append("--- Realization " + r + " of " + nReals + " ---");
						// D3 pads the run number, so realization 7 reads material007.dat.
						File.Copy(dir + "\\Monte_Carlo_Realizations\\material" + r.ToString("D3") + ".dat", dir + "\\material.dat", true);
					}
					else if (iCMMC == 1)
						File.Copy(dir + "\\CM_material.dat", dir + "\\material.dat", true);
					ProcessStartInfo start = new ProcessStartInfo("solver.exe");
					// Redirecting standard output requires the shell not to be used.
					start.UseShellExecute = false;
					start.CreateNoWindow = true;
					start.RedirectStandardOutput = true;
					start.WorkingDirectory = dir;
					Process proc = Process.Start(start);
					// The whole output is read before WaitForExit, and then the next realization
					// starts.
					outputText.AppendText(proc.StandardOutput.ReadToEnd());
					proc.WaitForExit();
				}
				Append("Finished.");
			}
			catch (Exception ex)
			{
				// Any failure, such as a missing file, ends the remaining runs and shows its
				// message.
				Append(ex.Message);
			}
		}
		private void Append(string line)
		{
			outputText.AppendText(line + Environment.NewLine);
		}
		private void Closebutton_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
