using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Pitbull;
using Sputnik.LEngine;
using Xunit;
using static PitbullPro.Tests.TrackerFixture;

namespace PitbullPro.Tests
{
	/// <summary>
	/// One test per job of the tracker, each against the one running tracker of the fixture.
	/// </summary>
	public class TrackerTests : IClassFixture<TrackerFixture>
	{
		private readonly TrackerFixture _f;

		public TrackerTests(TrackerFixture f) { _f = f; }

		static TrackerCore Core => WTracker.HTracker;

		static bool Listed(string name) => Core.FindServer(name) != null;

		/// <summary>
		/// Reads a file the tracker may be writing; a plain read would lock its writer out.
		/// </summary>
		static string Text(string path)
		{
			if (!File.Exists(path)) { return ""; }
			using (var r = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
			{
				return r.ReadToEnd();
			}
		}

		/// <summary>
		/// Sets settings for a while; disposing puts the old values back.
		/// </summary>
		static IDisposable With(params (string Key, object Value)[] settings)
		{
			var old = settings.Select(s => (s.Key, WMain.P.GetSv(s.Key).Clone())).ToList();
			foreach (var s in settings) { WMain.P.SetSv(s.Key, new USv(s.Value)); }
			return new Undo(() => old.ForEach(o => WMain.P.SetSv(o.Item1, o.Item2)));
		}

		sealed class Undo : IDisposable
		{
			private readonly Action _undo;
			public Undo(Action undo) { _undo = undo; }
			public void Dispose() { _undo(); }
		}

		[Fact]
		public void MainWindowShowsLogAndCounters()
		{
			Register("Counted");
			Assert.True(WaitFor(() => _f.Ui(() => _f.Form.Controls.Find("lTrackerTotalServers", true)[0].Text) != "0"));
			Assert.Contains("Listening For Clients on port " + ClientPort, _f.Ui(() => _f.Form.Controls.Find("tTracker", true)[0].Text));
		}

		[Fact]
		public void SettingsAreLoadedDefaultedAndSaved()
		{
			var saved = Text("Data/ConfigTracker.dat");
			Assert.Contains("\"HostTrackerPortRegister\": " + RegisterPort, saved);
			Assert.Contains("\"TrackerHostRefreshLimit\": false", saved);
			Assert.Contains("\"TrackerHostAntiSpamBanTime\": 1800", saved);
		}

		[Fact]
		public void ServerRegistersOverUdpAndClientListsItOverTcp()
		{
			Register("Alpha", 5500);
			Assert.True(WaitFor(() => Listed("Alpha")));
			Assert.Contains(("127.0.0.1", 5500, 3, "Alpha", "about Alpha"), List());

			// A list past the header's 16-bit size (300 servers of about 270 bytes) still reaches
			// the client whole.
			for (var i = 0; i < 300; i++) { Core.AddFakeServer("127.0.0.9", "Many" + i, new string('d', 250), 5500, 1); }
			var many = List();
			Core.ClearFakeServers();
			Assert.Equal(300, many.Count(s => s.Name.StartsWith("Many") && s.Desc.Length == 250));
			Assert.Contains(("127.0.0.1", 5500, 3, "Alpha", "about Alpha"), many);
		}

		[Fact]
		public void ExpiredListingDrops()
		{
			Register("Old");
			Assert.True(WaitFor(() => Listed("Old")));
			using (With(("HostTrackerExpire", 1)))
			{
				Thread.Sleep(2100);
				// The window's timer checks expiry every 60th tick; tick it faster here.
				Assert.True(WaitFor(() => _f.Ui(() => { Core.HandleUpdates(); return !Listed("Old"); }), 10000));
			}
		}

		[Fact]
		public void BannedAddressIsRefused()
		{
			Core.AddToBanList("127.0.0.5");
			Register("Banned", from: "127.0.0.5");
			Register("Allowed");
			Assert.True(WaitFor(() => Listed("Allowed")));
			Assert.False(Listed("Banned"));
			Assert.Null(List(from: "127.0.0.5"));
			Core.ClearBanList();
		}

		[Fact]
		public void FloodingAddressIsBanned()
		{
			using (With(("TrackerHostAntiSpam", true)))
			{
				for (var i = 0; i < 12; i++) { Register("Flood" + i, from: "127.0.0.6"); }
				Register("Calm");
				Assert.True(WaitFor(() => Listed("Calm")));
				Assert.True(Listed("Flood9"));
				Assert.False(Listed("Flood10"));
			}
		}

		[Fact]
		public void RefreshLimitRefusesARepeatedListing()
		{
			using (With(("TrackerHostAntiSpam", true), ("TrackerHostRefreshLimit", true), ("TrackerHostRefreshSeconds", 30)))
			{
				Assert.NotNull(List(from: "127.0.0.7"));
				Assert.Null(List(from: "127.0.0.7"));
			}
		}

		[Fact]
		public void FakeServersComeFirst()
		{
			Register("Real");
			Assert.True(WaitFor(() => Listed("Real")));
			Core.AddFakeServer("127.0.0.9", "Fake", "a fake", 5500, 42);
			Assert.Equal(("127.0.0.9", 5500, 42, "Fake", "a fake"), List()[0]);
			Core.ClearFakeServers();
		}

		[Fact]
		public void WordRegexAnd5500FiltersRefuse()
		{
			using (With(("TrackerWordFilter", true), ("TrackerFilerWordList", "spam"), ("TrackerRegexFilter", true),
				("TrackerFilerRegexPattern", "^bad"), ("TrackerAllowOnly5500", true)))
			{
				Register("cheap spam");
				Register("bad name");
				Register("OtherPort", 6000);
				Register("Clean");
				Assert.True(WaitFor(() => Listed("Clean")));
				Assert.False(Listed("cheap spam") || Listed("bad name") || Listed("OtherPort"));
			}
		}

		[Fact]
		public void AccessListLoginWorksAndWrongOneIsRefused()
		{
			Core.AddAccess("user", "secret");
			using (With(("HostTrackerAuthType", 2), ("HostTrackerClientLogin", true)))
			{
				Register("Intruder", auth: new[] { "user", "nope" });
				Register("Member", auth: new[] { "user", "secret" });
				Assert.True(WaitFor(() => Listed("Member")));
				Assert.False(Listed("Intruder"));
				Assert.NotNull(List(version: 3, auth: new[] { "user", "secret" }));
				Assert.Null(List(version: 3, auth: new[] { "user", "nope" }));
			}
			Core.ClearAccess();
		}

		[Fact]
		public void ListIsMirroredIntoMariaDb()
		{
			using (var db = new MySqlConnection("server=127.0.0.1;port=3306;database=pitbull;user id=pitbull;password=pitbull;sslmode=Disabled"))
			using (With(("TrackerSqlEnabled", true), ("TrackerSqlAddress", "127.0.0.1"), ("TrackerSqlPort", 3306),
				("TrackerSqlDatabase", "pitbull"), ("TrackerSqlLogin", "pitbull"), ("TrackerSqlPassword", "pitbull")))
			{
				db.Open(); // MariaDB on 127.0.0.1 with that database and user (.ci/run makes them)
				Core.AssignMySql();
				Register("Mirrored");
				var sql = new MySqlCommand("SELECT COUNT(*) FROM TrackerList WHERE Name=@name AND Port=@port AND Fake=@fake", db);
				sql.Parameters.AddWithValue("@name", "Mirrored");
				sql.Parameters.AddWithValue("@port", 5500);
				sql.Parameters.AddWithValue("@fake", 0);
				Assert.True(WaitFor(() => Convert.ToInt32(sql.ExecuteScalar()) == 1));
				Core.DisableMySql();
				// A wrong password at the start: the window's timer ticks under the error box while
				// HTracker is still null; once the box is closed the tracker goes on.
				var running = Core;
				using (With(("TrackerSqlPassword", "wrong"))) { _f.Form.BeginInvoke(new Action(() => { WTracker.HTracker = null; new TrackerCore(_f.Form); WTracker.HTracker = running; })); Thread.Sleep(2500); }
				_f.Ui(() => { Application.OpenForms.Cast<Form>().First(w => w.Text == "Error").Close(); return 0; });
				Assert.True(WaitFor(() => Core == running) && List() != null);
			}
		}

		[Fact]
		public void SecondTrackerClonesTheFirst()
		{
			Register("Original");
			Assert.True(WaitFor(() => Listed("Original")));
			TrackerCore second;
			using (With(("HostTrackerPortClient", 15598), ("HostTrackerPortRegister", 15599), ("TrackerCloneEnabled", true)))
			{
				second = new TrackerCore(_f.Form);
				second.Begin();
				Assert.True(WaitFor(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == 15598)));
				second.AddToCloneList("127.0.0.1:" + ClientPort);
				second.HandleClones();
			}
			second.ClearCloneList();
			Assert.Contains(List(port: 15598), s => s.Name == "Original" && s.Port == 5500);
		}

		[Fact]
		public void LogFileIsWritten()
		{
			using (With(("TrackerHostLogRegister", true)))
			{
				Register("LogMe");
				Assert.True(WaitFor(() => Text("Logs/Tracker.txt").Contains("Added to tracker with name LogMe")));
				Register("LogMe", from: "127.0.0.2", passId: 8);
				Assert.True(WaitFor(() => Text("Logs/Tracker.txt").Contains("Added to tracker with name LogMe2")));
			}
		}

		[Fact]
		public void PropertiesWindowSavesAChangedSetting()
		{
			_f.Ui(() =>
			{
				var w = new WProperties();
				w.Show();
				w.Controls.Find("tTrackerCloneInterval", true)[0].Text = "45";
				((Button) w.Controls.Find("btnSave", true)[0]).PerformClick();
				return w.IsDisposed;
			});
			Assert.Contains("\"TrackerCloneInterval\": 45", Text("Data/ConfigTracker.dat"));

			// An emptied number box is refused with a message, which is closed here; nothing is
			// written and the window stays open.
			Assert.True(_f.Ui(() =>
			{
				var w = new WProperties();
				w.Show();
				w.Controls.Find("tTrackerCloneInterval", true)[0].Text = "46";
				w.Controls.Find("tTrackerHostRefreshSeconds", true)[0].Text = "";
				var t = new System.Windows.Forms.Timer { Interval = 100 };
				t.Tick += (s, e) => { var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal); if (box != null) { t.Stop(); box.Close(); } };
				t.Start();
				((Button) w.Controls.Find("btnSave", true)[0]).PerformClick();
				t.Dispose();
				var open = !w.IsDisposed;
				w.Close();
				return open;
			}));
			Assert.Equal(45, WMain.P.GetInteger("TrackerCloneInterval"));
		}
	}
}
