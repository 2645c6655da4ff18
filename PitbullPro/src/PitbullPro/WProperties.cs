/*
 * Shows the tracker's settings in a tabbed dialog and writes them back on Save. On Load it reads
 * values from WMain.P and the current access, fake-server, ban and clone lists from
 * Pitbull.WTracker.HTracker. Edits stay in the controls until Save. Save checks the numeric boxes,
 * writes preferences, and rebuilds each tracker list by clearing it and re-adding the rows in view
 * order. It restarts or disables MySQL sync only as the connection settings require, then calls
 * WMain.SavePrefs, closes and disposes the form. Discard closes without writing anything the user
 * edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Linq;

namespace PitbullPro
{
	/// <summary>
	/// Each instance is used once: Save and Discard both dispose it, so Load always fills empty
	/// grids and lists.
	/// </summary>
	public class WProperties : System.Windows.Forms.Form
	{
        /// <summary>
        /// Holds designer components that Dispose releases when disposing is true.
        /// </summary>
        private IContainer components = null;
        private Button btnDiscard;
        private Button btnSave;
        private TabControl tabControl5;
        private TabPage tabTrackerGeneral;
        private TabControl tabControl8;
        private TabPage tabPage5;
        private Label label67;
        private TextBox tHostTrackerExpire;
        private Label label19;
        private TextBox tHostTrackerPortRegister;
        private Label label41;
        private TextBox tHostTrackerPortClient;
        private Label label40;
        private TabPage tabPage6;
        private CheckBox tTrackerSqlIgnoreFakes;
        private TextBox tTrackerSqlPassword;
        private Label label65;
        private TextBox tTrackerSqlLogin;
        private Label label64;
        private TextBox tTrackerSqlDatabase;
        private Label label63;
        private TextBox tTrackerSqlAddress;
        private Label label62;
        private TextBox tTrackerSqlPort;
        private Label label61;
        private CheckBox tTrackerSqlEnabled;
        private TabPage tabPage7;
        private Label label79;
        /// <summary>
        /// A TextBox despite its prefix; holds the anti-spam ban time in seconds, checked as an int
        /// on Save.
        /// </summary>
        private TextBox cTrackerHostAntiSpamBanTime;
        private Label label80;
        private Label label78;
        private CheckBox cTrackerHostAntiSpam;
        private Label label76;
        private TextBox tTrackerHostRefreshSeconds;
        private Label label77;
        private Label label75;
        private CheckBox cTrackerHostRefreshLimit;
        private TabPage tabTrackerFakeServers;
        private Label label72;
        private Label label42;
        /// <summary>
        /// Columns run IP, Port, Users, Name, Desc; Load and Save both address cells by that index,
        /// so reordering columns changes which field is which.
        /// </summary>
        private DataGridView gTrackerFakeServers;
        private DataGridViewTextBoxColumn FakeIp;
        private DataGridViewTextBoxColumn FakePort;
        private DataGridViewTextBoxColumn FakeUsers;
        private DataGridViewTextBoxColumn FakeName;
        private DataGridViewTextBoxColumn FakeDesc;
        private TabPage tabTrackerBan;
        private Button button1;
        private Button button2;
        /// <summary>
        /// A checkbox list; each item's text is the IP and its Checked state becomes the entry's
        /// enabled flag on Save.
        /// </summary>
        private ListView lTrackerBans;
        private ColumnHeader columnHeader1;
        private Label label43;
        private TextBox tTrackerBanIp;
        private Label label45;
        private TabPage tabTrackerFilter;
        private CheckBox cTrackerRegexFilterIgnoreCase;
        private CheckBox cTrackerWordFilterIgnoreCase;
        private CheckBox tTrackerDisallowMultiSameIp;
        private CheckBox tTrackerAllowOnly5500;
        private CheckBox cTrackerRegexFilter;
        private CheckBox cTrackerWordFilter;
        private Label label47;
        private TextBox tTrackerFilerRegexPattern;
        private Label label46;
        private TextBox tTrackerFilerWordList;
        private Label label44;
        private TabPage tabTrackerAccess;
        private CheckBox bHostTrackerClientLogin;
        private Label label51;
        private Label label50;
        /// <summary>
        /// Two columns, Login then Password, read by cell index on Save.
        /// </summary>
        private DataGridView gTrackerAccess;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// These three radio buttons share one container, so they form one group; Save maps them to
        /// auth types 2, 1 and 0.
        /// </summary>
        private RadioButton cHostTrackerLoginAndPass;
        private RadioButton cHostTrackerPassOnly;
        private RadioButton cHostTrackerNoLogin;
        private TabPage tabTrackerLogging;
        private CheckBox cTrackerHostLogInvalidAccess;
        private CheckBox cTrackerHostLogErrors;
        private CheckBox cTrackerHostLogDelete;
        private CheckBox cTrackerHostLogModify;
        private CheckBox cTrackerHostLogRegister;
        private CheckBox cTrackerHostLogConnect;
        private TabPage tabTrackerClone;
        private Label label73;
        private TextBox tTrackerCloneInterval;
        private Label label74;
        private CheckBox bTrackerCloneNoLogs;
        private Button TrackerCloneDel;
        private Button TrackerCloneAdd;
        private TextBox TrackerCloneAddress;
        private Label label60;
        private Label label59;
        /// <summary>
        /// Same shape as the ban list: item text is the tracker address, and Checked is its enabled
        /// flag.
        /// </summary>
        private ListView lTrackerClones;
        private ColumnHeader columnHeader2;
        private CheckBox cTrackerCloneEnabled;
        private Label label49;
        private GroupBox groupBox15;
        /// <summary>
        /// The selected index itself is stored as TextEncoding, so the item order fixes the stored
        /// values: 0 Mac OS Roman, 1 ISO-8859-1, 2 Shift-JIS, 3 UTF-8.
        /// </summary>
        private ComboBox cTextEncoding;

        /// <summary>
        /// Only builds the controls; all values are filled in later by WProperties_Load.
        /// </summary>
        public WProperties()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
        /// <summary>
        /// Copies every stored setting and tracker list into its control; rows are appended, which
        /// is correct only because a new instance starts empty.
        /// </summary>
        private void WProperties_Load(object sender, EventArgs e)
        {
            #region Tracker

            // Invariant formatting yields plain digits, which the KeyPress filter and Save's
            // TryParse both accept.
            tHostTrackerPortClient.Text = WMain.P.GetInteger("HostTrackerPortClient").ToString(System.Globalization.CultureInfo.InvariantCulture);
            tHostTrackerPortRegister.Text = WMain.P.GetInteger("HostTrackerPortRegister").ToString(System.Globalization.CultureInfo.InvariantCulture);
            tHostTrackerExpire.Text = WMain.P.GetInteger("HostTrackerExpire").ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Stored auth type picks the radio button: 0 no login, 1 password only, 2 login and
            // password.
            switch (WMain.P.GetInteger("HostTrackerAuthType"))
            {
                case 0: // OFF
                    cHostTrackerNoLogin.Checked = true;
                    cHostTrackerPassOnly.Checked = false;
                    cHostTrackerLoginAndPass.Checked = false;
                    break;
                case 1:
                    cHostTrackerNoLogin.Checked = false;
                    cHostTrackerPassOnly.Checked = true;
                    cHostTrackerLoginAndPass.Checked = false;
                    break;
                case 2:
                    cHostTrackerNoLogin.Checked = false;
                    cHostTrackerPassOnly.Checked = false;
                    cHostTrackerLoginAndPass.Checked = true;
                    break;
                default:
                    // Any other stored value, such as 5, is reset to 0 in the preference store
                    // right away, so the reset holds even if the dialog is then discarded.
                    WMain.P.SetInteger("HostTrackerAuthType", 0);
                    cHostTrackerNoLogin.Checked = true;
                    cHostTrackerPassOnly.Checked = false;
                    cHostTrackerLoginAndPass.Checked = false;
                    break;
            }

            // TrackerAccess
            foreach (Pitbull.TrackerAccess ta in Pitbull.WTracker.HTracker.GetAllAccess())
            {
                // Cell order must match the grid columns, Login then Password.
                gTrackerAccess.Rows.Add(new object[] { ta.Login, ta.Password });
            }

            // Fake Servers
            foreach (Pitbull.TrackedServer fs in Pitbull.WTracker.HTracker.GetAllFakeServers())
            {
                // Values go in column order IP, Port, Users, Name, Desc, the same indices Save
                // reads back.
                gTrackerFakeServers.Rows.Add(new object[] { fs.Ip, fs.Port, fs.Users, fs.Name, fs.Desc });
            }

            // List Ban List
            foreach (PermBan ip in Pitbull.WTracker.HTracker.GetBanList())
            {
                // Each ban entry's Enabled flag becomes the item's checkbox.
                this.AddToBanTrackerViewer(ip.Ip, ip.Enabled);
            }

            // Save snapshots these SQL values again before overwriting them, to tell whether the
            // connection changed.
            tTrackerSqlEnabled.Checked = WMain.P.GetBoolean("TrackerSqlEnabled");
            tTrackerSqlAddress.Text = WMain.P.GetString("TrackerSqlAddress");
            tTrackerSqlPort.Text = WMain.P.GetInteger("TrackerSqlPort").ToString(System.Globalization.CultureInfo.InvariantCulture);
            tTrackerSqlLogin.Text = WMain.P.GetString("TrackerSqlLogin");
            tTrackerSqlPassword.Text = WMain.P.GetString("TrackerSqlPassword");
            tTrackerSqlDatabase.Text = WMain.P.GetString("TrackerSqlDatabase");
            tTrackerSqlIgnoreFakes.Checked = WMain.P.GetBoolean("TrackerSqlIgnoreFakes");

            cTrackerWordFilter.Checked = WMain.P.GetBoolean("TrackerWordFilter");
            cTrackerWordFilterIgnoreCase.Checked = WMain.P.GetBoolean("TrackerWordFilterIgnoreCase");
            cTrackerRegexFilter.Checked = WMain.P.GetBoolean("TrackerRegexFilter");
            cTrackerRegexFilterIgnoreCase.Checked = WMain.P.GetBoolean("TrackerRegexFilterIgnoreCase");
            tTrackerFilerWordList.Text = WMain.P.GetString("TrackerFilerWordList");
            tTrackerFilerRegexPattern.Text = WMain.P.GetString("TrackerFilerRegexPattern");
            tTrackerAllowOnly5500.Checked = WMain.P.GetBoolean("TrackerAllowOnly5500");
            tTrackerDisallowMultiSameIp.Checked = WMain.P.GetBoolean("TrackerDisallowMultiSameIp");
            bHostTrackerClientLogin.Checked = WMain.P.GetBoolean("HostTrackerClientLogin");


            // List Clone List
            foreach (PermBan ip in Pitbull.WTracker.HTracker.GetCloneList())
            {
                // The clone list also comes back as PermBan entries, with the tracker address in
                // the Ip field.
                this.AddToBanTrackerCloneViewer(ip.Ip, ip.Enabled);
            }

            cTrackerCloneEnabled.Checked = WMain.P.GetBoolean("TrackerCloneEnabled");
            bTrackerCloneNoLogs.Checked = WMain.P.GetBoolean("TrackerCloneNoLogs");
            tTrackerCloneInterval.Text = WMain.P.GetInteger("TrackerCloneInterval").ToString(System.Globalization.CultureInfo.InvariantCulture);

            cTrackerHostLogConnect.Checked = WMain.P.GetBoolean("TrackerHostLogConnect");
            cTrackerHostLogRegister.Checked = WMain.P.GetBoolean("TrackerHostLogRegister");
            cTrackerHostLogModify.Checked = WMain.P.GetBoolean("TrackerHostLogModify");
            cTrackerHostLogDelete.Checked = WMain.P.GetBoolean("TrackerHostLogDelete");
            cTrackerHostLogErrors.Checked = WMain.P.GetBoolean("TrackerHostLogErrors");
            cTrackerHostLogInvalidAccess.Checked = WMain.P.GetBoolean("TrackerHostLogInvalidAccess");

            cTrackerHostRefreshLimit.Checked = WMain.P.GetBoolean("TrackerHostRefreshLimit");
            cTrackerHostAntiSpam.Checked = WMain.P.GetBoolean("TrackerHostAntiSpam");
            cTrackerHostAntiSpamBanTime.Text = WMain.P.GetInteger("TrackerHostAntiSpamBanTime").ToString(System.Globalization.CultureInfo.InvariantCulture);
            tTrackerHostRefreshSeconds.Text = WMain.P.GetInteger("TrackerHostRefreshSeconds").ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The stored integer is used directly as the combo index.
            cTextEncoding.SelectedIndex = WMain.P.GetInteger("TextEncoding");
            #endregion
        }
        /// <summary>
        /// Writes preferences and lists in order, then persists and closes. If any numeric box
        /// does not hold a whole number in int range, a message is shown and nothing is written.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // n only receives TryParse output; the values are parsed again with int.Parse when
            // written.
            int n;
            // All seven boxes are checked before any write, so a bad field leaves every setting
            // untouched. For example, "5500" passes, while "", "55.0" or "99999999999", which is
            // beyond int range, fail. Only int range is checked here.
            if (!int.TryParse(tHostTrackerPortClient.Text, out n) || !int.TryParse(tHostTrackerPortRegister.Text, out n)
                || !int.TryParse(tHostTrackerExpire.Text, out n) || !int.TryParse(tTrackerSqlPort.Text, out n)
                || !int.TryParse(tTrackerCloneInterval.Text, out n) || !int.TryParse(cTrackerHostAntiSpamBanTime.Text, out n)
                || !int.TryParse(tTrackerHostRefreshSeconds.Text, out n))
            {
                // Returning keeps the dialog open with the user's edits intact.
                MessageBox.Show("Numeric fields must contain whole numbers", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            #region Tracker
            // This int.Parse cannot fail, because the same text passed TryParse above.
            WMain.P.SetInteger("HostTrackerPortClient", int.Parse(tHostTrackerPortClient.Text));
            WMain.P.SetInteger("HostTrackerPortRegister", int.Parse(tHostTrackerPortRegister.Text));
            WMain.P.SetInteger("HostTrackerExpire", int.Parse(tHostTrackerExpire.Text));
            // The grouped radios allow at most one checked; if none were, the stored auth type
            // keeps its old value.
            if (cHostTrackerNoLogin.Checked) WMain.P.SetInteger("HostTrackerAuthType", 0);
            if (cHostTrackerPassOnly.Checked) WMain.P.SetInteger("HostTrackerAuthType", 1);
            if (cHostTrackerLoginAndPass.Checked) WMain.P.SetInteger("HostTrackerAuthType", 2);

            // The access list is replaced outright: cleared, then rebuilt from the grid rows.
            Pitbull.WTracker.HTracker.ClearAccess();
            foreach (DataGridViewRow row in gTrackerAccess.Rows)
            {
                // The grid's empty new-row line also has two cells, but its null values become ""
                // and the next check skips it.
                if (row.Cells.Count != 2) continue;
                string login = row.Cells[0].Value != null ? row.Cells[0].Value.ToString() : "";
                string password = row.Cells[1].Value != null ? row.Cells[1].Value.ToString() : "";
                // A row with only a password is kept, for password-only mode; only rows with both
                // cells empty are dropped.
                if (login == "" && password == "") continue;
                Pitbull.WTracker.HTracker.AddAccess(login, password);
            }

            // The fake-server list is rebuilt the same way, and invalid rows are left out.
            Pitbull.WTracker.HTracker.ClearFakeServers();
            foreach (DataGridViewRow row in gTrackerFakeServers.Rows)
            {
                if (row.Cells.Count != 5) continue;
                string ip = row.Cells[0].Value != null ? row.Cells[0].Value.ToString() : "127.0.0.1";
                string port = row.Cells[1].Value != null ? row.Cells[1].Value.ToString() : "5500";
                string users = row.Cells[2].Value != null ? row.Cells[2].Value.ToString() : "0";
                string name = row.Cells[3].Value != null ? row.Cells[3].Value.ToString() : "";
                string desc = row.Cells[4].Value != null ? row.Cells[4].Value.ToString() : "";
                ushort u_port, u_users;
                // A row needs a name, and port and users must parse as ushort (0 to 65535); for
                // example, users "70000" drops the row without a message. The IP text is passed on
                // unchecked.
                if (name == "" || !ushort.TryParse(port,out u_port) || !ushort.TryParse(users,out u_users))
                    continue;
                Pitbull.WTracker.HTracker.AddFakeServer(ip, name, desc, u_port, u_users);
            }

            // Ban entries are re-added in list view order, each carrying its checkbox as the
            // enabled flag.
            Pitbull.WTracker.HTracker.ClearBanList();
            foreach (ListViewItem item in lTrackerBans.Items)
            {
                string ip = item.Text;
                Pitbull.WTracker.HTracker.AddToBanList(ip, item.Checked);
            }

            // The old connection values are read before the new ones are written; afterwards they
            // are the only copy left to compare against.
            bool oEnabled = WMain.P.GetBoolean("TrackerSqlEnabled");
            string oAddress = WMain.P.GetString("TrackerSqlAddress");
            // The port is stored as an integer (see below), so it is read as one and compared as
            // text the way the box shows it.
            string oPort = WMain.P.GetInteger("TrackerSqlPort").ToString(System.Globalization.CultureInfo.InvariantCulture);
            string oLogin = WMain.P.GetString("TrackerSqlLogin");
            string oPassword = WMain.P.GetString("TrackerSqlPassword");
            string oDatabase = WMain.P.GetString("TrackerSqlDatabase");

            WMain.P.SetBoolean("TrackerSqlEnabled", tTrackerSqlEnabled.Checked);
            WMain.P.SetString("TrackerSqlAddress", tTrackerSqlAddress.Text);
            WMain.P.SetInteger("TrackerSqlPort", int.Parse(tTrackerSqlPort.Text));
            WMain.P.SetString("TrackerSqlLogin", tTrackerSqlLogin.Text);
            WMain.P.SetString("TrackerSqlPassword", tTrackerSqlPassword.Text);
            WMain.P.SetString("TrackerSqlDatabase", tTrackerSqlDatabase.Text);
            WMain.P.SetBoolean("TrackerSqlIgnoreFakes", tTrackerSqlIgnoreFakes.Checked);
            // sameMysql is true only when the enabled flag, address, port text, login, password
            // and database all match the old values; IgnoreFakes is not part of the comparison.
            // The port is compared as text, so stored 3306 against a box holding "03306" counts as
            // changed.
            bool sameMysql = !(oEnabled != tTrackerSqlEnabled.Checked || oAddress != tTrackerSqlAddress.Text || oPort != tTrackerSqlPort.Text || oLogin != tTrackerSqlLogin.Text || oPassword != tTrackerSqlPassword.Text || oDatabase != tTrackerSqlDatabase.Text);
            // This runs after the new SQL values are written. Enabled with a changed connection
            // calls AssignMySql; disabled calls DisableMySql on every Save, even if sync was
            // already off.
            if (tTrackerSqlEnabled.Checked)
            {
                if (!sameMysql)
                    Pitbull.WTracker.HTracker.AssignMySql();
            }
            else
                Pitbull.WTracker.HTracker.DisableMySql();
            
            WMain.P.SetBoolean("TrackerWordFilter", cTrackerWordFilter.Checked);
            WMain.P.SetBoolean("TrackerWordFilterIgnoreCase", cTrackerWordFilterIgnoreCase.Checked);
            WMain.P.SetBoolean("TrackerRegexFilter", cTrackerRegexFilter.Checked);
            WMain.P.SetBoolean("TrackerRegexFilterIgnoreCase", cTrackerRegexFilterIgnoreCase.Checked);
            WMain.P.SetString("TrackerFilerWordList", tTrackerFilerWordList.Text);
            WMain.P.SetString("TrackerFilerRegexPattern", tTrackerFilerRegexPattern.Text);
            WMain.P.SetBoolean("TrackerAllowOnly5500", tTrackerAllowOnly5500.Checked);
            WMain.P.SetBoolean("TrackerDisallowMultiSameIp", tTrackerDisallowMultiSameIp.Checked);
            WMain.P.SetBoolean("HostTrackerClientLogin", bHostTrackerClientLogin.Checked);

            // Runs after the filter, port and login settings above are stored, and before the
            // clone list is rebuilt.
            Pitbull.WTracker.HTracker.KickIllegalServers();

            // The clone list is replaced from the list view, in view order.
            Pitbull.WTracker.HTracker.ClearCloneList();
            foreach (ListViewItem item in lTrackerClones.Items)
            {
                string ip = item.Text;
                Pitbull.WTracker.HTracker.AddToCloneList(ip, item.Checked);
            }

            WMain.P.SetBoolean("TrackerCloneEnabled", cTrackerCloneEnabled.Checked);
            WMain.P.SetBoolean("TrackerCloneNoLogs", bTrackerCloneNoLogs.Checked);
            WMain.P.SetInteger("TrackerCloneInterval", int.Parse(tTrackerCloneInterval.Text));

            WMain.P.SetBoolean("TrackerHostLogConnect", cTrackerHostLogConnect.Checked);
            WMain.P.SetBoolean("TrackerHostLogRegister", cTrackerHostLogRegister.Checked);
            WMain.P.SetBoolean("TrackerHostLogModify", cTrackerHostLogModify.Checked);
            WMain.P.SetBoolean("TrackerHostLogDelete", cTrackerHostLogDelete.Checked);
            WMain.P.SetBoolean("TrackerHostLogErrors", cTrackerHostLogErrors.Checked);
            WMain.P.SetBoolean("TrackerHostLogInvalidAccess", cTrackerHostLogInvalidAccess.Checked);

            WMain.P.SetBoolean("TrackerHostRefreshLimit", cTrackerHostRefreshLimit.Checked);
            WMain.P.SetBoolean("TrackerHostAntiSpam", cTrackerHostAntiSpam.Checked);
            WMain.P.SetInteger("TrackerHostAntiSpamBanTime", int.Parse(cTrackerHostAntiSpamBanTime.Text));
            WMain.P.SetInteger("TrackerHostRefreshSeconds", int.Parse(tTrackerHostRefreshSeconds.Text));
            // The combo uses DropDownList style, so the index always refers to one of the four
            // listed items unless nothing is selected.
            WMain.P.SetInteger("TextEncoding", cTextEncoding.SelectedIndex);
            #endregion

            // Persists everything set above, then closes and disposes, so this instance cannot be
            // shown again.
            WMain.SavePrefs();
            this.Close();
            this.Dispose();
        }

        /// <summary>
        /// Closes without writing the edits; an auth type already reset by Load stays reset in the
        /// store.
        /// </summary>
        private void btnDiscard_Click(object sender, EventArgs e)
        {
            this.Close();
            this.Dispose();
        }
        /// <summary>
        /// Filters typed keys for the numeric boxes. Control characters pass, so pasted text is not
        /// filtered and can still reach Save with non-digits. A single '.' is allowed, but Save
        /// later refuses it.
        /// </summary>
        private void NumericOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            //only allow control characters, digits, and one decimal point
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.') { e.Handled = true; }
            // The sender is cast to TextBox; InitializeComponent attaches this handler only to
            // TextBox KeyPress events.
            if (e.KeyChar == '.' && (sender as System.Windows.Forms.TextBox).Text.IndexOf('.') > -1) { e.Handled = true; }
        }


        #region Tracker
        /// <summary>
        /// Tag stays null; only the text and checkbox state are read back on Save.
        /// </summary>
        private void AddToBanTrackerViewer(string ip, bool enabled)
        {
            var item = new ListViewItem(ip) { Tag = null, Checked = enabled };
            lTrackerBans.Items.Add(item);
        }
        /// <summary>
        /// Adds the typed IP to the ban list view, checked, once it passes Utils.IsValidIp and is
        /// not already listed.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            string ip = tTrackerBanIp.Text;
            if (!Utils.IsValidIp(ip, true))
            {
                MessageBox.Show("You must provide a valid IP address", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Duplicates are found by exact, case-sensitive text match; the first match shows the
            // error and returns.
            foreach (ListViewItem c in lTrackerBans.Items.Cast<ListViewItem>().Where(c => c.Text == ip))
            {
                MessageBox.Show("That IP is already banned", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            AddToBanTrackerViewer(ip, true);
        }
        /// <summary>
        /// The selection is copied to an array first, because removing items changes SelectedItems
        /// while it is being walked.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var items = new ListViewItem[lTrackerBans.SelectedItems.Count];
            lTrackerBans.SelectedItems.CopyTo(items, 0);
            foreach (ListViewItem c in items) lTrackerBans.Items.Remove(c);
        }
        /// <summary>
        /// The address gets no format check, unlike the ban IP; only exact duplicates are refused.
        /// </summary>
        private void TrackerCloneAdd_Click(object sender, EventArgs e)
        {
            string address = TrackerCloneAddress.Text;
            foreach (ListViewItem c in lTrackerClones.Items.Cast<ListViewItem>().Where(c => c.Text == address))
            {
                MessageBox.Show("That Address is already banned", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            AddToBanTrackerCloneViewer(address, true);
        }
        /// <summary>
        /// The selection is copied first for the same reason as in the ban list's Delete.
        /// </summary>
        private void TrackerCloneDel_Click(object sender, EventArgs e)
        {
            var items = new ListViewItem[lTrackerClones.SelectedItems.Count];
            lTrackerClones.SelectedItems.CopyTo(items, 0);
            foreach (ListViewItem c in items) lTrackerClones.Items.Remove(c);
        }
        /// <summary>
        /// Items are added checked when the user adds them, and take the stored enabled flag when
        /// loaded.
        /// </summary>
        private void AddToBanTrackerCloneViewer(string ip, bool enabled)
        {
            var item = new ListViewItem(ip) { Tag = null, Checked = enabled };
            lTrackerClones.Items.Add(item);
        }
        #endregion

        /// <summary>
        /// Releases designer components before the base form cleans up its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires its events: Save, Discard, the list Add and Delete buttons,
        /// Load, and the numeric KeyPress filter on the seven boxes that Save parses as int.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WProperties));
            this.btnDiscard = new Button();
            this.btnSave = new Button();
            this.tabControl5 = new TabControl();
            this.tabTrackerGeneral = new TabPage();
            this.tabControl8 = new TabControl();
            this.tabPage5 = new TabPage();
            this.label67 = new Label();
            this.tHostTrackerExpire = new TextBox();
            this.label19 = new Label();
            this.tHostTrackerPortRegister = new TextBox();
            this.label41 = new Label();
            this.tHostTrackerPortClient = new TextBox();
            this.label40 = new Label();
            this.tabPage6 = new TabPage();
            this.tTrackerSqlIgnoreFakes = new CheckBox();
            this.tTrackerSqlPassword = new TextBox();
            this.label65 = new Label();
            this.tTrackerSqlLogin = new TextBox();
            this.label64 = new Label();
            this.tTrackerSqlDatabase = new TextBox();
            this.label63 = new Label();
            this.tTrackerSqlAddress = new TextBox();
            this.label62 = new Label();
            this.tTrackerSqlPort = new TextBox();
            this.label61 = new Label();
            this.tTrackerSqlEnabled = new CheckBox();
            this.tabPage7 = new TabPage();
            this.label79 = new Label();
            this.cTrackerHostAntiSpamBanTime = new TextBox();
            this.label80 = new Label();
            this.label78 = new Label();
            this.cTrackerHostAntiSpam = new CheckBox();
            this.label76 = new Label();
            this.tTrackerHostRefreshSeconds = new TextBox();
            this.label77 = new Label();
            this.label75 = new Label();
            this.cTrackerHostRefreshLimit = new CheckBox();
            this.tabTrackerFakeServers = new TabPage();
            this.label72 = new Label();
            this.label42 = new Label();
            this.gTrackerFakeServers = new DataGridView();
            this.FakeIp = new DataGridViewTextBoxColumn();
            this.FakePort = new DataGridViewTextBoxColumn();
            this.FakeUsers = new DataGridViewTextBoxColumn();
            this.FakeName = new DataGridViewTextBoxColumn();
            this.FakeDesc = new DataGridViewTextBoxColumn();
            this.tabTrackerBan = new TabPage();
            this.button1 = new Button();
            this.button2 = new Button();
            this.lTrackerBans = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.label43 = new Label();
            this.tTrackerBanIp = new TextBox();
            this.label45 = new Label();
            this.tabTrackerFilter = new TabPage();
            this.cTrackerRegexFilterIgnoreCase = new CheckBox();
            this.cTrackerWordFilterIgnoreCase = new CheckBox();
            this.tTrackerDisallowMultiSameIp = new CheckBox();
            this.tTrackerAllowOnly5500 = new CheckBox();
            this.cTrackerRegexFilter = new CheckBox();
            this.cTrackerWordFilter = new CheckBox();
            this.label47 = new Label();
            this.tTrackerFilerRegexPattern = new TextBox();
            this.label46 = new Label();
            this.tTrackerFilerWordList = new TextBox();
            this.label44 = new Label();
            this.tabTrackerAccess = new TabPage();
            this.bHostTrackerClientLogin = new CheckBox();
            this.label51 = new Label();
            this.label50 = new Label();
            this.gTrackerAccess = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.cHostTrackerLoginAndPass = new RadioButton();
            this.cHostTrackerPassOnly = new RadioButton();
            this.cHostTrackerNoLogin = new RadioButton();
            this.tabTrackerLogging = new TabPage();
            this.cTrackerHostLogInvalidAccess = new CheckBox();
            this.cTrackerHostLogErrors = new CheckBox();
            this.cTrackerHostLogDelete = new CheckBox();
            this.cTrackerHostLogModify = new CheckBox();
            this.cTrackerHostLogRegister = new CheckBox();
            this.cTrackerHostLogConnect = new CheckBox();
            this.tabTrackerClone = new TabPage();
            this.label73 = new Label();
            this.tTrackerCloneInterval = new TextBox();
            this.label74 = new Label();
            this.bTrackerCloneNoLogs = new CheckBox();
            this.TrackerCloneDel = new Button();
            this.TrackerCloneAdd = new Button();
            this.TrackerCloneAddress = new TextBox();
            this.label60 = new Label();
            this.label59 = new Label();
            this.lTrackerClones = new ListView();
            this.columnHeader2 = new ColumnHeader();
            this.cTrackerCloneEnabled = new CheckBox();
            this.label49 = new Label();
            this.groupBox15 = new GroupBox();
            this.cTextEncoding = new ComboBox();
            this.tabControl5.SuspendLayout();
            this.tabTrackerGeneral.SuspendLayout();
            this.tabControl8.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tabTrackerFakeServers.SuspendLayout();
            ((ISupportInitialize)(this.gTrackerFakeServers)).BeginInit();
            this.tabTrackerBan.SuspendLayout();
            this.tabTrackerFilter.SuspendLayout();
            this.tabTrackerAccess.SuspendLayout();
            ((ISupportInitialize)(this.gTrackerAccess)).BeginInit();
            this.tabTrackerLogging.SuspendLayout();
            this.tabTrackerClone.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDiscard
            // 
            this.btnDiscard.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnDiscard.Location = new Point(8, 376);
            this.btnDiscard.Name = "btnDiscard";
            this.btnDiscard.Size = new Size(75, 23);
            this.btnDiscard.TabIndex = 3;
            this.btnDiscard.Text = "Discard";
            this.btnDiscard.UseVisualStyleBackColor = true;
            this.btnDiscard.Click += new EventHandler(this.btnDiscard_Click);
            // 
            // btnSave
            // 
            this.btnSave.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new Point(424, 376);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // tabControl5
            // 
            this.tabControl5.Controls.Add(this.tabTrackerGeneral);
            this.tabControl5.Controls.Add(this.tabTrackerFakeServers);
            this.tabControl5.Controls.Add(this.tabTrackerBan);
            this.tabControl5.Controls.Add(this.tabTrackerFilter);
            this.tabControl5.Controls.Add(this.tabTrackerAccess);
            this.tabControl5.Controls.Add(this.tabTrackerLogging);
            this.tabControl5.Controls.Add(this.tabTrackerClone);
            this.tabControl5.Location = new Point(8, 8);
            this.tabControl5.Name = "tabControl5";
            this.tabControl5.SelectedIndex = 0;
            this.tabControl5.Size = new Size(496, 368);
            this.tabControl5.TabIndex = 6;
            // 
            // tabTrackerGeneral
            // 
            this.tabTrackerGeneral.Controls.Add(this.tabControl8);
            this.tabTrackerGeneral.Location = new Point(4, 22);
            this.tabTrackerGeneral.Name = "tabTrackerGeneral";
            this.tabTrackerGeneral.Padding = new Padding(3);
            this.tabTrackerGeneral.Size = new Size(488, 342);
            this.tabTrackerGeneral.TabIndex = 0;
            this.tabTrackerGeneral.Text = "General";
            this.tabTrackerGeneral.UseVisualStyleBackColor = true;
            // 
            // tabControl8
            // 
            this.tabControl8.Controls.Add(this.tabPage5);
            this.tabControl8.Controls.Add(this.tabPage6);
            this.tabControl8.Controls.Add(this.tabPage7);
            this.tabControl8.Location = new Point(8, 8);
            this.tabControl8.Name = "tabControl8";
            this.tabControl8.SelectedIndex = 0;
            this.tabControl8.Size = new Size(480, 328);
            this.tabControl8.TabIndex = 93;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox15);
            this.tabPage5.Controls.Add(this.label67);
            this.tabPage5.Controls.Add(this.tHostTrackerExpire);
            this.tabPage5.Controls.Add(this.label19);
            this.tabPage5.Controls.Add(this.tHostTrackerPortRegister);
            this.tabPage5.Controls.Add(this.label41);
            this.tabPage5.Controls.Add(this.tHostTrackerPortClient);
            this.tabPage5.Controls.Add(this.label40);
            this.tabPage5.Location = new Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new Padding(3);
            this.tabPage5.Size = new Size(472, 302);
            this.tabPage5.TabIndex = 0;
            this.tabPage5.Text = "Main";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // label67
            // 
            this.label67.AutoSize = true;
            this.label67.Location = new Point(192, 64);
            this.label67.Name = "label67";
            this.label67.Size = new Size(117, 13);
            this.label67.TabIndex = 100;
            this.label67.Text = "seconds (if no updates)";
            // 
            // tHostTrackerExpire
            // 
            this.tHostTrackerExpire.Location = new Point(112, 56);
            this.tHostTrackerExpire.Name = "tHostTrackerExpire";
            this.tHostTrackerExpire.Size = new Size(67, 20);
            this.tHostTrackerExpire.TabIndex = 98;
            this.tHostTrackerExpire.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new Point(8, 64);
            this.label19.Name = "label19";
            this.label19.Size = new Size(98, 13);
            this.label19.TabIndex = 99;
            this.label19.Text = "Servers expire after";
            // 
            // tHostTrackerPortRegister
            // 
            this.tHostTrackerPortRegister.Location = new Point(112, 32);
            this.tHostTrackerPortRegister.Name = "tHostTrackerPortRegister";
            this.tHostTrackerPortRegister.Size = new Size(67, 20);
            this.tHostTrackerPortRegister.TabIndex = 96;
            this.tHostTrackerPortRegister.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new Point(8, 40);
            this.label41.Name = "label41";
            this.label41.Size = new Size(74, 13);
            this.label41.TabIndex = 97;
            this.label41.Text = "Register Port :";
            // 
            // tHostTrackerPortClient
            // 
            this.tHostTrackerPortClient.Location = new Point(112, 8);
            this.tHostTrackerPortClient.Name = "tHostTrackerPortClient";
            this.tHostTrackerPortClient.Size = new Size(67, 20);
            this.tHostTrackerPortClient.TabIndex = 94;
            this.tHostTrackerPortClient.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new Point(8, 16);
            this.label40.Name = "label40";
            this.label40.Size = new Size(61, 13);
            this.label40.TabIndex = 95;
            this.label40.Text = "Client Port :";
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.tTrackerSqlIgnoreFakes);
            this.tabPage6.Controls.Add(this.tTrackerSqlPassword);
            this.tabPage6.Controls.Add(this.label65);
            this.tabPage6.Controls.Add(this.tTrackerSqlLogin);
            this.tabPage6.Controls.Add(this.label64);
            this.tabPage6.Controls.Add(this.tTrackerSqlDatabase);
            this.tabPage6.Controls.Add(this.label63);
            this.tabPage6.Controls.Add(this.tTrackerSqlAddress);
            this.tabPage6.Controls.Add(this.label62);
            this.tabPage6.Controls.Add(this.tTrackerSqlPort);
            this.tabPage6.Controls.Add(this.label61);
            this.tabPage6.Controls.Add(this.tTrackerSqlEnabled);
            this.tabPage6.Location = new Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new Padding(3);
            this.tabPage6.Size = new Size(472, 302);
            this.tabPage6.TabIndex = 1;
            this.tabPage6.Text = "SQL Sync";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // tTrackerSqlIgnoreFakes
            // 
            this.tTrackerSqlIgnoreFakes.AutoSize = true;
            this.tTrackerSqlIgnoreFakes.Location = new Point(8, 152);
            this.tTrackerSqlIgnoreFakes.Name = "tTrackerSqlIgnoreFakes";
            this.tTrackerSqlIgnoreFakes.Size = new Size(135, 17);
            this.tTrackerSqlIgnoreFakes.TabIndex = 121;
            this.tTrackerSqlIgnoreFakes.Text = "Ignore the fake servers";
            this.tTrackerSqlIgnoreFakes.UseVisualStyleBackColor = true;
            // 
            // tTrackerSqlPassword
            // 
            this.tTrackerSqlPassword.Location = new Point(248, 96);
            this.tTrackerSqlPassword.Name = "tTrackerSqlPassword";
            this.tTrackerSqlPassword.PasswordChar = '*';
            this.tTrackerSqlPassword.Size = new Size(216, 20);
            this.tTrackerSqlPassword.TabIndex = 119;
            // 
            // label65
            // 
            this.label65.AutoSize = true;
            this.label65.Location = new Point(8, 104);
            this.label65.Name = "label65";
            this.label65.Size = new Size(59, 13);
            this.label65.TabIndex = 120;
            this.label65.Text = "Password :";
            // 
            // tTrackerSqlLogin
            // 
            this.tTrackerSqlLogin.Location = new Point(248, 72);
            this.tTrackerSqlLogin.Name = "tTrackerSqlLogin";
            this.tTrackerSqlLogin.Size = new Size(216, 20);
            this.tTrackerSqlLogin.TabIndex = 117;
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.Location = new Point(8, 80);
            this.label64.Name = "label64";
            this.label64.Size = new Size(39, 13);
            this.label64.TabIndex = 118;
            this.label64.Text = "Login :";
            // 
            // tTrackerSqlDatabase
            // 
            this.tTrackerSqlDatabase.Location = new Point(248, 120);
            this.tTrackerSqlDatabase.Name = "tTrackerSqlDatabase";
            this.tTrackerSqlDatabase.Size = new Size(216, 20);
            this.tTrackerSqlDatabase.TabIndex = 115;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.Location = new Point(8, 128);
            this.label63.Name = "label63";
            this.label63.Size = new Size(59, 13);
            this.label63.TabIndex = 116;
            this.label63.Text = "Database :";
            // 
            // tTrackerSqlAddress
            // 
            this.tTrackerSqlAddress.Location = new Point(248, 24);
            this.tTrackerSqlAddress.Name = "tTrackerSqlAddress";
            this.tTrackerSqlAddress.Size = new Size(216, 20);
            this.tTrackerSqlAddress.TabIndex = 113;
            // 
            // label62
            // 
            this.label62.AutoSize = true;
            this.label62.Location = new Point(8, 32);
            this.label62.Name = "label62";
            this.label62.Size = new Size(51, 13);
            this.label62.TabIndex = 114;
            this.label62.Text = "Address :";
            // 
            // tTrackerSqlPort
            // 
            this.tTrackerSqlPort.Location = new Point(248, 48);
            this.tTrackerSqlPort.Name = "tTrackerSqlPort";
            this.tTrackerSqlPort.Size = new Size(216, 20);
            this.tTrackerSqlPort.TabIndex = 111;
            this.tTrackerSqlPort.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label61
            // 
            this.label61.AutoSize = true;
            this.label61.Location = new Point(8, 56);
            this.label61.Name = "label61";
            this.label61.Size = new Size(32, 13);
            this.label61.TabIndex = 112;
            this.label61.Text = "Port :";
            // 
            // tTrackerSqlEnabled
            // 
            this.tTrackerSqlEnabled.AutoSize = true;
            this.tTrackerSqlEnabled.Location = new Point(8, 8);
            this.tTrackerSqlEnabled.Name = "tTrackerSqlEnabled";
            this.tTrackerSqlEnabled.Size = new Size(192, 17);
            this.tTrackerSqlEnabled.TabIndex = 110;
            this.tTrackerSqlEnabled.Text = "Synchronize with an SQL database";
            this.tTrackerSqlEnabled.UseVisualStyleBackColor = true;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.label79);
            this.tabPage7.Controls.Add(this.cTrackerHostAntiSpamBanTime);
            this.tabPage7.Controls.Add(this.label80);
            this.tabPage7.Controls.Add(this.label78);
            this.tabPage7.Controls.Add(this.cTrackerHostAntiSpam);
            this.tabPage7.Controls.Add(this.label76);
            this.tabPage7.Controls.Add(this.tTrackerHostRefreshSeconds);
            this.tabPage7.Controls.Add(this.label77);
            this.tabPage7.Controls.Add(this.label75);
            this.tabPage7.Controls.Add(this.cTrackerHostRefreshLimit);
            this.tabPage7.Location = new Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Size = new Size(472, 302);
            this.tabPage7.TabIndex = 2;
            this.tabPage7.Text = "Anit-Spam";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // label79
            // 
            this.label79.AutoSize = true;
            this.label79.Location = new Point(160, 136);
            this.label79.Name = "label79";
            this.label79.Size = new Size(47, 13);
            this.label79.TabIndex = 120;
            this.label79.Text = "seconds";
            // 
            // cTrackerHostAntiSpamBanTime
            // 
            this.cTrackerHostAntiSpamBanTime.Location = new Point(88, 128);
            this.cTrackerHostAntiSpamBanTime.Name = "cTrackerHostAntiSpamBanTime";
            this.cTrackerHostAntiSpamBanTime.Size = new Size(67, 20);
            this.cTrackerHostAntiSpamBanTime.TabIndex = 118;
            this.cTrackerHostAntiSpamBanTime.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label80
            // 
            this.label80.AutoSize = true;
            this.label80.Location = new Point(8, 136);
            this.label80.Name = "label80";
            this.label80.Size = new Size(64, 13);
            this.label80.TabIndex = 119;
            this.label80.Text = "Ban time is :";
            // 
            // label78
            // 
            this.label78.Location = new Point(8, 160);
            this.label78.Name = "label78";
            this.label78.Size = new Size(456, 40);
            this.label78.TabIndex = 117;
            this.label78.Text = "If enabled Anti-Spam will instantly ban any server or client who tries to connect more than 10 times within 30 seconds.";
            // 
            // cTrackerHostAntiSpam
            // 
            this.cTrackerHostAntiSpam.AutoSize = true;
            this.cTrackerHostAntiSpam.Location = new Point(8, 112);
            this.cTrackerHostAntiSpam.Name = "cTrackerHostAntiSpam";
            this.cTrackerHostAntiSpam.Size = new Size(110, 17);
            this.cTrackerHostAntiSpam.TabIndex = 116;
            this.cTrackerHostAntiSpam.Text = "Enable Anti-Spam";
            this.cTrackerHostAntiSpam.UseVisualStyleBackColor = true;
            // 
            // label76
            // 
            this.label76.AutoSize = true;
            this.label76.Location = new Point(160, 32);
            this.label76.Name = "label76";
            this.label76.Size = new Size(47, 13);
            this.label76.TabIndex = 115;
            this.label76.Text = "seconds";
            // 
            // tTrackerHostRefreshSeconds
            // 
            this.tTrackerHostRefreshSeconds.Location = new Point(88, 24);
            this.tTrackerHostRefreshSeconds.Name = "tTrackerHostRefreshSeconds";
            this.tTrackerHostRefreshSeconds.Size = new Size(67, 20);
            this.tTrackerHostRefreshSeconds.TabIndex = 113;
            this.tTrackerHostRefreshSeconds.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label77
            // 
            this.label77.AutoSize = true;
            this.label77.Location = new Point(8, 32);
            this.label77.Name = "label77";
            this.label77.Size = new Size(80, 13);
            this.label77.TabIndex = 114;
            this.label77.Text = "Refresh limit is :";
            // 
            // label75
            // 
            this.label75.Location = new Point(8, 56);
            this.label75.Name = "label75";
            this.label75.Size = new Size(456, 40);
            this.label75.TabIndex = 112;
            this.label75.Text = "Refresh limit makes it so if a user presses the refresh button to view the servers in the list their token is used up and they must wait xx seconds before they may refresh again.";
            // 
            // cTrackerHostRefreshLimit
            // 
            this.cTrackerHostRefreshLimit.AutoSize = true;
            this.cTrackerHostRefreshLimit.Location = new Point(8, 8);
            this.cTrackerHostRefreshLimit.Name = "cTrackerHostRefreshLimit";
            this.cTrackerHostRefreshLimit.Size = new Size(150, 17);
            this.cTrackerHostRefreshLimit.TabIndex = 111;
            this.cTrackerHostRefreshLimit.Text = "Enable tracker refresh limit";
            this.cTrackerHostRefreshLimit.UseVisualStyleBackColor = true;
            // 
            // tabTrackerFakeServers
            // 
            this.tabTrackerFakeServers.Controls.Add(this.label72);
            this.tabTrackerFakeServers.Controls.Add(this.label42);
            this.tabTrackerFakeServers.Controls.Add(this.gTrackerFakeServers);
            this.tabTrackerFakeServers.Location = new Point(4, 22);
            this.tabTrackerFakeServers.Name = "tabTrackerFakeServers";
            this.tabTrackerFakeServers.Padding = new Padding(3);
            this.tabTrackerFakeServers.Size = new Size(488, 342);
            this.tabTrackerFakeServers.TabIndex = 1;
            this.tabTrackerFakeServers.Text = "Fakes";
            this.tabTrackerFakeServers.UseVisualStyleBackColor = true;
            // 
            // label72
            // 
            this.label72.Location = new Point(8, 304);
            this.label72.Name = "label72";
            this.label72.Size = new Size(384, 29);
            this.label72.TabIndex = 93;
            this.label72.Text = "Note - You may leave the IP, Port and Users empty they will be automatically filled in with defaults.";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new Point(8, 8);
            this.label42.Name = "label42";
            this.label42.Size = new Size(76, 13);
            this.label42.TabIndex = 92;
            this.label42.Text = "Fake Servers :";
            // 
            // gTrackerFakeServers
            // 
            this.gTrackerFakeServers.AllowUserToResizeRows = false;
            this.gTrackerFakeServers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gTrackerFakeServers.Columns.AddRange(new DataGridViewColumn[] {
            this.FakeIp,
            this.FakePort,
            this.FakeUsers,
            this.FakeName,
            this.FakeDesc});
            this.gTrackerFakeServers.Location = new Point(8, 24);
            this.gTrackerFakeServers.Name = "gTrackerFakeServers";
            this.gTrackerFakeServers.Size = new Size(472, 280);
            this.gTrackerFakeServers.TabIndex = 91;
            // 
            // FakeIp
            // 
            this.FakeIp.HeaderText = "IP";
            this.FakeIp.Name = "FakeIp";
            // 
            // FakePort
            // 
            this.FakePort.HeaderText = "Port";
            this.FakePort.Name = "FakePort";
            // 
            // FakeUsers
            // 
            this.FakeUsers.HeaderText = "Users";
            this.FakeUsers.Name = "FakeUsers";
            // 
            // FakeName
            // 
            this.FakeName.HeaderText = "Name";
            this.FakeName.Name = "FakeName";
            // 
            // FakeDesc
            // 
            this.FakeDesc.HeaderText = "Description";
            this.FakeDesc.Name = "FakeDesc";
            // 
            // tabTrackerBan
            // 
            this.tabTrackerBan.Controls.Add(this.button1);
            this.tabTrackerBan.Controls.Add(this.button2);
            this.tabTrackerBan.Controls.Add(this.lTrackerBans);
            this.tabTrackerBan.Controls.Add(this.label43);
            this.tabTrackerBan.Controls.Add(this.tTrackerBanIp);
            this.tabTrackerBan.Controls.Add(this.label45);
            this.tabTrackerBan.Location = new Point(4, 22);
            this.tabTrackerBan.Name = "tabTrackerBan";
            this.tabTrackerBan.Size = new Size(488, 342);
            this.tabTrackerBan.TabIndex = 3;
            this.tabTrackerBan.Text = "Ban";
            this.tabTrackerBan.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new Point(88, 312);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 22;
            this.button1.Text = "Delete";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.button2.Location = new Point(11, 312);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 23;
            this.button2.Text = "Add";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // lTrackerBans
            // 
            this.lTrackerBans.CheckBoxes = true;
            this.lTrackerBans.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1});
            this.lTrackerBans.Location = new Point(8, 8);
            this.lTrackerBans.Name = "lTrackerBans";
            this.lTrackerBans.Size = new Size(472, 272);
            this.lTrackerBans.TabIndex = 21;
            this.lTrackerBans.UseCompatibleStateImageBehavior = false;
            this.lTrackerBans.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "IP";
            this.columnHeader1.Width = 312;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new Point(160, 288);
            this.label43.Name = "label43";
            this.label43.Size = new Size(229, 13);
            this.label43.TabIndex = 20;
            this.label43.Text = "Note - You may use * wildcards like 192.168.*.*";
            // 
            // tTrackerBanIp
            // 
            this.tTrackerBanIp.Location = new Point(32, 288);
            this.tTrackerBanIp.Name = "tTrackerBanIp";
            this.tTrackerBanIp.Size = new Size(100, 20);
            this.tTrackerBanIp.TabIndex = 17;
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new Point(8, 288);
            this.label45.Name = "label45";
            this.label45.Size = new Size(23, 13);
            this.label45.TabIndex = 14;
            this.label45.Text = "IP :";
            // 
            // tabTrackerFilter
            // 
            this.tabTrackerFilter.Controls.Add(this.cTrackerRegexFilterIgnoreCase);
            this.tabTrackerFilter.Controls.Add(this.cTrackerWordFilterIgnoreCase);
            this.tabTrackerFilter.Controls.Add(this.tTrackerDisallowMultiSameIp);
            this.tabTrackerFilter.Controls.Add(this.tTrackerAllowOnly5500);
            this.tabTrackerFilter.Controls.Add(this.cTrackerRegexFilter);
            this.tabTrackerFilter.Controls.Add(this.cTrackerWordFilter);
            this.tabTrackerFilter.Controls.Add(this.label47);
            this.tabTrackerFilter.Controls.Add(this.tTrackerFilerRegexPattern);
            this.tabTrackerFilter.Controls.Add(this.label46);
            this.tabTrackerFilter.Controls.Add(this.tTrackerFilerWordList);
            this.tabTrackerFilter.Controls.Add(this.label44);
            this.tabTrackerFilter.Location = new Point(4, 22);
            this.tabTrackerFilter.Name = "tabTrackerFilter";
            this.tabTrackerFilter.Size = new Size(488, 342);
            this.tabTrackerFilter.TabIndex = 4;
            this.tabTrackerFilter.Text = "Filter";
            this.tabTrackerFilter.UseVisualStyleBackColor = true;
            // 
            // cTrackerRegexFilterIgnoreCase
            // 
            this.cTrackerRegexFilterIgnoreCase.AutoSize = true;
            this.cTrackerRegexFilterIgnoreCase.Location = new Point(232, 64);
            this.cTrackerRegexFilterIgnoreCase.Name = "cTrackerRegexFilterIgnoreCase";
            this.cTrackerRegexFilterIgnoreCase.Size = new Size(102, 17);
            this.cTrackerRegexFilterIgnoreCase.TabIndex = 10;
            this.cTrackerRegexFilterIgnoreCase.Text = "Case insensitive";
            this.cTrackerRegexFilterIgnoreCase.UseVisualStyleBackColor = true;
            // 
            // cTrackerWordFilterIgnoreCase
            // 
            this.cTrackerWordFilterIgnoreCase.AutoSize = true;
            this.cTrackerWordFilterIgnoreCase.Location = new Point(232, 8);
            this.cTrackerWordFilterIgnoreCase.Name = "cTrackerWordFilterIgnoreCase";
            this.cTrackerWordFilterIgnoreCase.Size = new Size(102, 17);
            this.cTrackerWordFilterIgnoreCase.TabIndex = 9;
            this.cTrackerWordFilterIgnoreCase.Text = "Case insensitive";
            this.cTrackerWordFilterIgnoreCase.UseVisualStyleBackColor = true;
            // 
            // tTrackerDisallowMultiSameIp
            // 
            this.tTrackerDisallowMultiSameIp.AutoSize = true;
            this.tTrackerDisallowMultiSameIp.Location = new Point(8, 152);
            this.tTrackerDisallowMultiSameIp.Name = "tTrackerDisallowMultiSameIp";
            this.tTrackerDisallowMultiSameIp.Size = new Size(196, 17);
            this.tTrackerDisallowMultiSameIp.TabIndex = 8;
            this.tTrackerDisallowMultiSameIp.Text = "Disallow multiple listing from same IP";
            this.tTrackerDisallowMultiSameIp.UseVisualStyleBackColor = true;
            // 
            // tTrackerAllowOnly5500
            // 
            this.tTrackerAllowOnly5500.AutoSize = true;
            this.tTrackerAllowOnly5500.Location = new Point(8, 128);
            this.tTrackerAllowOnly5500.Name = "tTrackerAllowOnly5500";
            this.tTrackerAllowOnly5500.Size = new Size(214, 17);
            this.tTrackerAllowOnly5500.TabIndex = 7;
            this.tTrackerAllowOnly5500.Text = "Only allow servers using port 5500 to list";
            this.tTrackerAllowOnly5500.UseVisualStyleBackColor = true;
            // 
            // cTrackerRegexFilter
            // 
            this.cTrackerRegexFilter.AutoSize = true;
            this.cTrackerRegexFilter.Location = new Point(8, 64);
            this.cTrackerRegexFilter.Name = "cTrackerRegexFilter";
            this.cTrackerRegexFilter.Size = new Size(154, 17);
            this.cTrackerRegexFilter.TabIndex = 6;
            this.cTrackerRegexFilter.Text = "Use Pattern (RegExp) Filter";
            this.cTrackerRegexFilter.UseVisualStyleBackColor = true;
            // 
            // cTrackerWordFilter
            // 
            this.cTrackerWordFilter.AutoSize = true;
            this.cTrackerWordFilter.Location = new Point(8, 8);
            this.cTrackerWordFilter.Name = "cTrackerWordFilter";
            this.cTrackerWordFilter.Size = new Size(99, 17);
            this.cTrackerWordFilter.TabIndex = 5;
            this.cTrackerWordFilter.Text = "Use Word Filter";
            this.cTrackerWordFilter.UseVisualStyleBackColor = true;
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new Point(8, 320);
            this.label47.Name = "label47";
            this.label47.Size = new Size(410, 13);
            this.label47.TabIndex = 4;
            this.label47.Text = "Note - Any server using the above words/patterns will be unable to list on your tracker";
            // 
            // tTrackerFilerRegexPattern
            // 
            this.tTrackerFilerRegexPattern.Location = new Point(8, 104);
            this.tTrackerFilerRegexPattern.Name = "tTrackerFilerRegexPattern";
            this.tTrackerFilerRegexPattern.Size = new Size(472, 20);
            this.tTrackerFilerRegexPattern.TabIndex = 3;
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new Point(8, 88);
            this.label46.Name = "label46";
            this.label46.Size = new Size(263, 13);
            this.label46.TabIndex = 2;
            this.label46.Text = "Banned pattern (separate with | as normal) to disallow :";
            // 
            // tTrackerFilerWordList
            // 
            this.tTrackerFilerWordList.Location = new Point(8, 40);
            this.tTrackerFilerWordList.Name = "tTrackerFilerWordList";
            this.tTrackerFilerWordList.Size = new Size(472, 20);
            this.tTrackerFilerWordList.TabIndex = 1;
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new Point(8, 24);
            this.label44.Name = "label44";
            this.label44.Size = new Size(235, 13);
            this.label44.TabIndex = 0;
            this.label44.Text = "Banned words (separated by space) to disallow :";
            // 
            // tabTrackerAccess
            // 
            this.tabTrackerAccess.Controls.Add(this.bHostTrackerClientLogin);
            this.tabTrackerAccess.Controls.Add(this.label51);
            this.tabTrackerAccess.Controls.Add(this.label50);
            this.tabTrackerAccess.Controls.Add(this.gTrackerAccess);
            this.tabTrackerAccess.Controls.Add(this.cHostTrackerLoginAndPass);
            this.tabTrackerAccess.Controls.Add(this.cHostTrackerPassOnly);
            this.tabTrackerAccess.Controls.Add(this.cHostTrackerNoLogin);
            this.tabTrackerAccess.Location = new Point(4, 22);
            this.tabTrackerAccess.Name = "tabTrackerAccess";
            this.tabTrackerAccess.Size = new Size(488, 342);
            this.tabTrackerAccess.TabIndex = 5;
            this.tabTrackerAccess.Text = "Access";
            this.tabTrackerAccess.UseVisualStyleBackColor = true;
            // 
            // bHostTrackerClientLogin
            // 
            this.bHostTrackerClientLogin.AutoSize = true;
            this.bHostTrackerClientLogin.Location = new Point(8, 320);
            this.bHostTrackerClientLogin.Name = "bHostTrackerClientLogin";
            this.bHostTrackerClientLogin.Size = new Size(231, 17);
            this.bHostTrackerClientLogin.TabIndex = 95;
            this.bHostTrackerClientLogin.Text = "Clients must use the login as well as servers";
            this.bHostTrackerClientLogin.UseVisualStyleBackColor = true;
            // 
            // label51
            // 
            this.label51.Location = new Point(208, 40);
            this.label51.Name = "label51";
            this.label51.Size = new Size(272, 48);
            this.label51.TabIndex = 94;
            this.label51.Text = "Note - If you choose to require a password only then leave the login empty and just put passwords in the box below.";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new Point(8, 80);
            this.label50.Name = "label50";
            this.label50.Size = new Size(106, 13);
            this.label50.TabIndex = 93;
            this.label50.Text = "Login & Password list :";
            // 
            // gTrackerAccess
            // 
            this.gTrackerAccess.AllowUserToResizeRows = false;
            this.gTrackerAccess.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gTrackerAccess.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.gTrackerAccess.Location = new Point(8, 96);
            this.gTrackerAccess.Name = "gTrackerAccess";
            this.gTrackerAccess.Size = new Size(472, 216);
            this.gTrackerAccess.TabIndex = 92;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Login";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Password";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 184;
            // 
            // cHostTrackerLoginAndPass
            // 
            this.cHostTrackerLoginAndPass.AutoSize = true;
            this.cHostTrackerLoginAndPass.Location = new Point(8, 56);
            this.cHostTrackerLoginAndPass.Name = "cHostTrackerLoginAndPass";
            this.cHostTrackerLoginAndPass.Size = new Size(156, 17);
            this.cHostTrackerLoginAndPass.TabIndex = 2;
            this.cHostTrackerLoginAndPass.TabStop = true;
            this.cHostTrackerLoginAndPass.Text = "Require login and password";
            this.cHostTrackerLoginAndPass.UseVisualStyleBackColor = true;
            // 
            // cHostTrackerPassOnly
            // 
            this.cHostTrackerPassOnly.AutoSize = true;
            this.cHostTrackerPassOnly.Location = new Point(8, 32);
            this.cHostTrackerPassOnly.Name = "cHostTrackerPassOnly";
            this.cHostTrackerPassOnly.Size = new Size(132, 17);
            this.cHostTrackerPassOnly.TabIndex = 1;
            this.cHostTrackerPassOnly.TabStop = true;
            this.cHostTrackerPassOnly.Text = "Require password only";
            this.cHostTrackerPassOnly.UseVisualStyleBackColor = true;
            // 
            // cHostTrackerNoLogin
            // 
            this.cHostTrackerNoLogin.AutoSize = true;
            this.cHostTrackerNoLogin.Location = new Point(8, 8);
            this.cHostTrackerNoLogin.Name = "cHostTrackerNoLogin";
            this.cHostTrackerNoLogin.Size = new Size(175, 17);
            this.cHostTrackerNoLogin.TabIndex = 0;
            this.cHostTrackerNoLogin.TabStop = true;
            this.cHostTrackerNoLogin.Text = "No passwords or logins required";
            this.cHostTrackerNoLogin.UseVisualStyleBackColor = true;
            // 
            // tabTrackerLogging
            // 
            this.tabTrackerLogging.Controls.Add(this.cTrackerHostLogInvalidAccess);
            this.tabTrackerLogging.Controls.Add(this.cTrackerHostLogErrors);
            this.tabTrackerLogging.Controls.Add(this.cTrackerHostLogDelete);
            this.tabTrackerLogging.Controls.Add(this.cTrackerHostLogModify);
            this.tabTrackerLogging.Controls.Add(this.cTrackerHostLogRegister);
            this.tabTrackerLogging.Controls.Add(this.cTrackerHostLogConnect);
            this.tabTrackerLogging.Location = new Point(4, 22);
            this.tabTrackerLogging.Name = "tabTrackerLogging";
            this.tabTrackerLogging.Size = new Size(488, 342);
            this.tabTrackerLogging.TabIndex = 2;
            this.tabTrackerLogging.Text = "Logging";
            this.tabTrackerLogging.UseVisualStyleBackColor = true;
            // 
            // cTrackerHostLogInvalidAccess
            // 
            this.cTrackerHostLogInvalidAccess.AutoSize = true;
            this.cTrackerHostLogInvalidAccess.Location = new Point(8, 128);
            this.cTrackerHostLogInvalidAccess.Name = "cTrackerHostLogInvalidAccess";
            this.cTrackerHostLogInvalidAccess.Size = new Size(116, 17);
            this.cTrackerHostLogInvalidAccess.TabIndex = 101;
            this.cTrackerHostLogInvalidAccess.Text = "Log Invalid Access";
            this.cTrackerHostLogInvalidAccess.UseVisualStyleBackColor = true;
            // 
            // cTrackerHostLogErrors
            // 
            this.cTrackerHostLogErrors.AutoSize = true;
            this.cTrackerHostLogErrors.Location = new Point(8, 104);
            this.cTrackerHostLogErrors.Name = "cTrackerHostLogErrors";
            this.cTrackerHostLogErrors.Size = new Size(74, 17);
            this.cTrackerHostLogErrors.TabIndex = 100;
            this.cTrackerHostLogErrors.Text = "Log Errors";
            this.cTrackerHostLogErrors.UseVisualStyleBackColor = true;
            // 
            // cTrackerHostLogDelete
            // 
            this.cTrackerHostLogDelete.AutoSize = true;
            this.cTrackerHostLogDelete.Location = new Point(8, 80);
            this.cTrackerHostLogDelete.Name = "cTrackerHostLogDelete";
            this.cTrackerHostLogDelete.Size = new Size(78, 17);
            this.cTrackerHostLogDelete.TabIndex = 99;
            this.cTrackerHostLogDelete.Text = "Log Delete";
            this.cTrackerHostLogDelete.UseVisualStyleBackColor = true;
            // 
            // cTrackerHostLogModify
            // 
            this.cTrackerHostLogModify.AutoSize = true;
            this.cTrackerHostLogModify.Location = new Point(8, 56);
            this.cTrackerHostLogModify.Name = "cTrackerHostLogModify";
            this.cTrackerHostLogModify.Size = new Size(78, 17);
            this.cTrackerHostLogModify.TabIndex = 98;
            this.cTrackerHostLogModify.Text = "Log Modify";
            this.cTrackerHostLogModify.UseVisualStyleBackColor = true;
            // 
            // cTrackerHostLogRegister
            // 
            this.cTrackerHostLogRegister.AutoSize = true;
            this.cTrackerHostLogRegister.Location = new Point(8, 32);
            this.cTrackerHostLogRegister.Name = "cTrackerHostLogRegister";
            this.cTrackerHostLogRegister.Size = new Size(86, 17);
            this.cTrackerHostLogRegister.TabIndex = 97;
            this.cTrackerHostLogRegister.Text = "Log Register";
            this.cTrackerHostLogRegister.UseVisualStyleBackColor = true;
            // 
            // cTrackerHostLogConnect
            // 
            this.cTrackerHostLogConnect.AutoSize = true;
            this.cTrackerHostLogConnect.Location = new Point(8, 8);
            this.cTrackerHostLogConnect.Name = "cTrackerHostLogConnect";
            this.cTrackerHostLogConnect.Size = new Size(87, 17);
            this.cTrackerHostLogConnect.TabIndex = 96;
            this.cTrackerHostLogConnect.Text = "Log Connect";
            this.cTrackerHostLogConnect.UseVisualStyleBackColor = true;
            // 
            // tabTrackerClone
            // 
            this.tabTrackerClone.Controls.Add(this.label73);
            this.tabTrackerClone.Controls.Add(this.tTrackerCloneInterval);
            this.tabTrackerClone.Controls.Add(this.label74);
            this.tabTrackerClone.Controls.Add(this.bTrackerCloneNoLogs);
            this.tabTrackerClone.Controls.Add(this.TrackerCloneDel);
            this.tabTrackerClone.Controls.Add(this.TrackerCloneAdd);
            this.tabTrackerClone.Controls.Add(this.TrackerCloneAddress);
            this.tabTrackerClone.Controls.Add(this.label60);
            this.tabTrackerClone.Controls.Add(this.label59);
            this.tabTrackerClone.Controls.Add(this.lTrackerClones);
            this.tabTrackerClone.Controls.Add(this.cTrackerCloneEnabled);
            this.tabTrackerClone.Location = new Point(4, 22);
            this.tabTrackerClone.Name = "tabTrackerClone";
            this.tabTrackerClone.Size = new Size(488, 342);
            this.tabTrackerClone.TabIndex = 6;
            this.tabTrackerClone.Text = "Clone";
            this.tabTrackerClone.UseVisualStyleBackColor = true;
            // 
            // label73
            // 
            this.label73.AutoSize = true;
            this.label73.Location = new Point(192, 56);
            this.label73.Name = "label73";
            this.label73.Size = new Size(138, 13);
            this.label73.TabIndex = 95;
            this.label73.Text = "seconds (dont go below 60)";
            // 
            // tTrackerCloneInterval
            // 
            this.tTrackerCloneInterval.Location = new Point(112, 48);
            this.tTrackerCloneInterval.Name = "tTrackerCloneInterval";
            this.tTrackerCloneInterval.Size = new Size(67, 20);
            this.tTrackerCloneInterval.TabIndex = 93;
            this.tTrackerCloneInterval.KeyPress += new KeyPressEventHandler(this.NumericOnly_KeyPress);
            // 
            // label74
            // 
            this.label74.AutoSize = true;
            this.label74.Location = new Point(8, 56);
            this.label74.Name = "label74";
            this.label74.Size = new Size(96, 13);
            this.label74.TabIndex = 94;
            this.label74.Text = "Grab servers every";
            // 
            // bTrackerCloneNoLogs
            // 
            this.bTrackerCloneNoLogs.AutoSize = true;
            this.bTrackerCloneNoLogs.Location = new Point(8, 32);
            this.bTrackerCloneNoLogs.Name = "bTrackerCloneNoLogs";
            this.bTrackerCloneNoLogs.Size = new Size(194, 17);
            this.bTrackerCloneNoLogs.TabIndex = 15;
            this.bTrackerCloneNoLogs.Text = "Dont show added/modified logs etc";
            this.bTrackerCloneNoLogs.UseVisualStyleBackColor = true;
            // 
            // TrackerCloneDel
            // 
            this.TrackerCloneDel.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TrackerCloneDel.Location = new Point(256, 312);
            this.TrackerCloneDel.Name = "TrackerCloneDel";
            this.TrackerCloneDel.Size = new Size(75, 23);
            this.TrackerCloneDel.TabIndex = 13;
            this.TrackerCloneDel.Text = "Delete";
            this.TrackerCloneDel.UseVisualStyleBackColor = true;
            this.TrackerCloneDel.Click += new EventHandler(this.TrackerCloneDel_Click);
            // 
            // TrackerCloneAdd
            // 
            this.TrackerCloneAdd.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TrackerCloneAdd.Location = new Point(176, 312);
            this.TrackerCloneAdd.Name = "TrackerCloneAdd";
            this.TrackerCloneAdd.Size = new Size(75, 23);
            this.TrackerCloneAdd.TabIndex = 14;
            this.TrackerCloneAdd.Text = "Add";
            this.TrackerCloneAdd.UseVisualStyleBackColor = true;
            this.TrackerCloneAdd.Click += new EventHandler(this.TrackerCloneAdd_Click);
            // 
            // TrackerCloneAddress
            // 
            this.TrackerCloneAddress.Location = new Point(64, 312);
            this.TrackerCloneAddress.Name = "TrackerCloneAddress";
            this.TrackerCloneAddress.Size = new Size(104, 20);
            this.TrackerCloneAddress.TabIndex = 12;
            // 
            // label60
            // 
            this.label60.AutoSize = true;
            this.label60.Location = new Point(8, 312);
            this.label60.Name = "label60";
            this.label60.Size = new Size(51, 13);
            this.label60.TabIndex = 11;
            this.label60.Text = "Address :";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new Point(8, 80);
            this.label59.Name = "label59";
            this.label59.Size = new Size(187, 13);
            this.label59.TabIndex = 8;
            this.label59.Text = "List of Trackers to clone servers from :";
            // 
            // lTrackerClones
            // 
            this.lTrackerClones.CheckBoxes = true;
            this.lTrackerClones.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader2});
            this.lTrackerClones.Location = new Point(8, 96);
            this.lTrackerClones.Name = "lTrackerClones";
            this.lTrackerClones.Size = new Size(472, 208);
            this.lTrackerClones.TabIndex = 7;
            this.lTrackerClones.UseCompatibleStateImageBehavior = false;
            this.lTrackerClones.View = View.Details;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Address";
            this.columnHeader2.Width = 300;
            // 
            // cTrackerCloneEnabled
            // 
            this.cTrackerCloneEnabled.AutoSize = true;
            this.cTrackerCloneEnabled.Location = new Point(8, 8);
            this.cTrackerCloneEnabled.Name = "cTrackerCloneEnabled";
            this.cTrackerCloneEnabled.Size = new Size(244, 17);
            this.cTrackerCloneEnabled.TabIndex = 0;
            this.cTrackerCloneEnabled.Text = "Enable grabbing all servers from other trackers";
            this.cTrackerCloneEnabled.UseVisualStyleBackColor = true;
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new Point(88, 376);
            this.label49.Name = "label49";
            this.label49.Size = new Size(324, 13);
            this.label49.TabIndex = 7;
            this.label49.Text = "It is recommended you restart the server after making changes here";
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.cTextEncoding);
            this.groupBox15.Location = new Point(8, 88);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new Size(456, 56);
            this.groupBox15.TabIndex = 101;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "Text Encoding";
            // 
            // cTextEncoding
            // 
            this.cTextEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cTextEncoding.FormattingEnabled = true;
            this.cTextEncoding.Items.AddRange(new object[] {
            "Mac OS Roman (Default for Hotline)",
            "Western European (ISO-8859-1)",
            "Japanese (Shift-JIS)",
            "UTF-8"});
            this.cTextEncoding.Location = new Point(8, 24);
            this.cTextEncoding.Name = "cTextEncoding";
            this.cTextEncoding.Size = new Size(440, 21);
            this.cTextEncoding.TabIndex = 0;
            // 
            // WProperties
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(506, 403);
            this.Controls.Add(this.label49);
            this.Controls.Add(this.tabControl5);
            this.Controls.Add(this.btnDiscard);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WProperties";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Properties";
            this.Load += new EventHandler(this.WProperties_Load);
            this.tabControl5.ResumeLayout(false);
            this.tabTrackerGeneral.ResumeLayout(false);
            this.tabControl8.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.tabTrackerFakeServers.ResumeLayout(false);
            this.tabTrackerFakeServers.PerformLayout();
            ((ISupportInitialize)(this.gTrackerFakeServers)).EndInit();
            this.tabTrackerBan.ResumeLayout(false);
            this.tabTrackerBan.PerformLayout();
            this.tabTrackerFilter.ResumeLayout(false);
            this.tabTrackerFilter.PerformLayout();
            this.tabTrackerAccess.ResumeLayout(false);
            this.tabTrackerAccess.PerformLayout();
            ((ISupportInitialize)(this.gTrackerAccess)).EndInit();
            this.tabTrackerLogging.ResumeLayout(false);
            this.tabTrackerLogging.PerformLayout();
            this.tabTrackerClone.ResumeLayout(false);
            this.tabTrackerClone.PerformLayout();
            this.groupBox15.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
