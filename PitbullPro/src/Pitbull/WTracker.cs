/*
 * A Windows Forms window for a tracker: it builds the tracker core, shows its log lines in a
 * read-only box and refreshes five running totals from it once a second. Log text from any thread
 * is time-stamped, copied to Tracker.txt and appended on the UI thread. Closing asks for
 * confirmation and then disposes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PitbullPro;
using Sputnik.LWrappers;
using System.Globalization;

namespace Pitbull {
	public class WTracker : Form {
		/// <summary>
		/// Static, and set only at the end of the constructor, so it stays null until then.
		/// </summary>
		public static TrackerCore HTracker;
		IContainer components = null;
		Label lTrackerTotalViews;
		Label label10;
		Label lTrackerTotalUpdates;
		Label label9;
		Label lTrackerTotalListings;
		Label label8;
		Label lTrackerTotalUsers;
		Label label7;
		Label lTrackerTotalServers;
		Label label3;
		Button bClearTracker;
		RichTextBox tTracker;
		Timer trackerTimer;
		Button bProps;
		Button bClose;
		
		/// <summary>
		/// Preferences are created, loaded and written back before the tracker core is built around
		/// this form.
		/// </summary>
		public WTracker() {
			InitializeComponent();
			WMain.P = new UPrefs();
			WMain.LoadPrefs();
			WMain.SavePrefs();
			HTracker = new TrackerCore(this);
		}

		void Form1_Load(object sender, EventArgs e) {
			HTracker.Begin();	
		}
		public void LogTracker(string format, params object[] args) {
			AddText(tTracker, String.Format(format, args));
		}
		
		public void LogTrackerError(string format, params object[] args) {
			AddText(tTracker, String.Format(format, args));
		}
		
		static void AddText(TextBoxBase c, string s) {
			if (c == null || c.IsDisposed) return;
			// Calls from other threads are run on the UI thread through a blocking Invoke.
			if (c.InvokeRequired) {
				c.Invoke(new Action(() => AppendText(c, s + "\r\n")));
			} else {
				AppendText(c, s + "\r\n");
			}
		}
		static void AppendText(TextBoxBase c, string s) {
			s = String.Format("{0} {1}", Utils.GetFullTimeOnly(), s);
			// LogToFile ends the line itself, so the file's copy leaves off the box's "\r\n".
			Utils.LogToFile("Tracker.txt", s.TrimEnd('\r', '\n'), true, false);
			c.AppendText(s);
			// Moving the caret to the end before scrolling keeps the newest line in view.
			c.SelectionStart = c.TextLength;
			c.ScrollToCaret();
		}

		void trackerTimer_Tick(object sender, EventArgs e) {
			// It also ticks under a box that TrackerCore's constructor opens, before HTracker is set.
			if (HTracker == null) return;
			long totServers, totUsers, totListings, totUpdates, totViews;
			// All five totals come from one call per tick, and then pending updates are handled.
			HTracker.GetStats(out totServers, out totUsers, out totListings, out totUpdates, out totViews);
			lTrackerTotalServers.Text = totServers.ToString(CultureInfo.InvariantCulture);
			lTrackerTotalUsers.Text = totUsers.ToString(CultureInfo.InvariantCulture);
			lTrackerTotalListings.Text = totListings.ToString(CultureInfo.InvariantCulture);
			lTrackerTotalUpdates.Text = totUpdates.ToString(CultureInfo.InvariantCulture);
			lTrackerTotalViews.Text = totViews.ToString(CultureInfo.InvariantCulture);
			HTracker.HandleUpdates();
		}

		void bClose_Click(object sender, EventArgs e) { Close(); }

		/// <summary>
		/// Empties the log box; the log file keeps its lines.
		/// </summary>
		void bClearTracker_Click(object sender, EventArgs e) { tTracker.Clear(); }

		void bProps_Click(object sender, EventArgs e) {
			WProperties window = new WProperties(); window.ShowDialog(); window.Dispose();
		}

		void WTracker_FormClosing(object sender, FormClosingEventArgs e) {

			DialogResult result = MessageBox.Show("Really Shutdown the Server? All Connections will break!",
			                                      "Exit", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			// OK disposes the form; any other answer cancels the close and keeps it open.
			if (result == DialogResult.OK) {
				Dispose();
			} else {
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing) {
			// The container owns trackerTimer, so disposing it stops the ticks.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The timer is enabled here with a 1000 ms interval.
		/// </summary>
		void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WTracker));
			this.lTrackerTotalViews = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.lTrackerTotalUpdates = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lTrackerTotalListings = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.lTrackerTotalUsers = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.lTrackerTotalServers = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.bClearTracker = new System.Windows.Forms.Button();
			this.tTracker = new System.Windows.Forms.RichTextBox();
			this.trackerTimer = new System.Windows.Forms.Timer(this.components);
			this.bProps = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lTrackerTotalViews
			//
			this.lTrackerTotalViews.AutoSize = true;
			this.lTrackerTotalViews.Location = new System.Drawing.Point(304, 440);
			this.lTrackerTotalViews.Name = "lTrackerTotalViews";
			this.lTrackerTotalViews.Size = new System.Drawing.Size(13, 13);
			this.lTrackerTotalViews.TabIndex = 49;
			this.lTrackerTotalViews.Text = "0";
			//
			// label10
			//
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(8, 440);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(294, 13);
			this.label10.TabIndex = 48;
			this.label10.Text = "Total Views (Number of times serverlist requested by clients) :";
			//
			// lTrackerTotalUpdates
			//
			this.lTrackerTotalUpdates.AutoSize = true;
			this.lTrackerTotalUpdates.Location = new System.Drawing.Point(304, 416);
			this.lTrackerTotalUpdates.Name = "lTrackerTotalUpdates";
			this.lTrackerTotalUpdates.Size = new System.Drawing.Size(13, 13);
			this.lTrackerTotalUpdates.TabIndex = 47;
			this.lTrackerTotalUpdates.Text = "0";
			//
			// label9
			//
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(8, 416);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(156, 13);
			this.label9.TabIndex = 46;
			this.label9.Text = "Total Updates (Server update) :";
			//
			// lTrackerTotalListings
			//
			this.lTrackerTotalListings.AutoSize = true;
			this.lTrackerTotalListings.Location = new System.Drawing.Point(304, 392);
			this.lTrackerTotalListings.Name = "lTrackerTotalListings";
			this.lTrackerTotalListings.Size = new System.Drawing.Size(13, 13);
			this.lTrackerTotalListings.TabIndex = 45;
			this.lTrackerTotalListings.Text = "0";
			//
			// label8
			//
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(8, 392);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(187, 13);
			this.label8.TabIndex = 44;
			this.label8.Text = "Total Listings (One per server added) :";
			//
			// lTrackerTotalUsers
			//
			this.lTrackerTotalUsers.AutoSize = true;
			this.lTrackerTotalUsers.Location = new System.Drawing.Point(304, 368);
			this.lTrackerTotalUsers.Name = "lTrackerTotalUsers";
			this.lTrackerTotalUsers.Size = new System.Drawing.Size(13, 13);
			this.lTrackerTotalUsers.TabIndex = 43;
			this.lTrackerTotalUsers.Text = "0";
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(8, 368);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(64, 13);
			this.label7.TabIndex = 42;
			this.label7.Text = "Total Users:";
			//
			// lTrackerTotalServers
			//
			this.lTrackerTotalServers.AutoSize = true;
			this.lTrackerTotalServers.Location = new System.Drawing.Point(304, 344);
			this.lTrackerTotalServers.Name = "lTrackerTotalServers";
			this.lTrackerTotalServers.Size = new System.Drawing.Size(13, 13);
			this.lTrackerTotalServers.TabIndex = 41;
			this.lTrackerTotalServers.Text = "0";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 344);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(73, 13);
			this.label3.TabIndex = 40;
			this.label3.Text = "Total Servers:";
			//
			// bClearTracker
			//
			this.bClearTracker.Location = new System.Drawing.Point(616, 344);
			this.bClearTracker.Name = "bClearTracker";
			this.bClearTracker.Size = new System.Drawing.Size(75, 23);
			this.bClearTracker.TabIndex = 39;
			this.bClearTracker.Text = "Clear";
			this.bClearTracker.UseVisualStyleBackColor = true;
			this.bClearTracker.Click += new System.EventHandler(this.bClearTracker_Click);
			//
			// tTracker
			//
			this.tTracker.Font = new System.Drawing.Font("Courier New", 9.75F);
			this.tTracker.Location = new System.Drawing.Point(8, 8);
			this.tTracker.Name = "tTracker";
			this.tTracker.ReadOnly = true;
			this.tTracker.Size = new System.Drawing.Size(688, 328);
			this.tTracker.TabIndex = 38;
			this.tTracker.Text = "";
			//
			// trackerTimer
			//
			this.trackerTimer.Enabled = true;
			this.trackerTimer.Interval = 1000;
			this.trackerTimer.Tick += new System.EventHandler(this.trackerTimer_Tick);
			//
			// bProps
			//
			this.bProps.Location = new System.Drawing.Point(536, 432);
			this.bProps.Name = "bProps";
			this.bProps.Size = new System.Drawing.Size(75, 23);
			this.bProps.TabIndex = 51;
			this.bProps.Text = "Properties";
			this.bProps.UseVisualStyleBackColor = true;
			this.bProps.Click += new System.EventHandler(this.bProps_Click);
			//
			// bClose
			//
			this.bClose.Location = new System.Drawing.Point(616, 432);
			this.bClose.Name = "bClose";
			this.bClose.Size = new System.Drawing.Size(75, 23);
			this.bClose.TabIndex = 50;
			this.bClose.Text = "Close";
			this.bClose.UseVisualStyleBackColor = true;
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			//
			// WTracker
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(701, 466);
			this.Controls.Add(this.bProps);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.lTrackerTotalViews);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.lTrackerTotalUpdates);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.lTrackerTotalListings);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.lTrackerTotalUsers);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.lTrackerTotalServers);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.bClearTracker);
			this.Controls.Add(this.tTracker);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "WTracker";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Pitbull Tracker 1.0 RC8";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WTracker_FormClosing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
