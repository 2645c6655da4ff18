/*
 * Keeps a directory of game servers and hands it to clients over TCP in a binary "HTRK" format.
 * The directory also gets copied into a MySQL table when that is set up. Real entries come from
 * UDP registration packets, handled by DoReceiveFrom, HandleServer and then RegisterServer, and
 * from lists pulled off other trackers by HandleClones through GrabServers. Fake entries come from
 * the settings store. Begin starts a TCP accept thread that queues sockets in _inTransfers under
 * _inTransfersLock. A processor thread drains that queue and gives each client its own thread
 * running HandleClientInit and then HandleClient. HandleUpdates, called repeatedly from outside,
 * counts its calls to decide when stale entries expire and when cloning runs. _serverList,
 * _fakeServerList, ServerCons and the statistics counters are shared by all of these threads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace PitbullPro
{
    public class TrackerCore
    {
        /// <summary>
        /// Guards _inTransfers, the hand-off queue between ClientAccepterThread, which adds
        /// sockets, and ClientProcessorThread, which removes them.
        /// </summary>
        private readonly object _inTransfersLock;
        private readonly HSocketManager _inTransfers;
        /// <summary>
        /// Holds servers that registered over UDP or were copied from cloned trackers. Entries
        /// leave it through expiry in HandleUpdates, KickBannedServers or KickIllegalServers.
        /// </summary>
        private readonly Pitbull.TrackerList _serverList;
        /// <summary>
        /// Fake entries are loaded from and saved to the "TrackerFakeServers" setting. They are
        /// written ahead of real ones in every list sent. RegisterServer refuses a new real server
        /// whose name matches one of them.
        /// </summary>
        private readonly Pitbull.TrackerList _fakeServerList;
        private readonly Pitbull.TrackerAccessList _accessList;
        private readonly PermBanManager _banList;
        /// <summary>
        /// Uses the same manager type as the ban list, but here each entry is a tracker host to
        /// copy servers from, and its Enabled flag decides whether HandleClones visits it.
        /// </summary>
        private readonly PermBanManager _cloneList;

        /// <summary>
        /// Null means SQL mirroring is off. Every SQL helper checks this first and returns without
        /// doing anything.
        /// </summary>
        private MySql _mySql;

        /// <summary>
        /// Counts new listings added by RegisterServer, refreshes of existing listings, and
        /// complete lists sent to clients. GetStats reads these three values.
        /// </summary>
        private long _listings;
        private long _modifications;
        private long _views;

        /// <summary>
        /// Holds short-lived bans added by the flood checks in HandleClientInit and HandleServer,
        /// each for "TrackerHostAntiSpamBanTime".
        /// </summary>
        private readonly TempBanManager _tempBans;

        /// <summary>
        /// Connection records are keyed by address. The TCP path (HandleClientInit) and the UDP
        /// path (HandleServer) share them, so list requests and registrations from one address add
        /// to the same count.
        /// </summary>
        public AntiFlooding ServerCons;

        public Pitbull.WTracker MyServer;

        /// <summary>
        /// Counts HandleUpdates calls since the last expiry pass and since the last clone run.
        /// </summary>
        private int _countUpdate;
        private int _countClone;

        public TrackerCore(Pitbull.WTracker server)
        {
            MyServer = server;

            _serverList = new Pitbull.TrackerList();
            _fakeServerList = new Pitbull.TrackerList();
            _accessList = new Pitbull.TrackerAccessList();

            _banList = new PermBanManager("TrackerBanList");
            _cloneList = new PermBanManager("TrackerCloneList");
            _tempBans = new TempBanManager();
            ServerCons = new AntiFlooding();

            _inTransfers = new HSocketManager();
            _inTransfersLock = new object();

            // Runs while _mySql is still null, so the SQL sync inside LoadFakeServers does nothing
            // here. AssignMySql writes the fakes to the table itself afterwards.
            LoadAccess();
            LoadFakeServers();

            _modifications = 0;
            _views = 0;
            // Starting the counters at their thresholds makes the first HandleUpdates call run an
            // expiry pass and the first clone update run a clone immediately.
            _countUpdate = 60;
            _countClone = WMain.P.GetInteger("TrackerCloneInterval");
            _mySql = null;
            _cloneThread = null;

            if (WMain.P.GetBoolean("TrackerSqlEnabled"))
            {
                AssignMySql();
            }
        }

        /// <summary>
        /// Only drops the connection object: rows already in the TrackerList table stay there.
        /// </summary>
        public void DisableMySql()
        {
            _mySql = null;
        }

        public void AssignMySql()
        {
            // Clearing the field first makes every SQL helper a no-op while connecting, and it
            // stays that way if the connection fails.
            _mySql = null;
            var sql = new MySql
            {
                UseMySql = true,
                MySqlHost = WMain.P.GetString("TrackerSqlAddress"),
                MySqlPort = WMain.P.GetInteger("TrackerSqlPort"),
                MySqlDatabase = WMain.P.GetString("TrackerSqlDatabase"),
                MySqlUsername = WMain.P.GetString("TrackerSqlLogin"),
                MySqlPassword = WMain.P.GetString("TrackerSqlPassword"),
            };

            // On failure the tracker keeps running without SQL: the error is logged if enabled,
            // then a message box is shown.
            if (!sql.Init())
            {
                if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                    MyServer.LogTrackerError("SQL Sync failed to connect");
                ShowMySqlError();
                return;
            }

            MyServer.LogTracker("SQL Sync connected");

            _mySql = sql;

            // Creates the table if needed and then empties it, so the table mirrors only what is
            // in memory now. Fakes are written with Fake=1 unless "TrackerSqlIgnoreFakes" is set;
            // real servers follow with Fake=0.
            _mySql.ExecuteQuery("CREATE TABLE if not exists TrackerList (IP CHAR(255), Name CHAR(255), Description CHAR(255), Port INT, Users INT, Fake INT)");
            _mySql.ExecuteQuery("DELETE FROM TrackerList");

            if (!WMain.P.GetBoolean("TrackerSqlIgnoreFakes"))
            {
                foreach (var server in _fakeServerList.All())
                {
                    SyncToSql(server, true);
                }
            }

            foreach (var server in _serverList.All())
            {
                SyncToSql(server, false);
            }
        }

        /// <summary>
        /// MessageBox.Show is modal, so the thread that called AssignMySql waits here until the
        /// user closes the box.
        /// </summary>
        static void ShowMySqlError()
        {
            MessageBox.Show("MySQL failed to connect check your properties and try again", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Matches on Name alone, so it removes every row with that name, whether fake or real.
        /// </summary>
        public void DeleteFromSql(Pitbull.TrackedServer s)
        {
            if (_mySql == null) return;
            
            _mySql.ExecuteQuery("DELETE FROM TrackerList WHERE Name='" + SanitizeForSql(s.Name) + "'");
        }

        public void DeleteAllFakesFromSql()
        {
            if (_mySql == null) return;
            
            _mySql.ExecuteQuery("DELETE FROM TrackerList WHERE Fake=1");
        }

        /// <summary>
        /// Works as an upsert keyed by name: any row with this name is deleted, then one fresh row
        /// is inserted with the current values.
        /// </summary>
        public void SyncToSql(Pitbull.TrackedServer s, bool fake)
        {
            if (_mySql == null) return;

            DeleteFromSql(s);
            
            var cmd = new System.Text.StringBuilder();

            // Column order must match the VALUES order. Strings go in quotes after SanitizeForSql;
            // Port and Users go in as bare numbers; Fake is 1 or 0. Example: a real server "Arena"
            // on port 7000 with 3 users ends as ... 'Arena', '<desc>', 7000, 3, 0).
            cmd.Append("INSERT INTO TrackerList ");
            cmd.Append("(IP, Name, Description, Port, Users, Fake)");
            cmd.Append("VALUES (");
            cmd.Append(string.Format("'{0}', ", SanitizeForSql(s.Ip)));
            cmd.Append(string.Format("'{0}', ", SanitizeForSql(s.Name)));
            cmd.Append(string.Format("'{0}', ", SanitizeForSql(s.Desc)));
            cmd.Append(string.Format("{0}, ", s.Port));
            cmd.Append(string.Format("{0}, ", s.Users));
            cmd.Append(string.Format("{0}", fake ? 1 : 0));
            cmd.Append(")");
            
            _mySql.ExecuteQuery(cmd.ToString());
        }

        /// <summary>
        /// Doubles each backslash and each single quote inside the value, so O'Neil becomes
        /// O''Neil. A null argument throws on the first Replace.
        /// </summary>
        public string SanitizeForSql(string s)
        {
            s = s.Replace("\\", "\\\\").Replace("'", "''");
            return s;
        }

        public void ClearCloneList()
        {
            _cloneList.Clear();
        }

        public List<PermBan> GetCloneList()
        {
            return _cloneList.GetPermBanList();
        }

        public void AddToCloneList(string ip)
        {
            AddToCloneList(ip, true);
        }

        /// <summary>
        /// The address is trimmed so padded input matches stored entries. Any existing entry is
        /// removed first, so the enabled value given here is the one that ends up stored.
        /// </summary>
        public void AddToCloneList(string ip, bool enabled)
        {
            ip = ip.Trim();

            if (_cloneList.IsBanned(ip))
            {
                _cloneList.Remove(ip);
            }

            _cloneList.Add(ip, enabled);
        }

        public void ClearBanList()
        {
            _banList.Clear();
        }

        public List<PermBan> GetBanList()
        {
            return _banList.GetPermBanList();
        }

        public void AddToBanList(string ip)
        {
            AddToBanList(ip, true);
        }

        /// <summary>
        /// Same replace-then-add steps as AddToCloneList. It then calls KickBannedServers, so
        /// servers already listed from the newly banned address disappear at once.
        /// </summary>
        public void AddToBanList(string ip, bool enabled)
        {
            ip = ip.Trim();

            if (_banList.IsBanned(ip))
            {
                _banList.Remove(ip);
            }

            _banList.Add(ip, enabled);

            KickBannedServers();
        }

        public bool IsBanned(string ip)
        {
            return _banList.IsBanned(ip);
        }

        /// <summary>
        /// Collects the matches into a list first, then removes each one from SQL and from the
        /// tracked list, logging when "TrackerHostLogDelete" is set.
        /// </summary>
        public void KickBannedServers()
        {
            var serverList = _serverList.All().Where(s => IsBanned(s.Ip)).ToList();

            foreach (var server in serverList)
            {
                if (WMain.P.GetBoolean("TrackerHostLogDelete"))
                    MyServer.LogTracker("Removed banned server from tracker {0} {1}", server.Ip, server.Name);
                DeleteFromSql(server);
                _serverList.Remove(server);
            }
        }

        /// <summary>
        /// Creates an empty array under the setting key if it is missing, then rebuilds
        /// _fakeServerList from it. An entry that is not an array, or does not have exactly five
        /// elements, is skipped without any message.
        /// </summary>
        public void LoadFakeServers()
        {
            if (!WMain.P.KeyExists("TrackerFakeServers"))
                WMain.P.SetAv("TrackerFakeServers", new UAv());
            var av = WMain.P.GetAv("TrackerFakeServers");

            _fakeServerList.Clear();

            foreach (var entry in av.GetHash())
            {
                if (entry.Value.Type != USvType.Array) continue; //Catch all errors
                var ra = entry.Value.GetArray(); //read array

                if (ra.Count != 5) continue; //Catch all erorrs
                // Elements are read by position in the order SaveFakeServers pushes them: ip,
                // name, description, port, users.
                var ip = ra.Get("0").ToString();
                var name = ra.Get("1").ToString();
                var desc = ra.Get("2").ToString();
                var port = ra.Get("3").ToUInt16();
                var users = ra.Get("4").ToUInt16();

                // Fake servers get 0 for the last two constructor arguments.
                var server = new Pitbull.TrackedServer(ip, name, desc, port, users, 0, 0);
                _fakeServerList.Add(server);
                if (!WMain.P.GetBoolean("TrackerSqlIgnoreFakes"))
                {
                    SyncToSql(server, true);
                }
            }
        }

        /// <summary>
        /// Writes the list back in place under the same key, as one five-element array per fake
        /// server, matching the layout LoadFakeServers expects.
        /// </summary>
        public void SaveFakeServers()
        {
            if (!WMain.P.KeyExists("TrackerFakeServers"))
                WMain.P.SetAv("TrackerFakeServers", new UAv());
            var av = WMain.P.GetAv("TrackerFakeServers");

            av.Clear(false);

            foreach (var server in _fakeServerList.All())
            {
                var ra = new UAv();

                ra.Push(new USv(server.Ip));
                ra.Push(new USv(server.Name));
                ra.Push(new USv(server.Desc));
                ra.Push(new USv(server.Port));
                ra.Push(new USv(server.Users));

                var sv = new USv();
                sv.SetValueArray(ra, false);

                av.Push(sv);
            }
        }

        public Pitbull.TrackedServer[] GetAllFakeServers()
        {
            return _fakeServerList.All();
        }

        /// <summary>
        /// Clears the list in memory, then removes the Fake=1 rows from SQL, then saves the
        /// now-empty list to the setting.
        /// </summary>
        public void ClearFakeServers()
        {
            _fakeServerList.Clear();
            DeleteAllFakesFromSql();

            SaveFakeServers();
        }

        public void AddFakeServer(string ip, string name, string desc, ushort port, ushort users)
        {
            // An address that fails validation is replaced by the loopback address rather than
            // being rejected.
            if (!Utils.IsValidIp(ip))
                ip = "127.0.0.1";

            var server = new Pitbull.TrackedServer(ip, name, desc, port, users, 0, 0);
            _fakeServerList.Add(server);

            // Saves first, so the setting already holds the new entry before the SQL mirror is
            // updated.
            SaveFakeServers();

            if (!WMain.P.GetBoolean("TrackerSqlIgnoreFakes"))
            {
                SyncToSql(server, true);
            }
        }

        public void LoadAccess()
        {
            _accessList.LoadAccess();
        }

        public void SaveAccess()
        {
            _accessList.SaveAccess();
        }

        public Pitbull.TrackerAccess[] GetAllAccess()
        {
            return _accessList.GetAllAccess();
        }

        public void ClearAccess()
        {
            _accessList.ClearAccess();
        }

        public void AddAccess(string login, string pass)
        {
            _accessList.AddAccess(login, pass);
        }

        public bool HasAccess(string login, string pass)
        {
            return _accessList.HasAccess(login, pass);
        }

        public bool HasAccess(string pass)
        {
            return _accessList.HasAccess(pass);
        }

        /// <summary>
        /// Compares address strings exactly and looks only at real servers, not fakes.
        /// RegisterServer uses it when "TrackerDisallowMultiSameIp" is set.
        /// </summary>
        public long ServersUsingIp(string ip)
        {
            return _serverList.All().Count(s => s.Ip == ip);
        }

        /// <summary>
        /// Same collect-then-remove pattern as KickBannedServers, but selects entries whose own
        /// IsIllegal check fails.
        /// </summary>
        public void KickIllegalServers()
        {
            var serverList = _serverList.All().Where(s => s.IsIllegal()).ToList();

            foreach (var server in serverList)
            {
                if (WMain.P.GetBoolean("TrackerHostLogDelete"))
                    MyServer.LogTracker("Removed filtered server from tracker {0} {1}", server.Ip, server.Name);
                DeleteFromSql(server);
                _serverList.Remove(server);
            }
        }

        public void GetStats(out long totalServers, out long totalUsers, out long totalListings, out long totalModifications, out long totalViews)
        {
            var curServerList = _serverList.All();
            var fakeServerList = _fakeServerList.All();

            // Server and user totals include fake entries; the other three values are the running
            // counters.
            totalServers = curServerList.Length + fakeServerList.Length;

            //can be long since this could always be fake
            long totalServerPlayers = curServerList.Aggregate<Pitbull.TrackedServer, long>(0, (current, server) => current + (server).Users);
            // Sums into long so a large total from many entries cannot overflow the ushort Users
            // type.
            long totalFakePlayers = fakeServerList.Aggregate<Pitbull.TrackedServer, long>(0, (current, server) => current + (server).Users);

            totalUsers = totalServerPlayers + totalFakePlayers;
            totalListings = _listings;
            totalModifications = _modifications;
            totalViews = _views;
        }

        public void Begin()
        {
            // Background threads: they loop for as long as the program runs and must not keep it
            // alive once the window has closed.
            new Thread(ClientAccepterThread) { IsBackground = true }.Start();
            new Thread(ClientProcessorThread) { IsBackground = true }.Start();
            // Runs on the calling thread but only binds the UDP socket and starts one asynchronous
            // receive, so Begin returns at once.
            ServerHandlerBegin();
        }

        /// <summary>
        /// Connects to another tracker as a client and appends the servers it lists to serverList.
        /// It returns false on any bad step or on any exception. Entries appended before a failure
        /// stay in the list.
        /// </summary>
        public bool GrabServers(HSocket sock, string server, ref List<Pitbull.TrackedServer> serverList)
        {
            try
            {
                uint port;
                // "host:port" splits into two parts. A port that fails to parse becomes 5498.
                // Anything else, including a bare host, is resolved whole with port 5498. Example:
                // "name:7000" uses port 7000, while "name" uses 5498.
                var host = server.Split(':');
                if (host.Length == 2)
                {
                    host[0] = HSocket.ResolveServer(host[0]);
                    if (!uint.TryParse(host[1], out port))
                        port = 5498;
                }
                else
                {
                    host[0] = HSocket.ResolveServer(server);
                    port = 5498;
                }

                if (string.IsNullOrEmpty(host[0])) return false;
                // The port is unsigned, so this rejects only 0.
                if (port <= 0) return false;
                if (!Utils.IsValidIp(host[0])) return false;

                sock.InitSocket();
                // Ten-second limits, so an unresponsive remote tracker cannot hold the clone
                // thread forever.
                sock.MySocket.ReceiveTimeout = 10000;
                sock.MySocket.SendTimeout = 10000;

                if (!sock.SocketConnect(host[0], port)) return false; //Couldn't Connect

                // Opens with the tag "HTRK" and version 1, the same handshake that HandleClient
                // expects from its own clients.
                if (sock.SocketSend(UBitConverter.Pack("z0n", "HTRK", 1)) == -1) return false; //Couldn't Send

                uint pos = 0;

                // The reply header is 6 bytes: a 4-byte tag read with "N", then a 2-byte version
                // read with "n". Versions 1 and 2 are accepted.
                var sdataH = sock.SocketReceive(6, true, HSocket.MinRecvTime);
                if (sdataH.Error) return false; //No reply from server

                var tag = (uint)UBitConverter.UnpackSingle("N", pos, sdataH.Data);
                pos += 4;

                if (tag != Utils.TB("HTRK")) return false; //Invalid Header

                var ver = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                pos += 2;

                if (ver != 1 && ver != 2) return false; //Incorrect Version

                pos = 0;

                // The next 8 bytes are four 2-byte fields: reply code (must be 1), size, record
                // count, and a second copy of the count that must match.
                sdataH = sock.SocketReceive(8, true, HSocket.MinRecvTime);
                if (sdataH.Error) return false; //No reply from server

                var reply = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                pos += 2;

                if (reply != 1) return false; //No reply to send the list was sent

                var dsize = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                pos += 2;

                var count = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                pos += 2;

                var newCount = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                pos += 2;

                if (count != newCount) return false; //Something when horribly wrong

                pos = 0;

                // The size field counts the two 2-byte count fields plus the record bytes. Those 4
                // bytes have already been read, so 4 is subtracted. Example: a size of 104 leaves
                // 100 bytes of records.
                var msize = dsize - 4;

                var ms = new MemoryStream(msize);

                long umsize = msize;
                long receivedSize = 0;

                // Reads the body in pieces of at most HSocket.RecvSize bytes until the full size
                // has arrived, collecting them into one buffer. Only this one header and body are
                // read per call.
                while (receivedSize < msize)
                {
                    sdataH = sock.SocketReceive(
                        (uint)(umsize > HSocket.RecvSize ? HSocket.RecvSize : umsize),
                        false, HSocket.MinRecvTime);

                    if (sdataH.Error) return false;
                    ms.Write(sdataH.Data, 0, (int)sdataH.Size);

                    receivedSize += sdataH.Size;
                    umsize -= sdataH.Size;
                }

                sdataH.Data = ms.ToArray();
                ms.Dispose();

                // Each record is 4 address bytes, 2-byte port, 2-byte user count, 2-byte flags,
                // then a name and a description, each preceded by a one-byte length. The layout
                // matches GetServerBin.
                for (int i = 0; i < count; i++)
                {
                    var newip1 = (byte)UBitConverter.UnpackSingle("C", pos, sdataH.Data);
                    pos += 1;
                    var newip2 = (byte)UBitConverter.UnpackSingle("C", pos, sdataH.Data);
                    pos += 1;
                    var newip3 = (byte)UBitConverter.UnpackSingle("C", pos, sdataH.Data);
                    pos += 1;
                    var newip4 = (byte)UBitConverter.UnpackSingle("C", pos, sdataH.Data);
                    pos += 1;

                    var newPort = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                    pos += 2;

                    var newUserCount = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                    pos += 2;

                    // The flags value is read only to move past it. The entry built below gets 0
                    // for flags and pass id.
                    var newFlags = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
                    pos += 2;

                    var newNameLength = (byte)UBitConverter.UnpackSingle("C", pos, sdataH.Data);
                    pos += 1;

                    var tempServerNameByte = new byte[newNameLength];

                    for (int j = 0; j < newNameLength; j++)
                        tempServerNameByte[j] = sdataH.Data[pos++];

                    var newServerName = Utils.BinToString(tempServerNameByte);

                    var newDescLength = (byte)UBitConverter.UnpackSingle("C", pos, sdataH.Data);
                    pos += 1;

                    var tempServerDescByte = new byte[newDescLength];

                    for (int j = 0; j < newDescLength; j++)
                        tempServerDescByte[j] = sdataH.Data[pos++];

                    var newServerDesc = Utils.BinToString(tempServerDescByte);

                    var newIp = newip1 + "." + newip2 + "." + newip3 + "." + newip4;

                    var testServer = new Pitbull.TrackedServer(newIp, newServerName, newServerDesc, newPort, newUserCount, 0, 0);
                    serverList.Add(testServer);
                }
            }
            catch (Exception)
            {
                // Any parse or socket exception, such as a record running past the end of the
                // data, is reported as a failed grab rather than thrown.
                return false;
            }

            return true;
        }

        private Thread _cloneThread;

        /// <summary>
        /// Runs the counter logic on a background worker so network calls to other trackers do not
        /// block HandleUpdates. While a worker is still running, later calls return immediately
        /// without advancing the counter.
        /// </summary>
        public void HandleCloneUpdate()
        {
            if (_cloneThread != null) return;

            _cloneThread = new Thread(() =>
            {
                var cloneInterval = WMain.P.GetInteger("TrackerCloneInterval");

                // After a run the counter restarts at 0, so clones happen on the first call and
                // then once every interval + 1 counted calls. Example: with an interval of 5,
                // counted calls 1, 7 and 13 run HandleClones.
                if (_countClone >= cloneInterval)
                {
                    HandleClones();
                    _countClone = 0;
                }
                else
                {
                    _countClone++;
                }

                // Clearing the field lets the next HandleCloneUpdate call start a new worker.
                _cloneThread = null;
            });

            _cloneThread.Start();
        }

        /// <summary>
        /// One HSocket is reused for every host, since GrabServers re-initialises it for each
        /// connection. It is closed once at the end.
        /// </summary>
        public void HandleClones()
        {
            var mSocket = new HSocket();

            var cloneList = _cloneList.GetPermBanList();

            foreach (var hostname in cloneList)
            {
                if (!hostname.Enabled) continue;
                // The setting is checked on every host, so turning cloning off stops the loop
                // partway through.
                if (!WMain.P.GetBoolean("TrackerCloneEnabled")) break;

                var sList = new List<Pitbull.TrackedServer>();
                // A host that fails is skipped, and the remaining hosts are still tried.
                if (!GrabServers(mSocket, hostname.Ip, ref sList)) continue;
                var nologs = WMain.P.GetBoolean("TrackerCloneNoLogs");
                foreach (var server in sList)
                {
                    // Copied servers go through the normal registration checks under the address
                    // they reported, not under the address of the tracker they came from.
                    // "TrackerCloneNoLogs" silences their log lines.
                    RegisterServer(server.Ip, server.Port, server.Users, server.Flags, server.PassId, server.Name, server.Desc, nologs);
                }

                sList.Clear();
            }

            mSocket.SafeClose();
            mSocket.Dispose();
        }

        /// <summary>
        /// Every call gives cloning a chance to run. Expiry runs on the first call and then once
        /// every 61 calls: after a pass the counter goes from 0 up to 60 over the next 60 calls.
        /// </summary>
        public void HandleUpdates()
        {
            HandleCloneUpdate();
            if (_countUpdate >= 60)
            {
                _countUpdate = 0;

                var expireTime = (uint)WMain.P.GetInteger("HostTrackerExpire");

                var curSecs = Utils.GetSeconds();

                // Entries marked Persist never expire. The others go when more than
                // "HostTrackerExpire" seconds have passed since their last registration. Example:
                // with 300, an entry last seen at 1000 is removed by a pass at 1301.
                var oldServerList = _serverList.All().Where(s => !s.Persist && curSecs - s.UpdateTime > expireTime).ToList();

                foreach (var server in oldServerList)
                {
                    if (WMain.P.GetBoolean("TrackerHostLogDelete"))
                        MyServer.LogTracker("Removed from tracker {0} {1}", server.Ip, server.Name);
                    DeleteFromSql(server);
                    _serverList.Remove(server);
                }
            }
            else
            {
                _countUpdate++;
            }
        }

        private void ClientAccepterThread()
        {
            int listenPort = WMain.P.GetInteger("HostTrackerPortClient");

            MyServer.LogTracker("Listening For Clients on port {0}", listenPort);

            var mSocket = new HSocket();
            mSocket.InitSocket();
            // The listener waits for clients without end: the 30 s receive timeout InitSocket sets
            // would make Accept throw (ending the program) after half a minute without a client.
            mSocket.MySocket.ReceiveTimeout = 0;
            mSocket.MySocket.Bind(new IPEndPoint(IPAddress.Any, listenPort));
            // Backlog of 10 pending connections. Further connects may be refused until Accept
            // catches up.
            mSocket.MySocket.Listen(10);

            while (true)
            {
                // Blocks until a client connects. The new socket is only queued here; all protocol
                // work happens on other threads.
                var sck = mSocket.MySocket.Accept();

                var sock = new HSocket { MySocket = sck };
                lock (_inTransfersLock)
                {
                    _inTransfers.Add(sock);
                }

                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Polls the queue roughly once a millisecond. It holds the lock only long enough to take
        /// out and dispatch the sockets waiting now.
        /// </summary>
        private void ClientProcessorThread()
        {
            while (true)
            {
                lock (_inTransfersLock)
                {
                    var clientDict = _inTransfers.GetSockets();

                    foreach (var kvp in clientDict)
                    {
                        // Removing each socket before starting its thread means no socket is
                        // dispatched twice.
                        _inTransfers.Del(kvp.Key);

                        HSocket client = kvp.Value;

                        // Each client gets its own foreground thread, so slow clients do not hold
                        // up one another or the queue.
                        new Thread(() => HandleClientInit(client)).Start();
                    }
                }

                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Applies the flood and refresh limits, refuses banned addresses, and otherwise passes the
        /// socket to HandleClient. A log line follows whichever way it ends.
        /// </summary>
        private void HandleClientInit(HSocket client)
        {
            var ip = ((IPEndPoint)client.MySocket.RemoteEndPoint).Address.ToString();

            if (WMain.P.GetBoolean("TrackerHostAntiSpam"))
            {
                var curSecs = Utils.GetSeconds();

                // Forgets any address that has not connected for over 30 seconds, so a count only
                // builds up across connections less than 30 seconds apart.
                var oldConList = ServerCons.All().Where(s => curSecs - s.Value.LastConnectTime > 30).Select(s => s.Key).ToList();

                foreach (var s in oldConList)
                    ServerCons.Remove(s);

                if (!ServerCons.IsWatched(ip, true))
                {
                    var info = new ConInfo { LastConnectAddress = ip, LastConnectTime = curSecs, LastConnectCount = 0 };
                    ServerCons.Add(ip,info);
                }

                ConInfo conInfo = ServerCons.GetInfo(ip);
                if (conInfo != null)
                {
                    if (conInfo.LastConnectAddress == ip)
                    {
                        // A new record starts at 0 and is incremented here, so the first
                        // connection counts as 1 and the eleventh within the window triggers the
                        // temporary ban.
                        conInfo.LastConnectCount++;

                        // The ban is added before the ban check further down, so the connection
                        // that trips it is itself turned away.
                        if (conInfo.LastConnectCount > 10) if (curSecs - conInfo.LastConnectTime < 30) if (!IsBanned(ip)) if (!_tempBans.IsBanned(ip))
                                    {
                                        if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                            MyServer.LogTracker("{0}, Banned for flooding", ip);
                                        _tempBans.Add(ip, (uint)WMain.P.GetInteger("TrackerHostAntiSpamBanTime"));
                                    }

                        // Once this address has had a list, another connection within
                        // "TrackerHostRefreshSeconds" of the previous one is closed. Returning
                        // here skips the timestamp update below, so the wait counts from the last
                        // accepted connection.
                        if (WMain.P.GetBoolean("TrackerHostRefreshLimit"))
                        {
                            int refreshSec = WMain.P.GetInteger("TrackerHostRefreshSeconds");
                            if (conInfo.ListingRequested == true)
                                if (curSecs - conInfo.LastConnectTime < (uint)(refreshSec))
                                {
                                    client.SafeClose();
                                    return;
                                }
                            conInfo.ListingRequested = true;
                        }
                            

                        conInfo.LastConnectTime = curSecs;
                    }
                    else
                    {
                        conInfo.LastConnectAddress = ip;
                        conInfo.LastConnectTime = curSecs;
                        conInfo.LastConnectCount = 0;
                    }
                }
            }

            // Checks both the permanent list and the temporary bans. A refused client is closed
            // without reading anything.
            if ((IsBanned(ip)) || (_tempBans.IsBanned(ip)))
            {
                client.SafeClose();
                if (WMain.P.GetBoolean("TrackerHostLogConnect"))
                {
                    MyServer.LogTracker("{0}, Disconnected", ip);

                }
            }
            else
            {
                // A successful HandleClient closes the socket itself, so only a failure needs
                // SafeClose here.
                if (!HandleClient(ip, client))
                    client.SafeClose();

                if (WMain.P.GetBoolean("TrackerHostLogConnect"))
                {
                    MyServer.LogTracker("{0}, Disconnected", ip);
                }
            }
        }

        /// <summary>
        /// Handles one client: a 6-byte handshake, optional authentication, then the whole server
        /// list. It returns false on any failure, and the caller then closes the socket.
        /// </summary>
        public bool HandleClient(string ip, HSocket c)
        {
            if (WMain.P.GetBoolean("TrackerHostLogConnect"))
            {
                MyServer.LogTracker("{0}, Connected", ip);
            }

            uint pos = 0;

            // A short read counts as failure, the same as an error, so the unpacking below always
            // has 6 bytes to work on.
            var sdataH = c.SocketReceive(6, true, HSocket.MinRecvTime);
            if (sdataH.Size != 6 || sdataH.Error)
            {
                if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                    MyServer.LogTrackerError("{0}, Failed to receive header", ip);
                return false;
            }

            var tag = (uint)UBitConverter.UnpackSingle("N", pos, sdataH.Data);
            pos += 4;

            if (tag != Utils.TB("HTRK"))
            {
                if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                    MyServer.LogTrackerError("{0}, Invalid format", ip);
                return false;
            }

            var ver = (ushort)UBitConverter.UnpackSingle("n", pos, sdataH.Data);
            pos += 2;

            // Versions 1 to 3 are accepted; anything else falls through to the "Invalid version"
            // log below.
            switch (ver)
            {
                case 1:
                case 2:
                case 3:
                    // With client login on, the version decides what credentials follow. Version 1
                    // sends none and is allowed only when "HostTrackerAuthType" is 0. Version 2
                    // sends a password and suits type 1. Version 3 sends a login and a password
                    // and suits type 2.
                    if (WMain.P.GetBoolean("HostTrackerClientLogin"))
                    {
                        switch (ver)
                        {
                            case 1:
                                if (WMain.P.GetInteger("HostTrackerAuthType") != 0)
                                {
                                    if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                        MyServer.LogTrackerError("{0}, Wrong login and/or password entered", ip);
                                    return false;
                                }
                                break;
                            // Type 2 needs a login as well, so version 2 is refused for it. Type 0
                            // needs no password, so version 2 gets through without reading one.
                            case 2:
                                switch (WMain.P.GetInteger("HostTrackerAuthType"))
                                {
                                    case 1:
                                        var pass = c.SocketReceivePString(1);
                                        if (pass.Error)
                                        {
                                            if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                                MyServer.LogTrackerError("{0}, Failed to receive password", ip);
                                            return false;
                                        }
                                        var password = Utils.BinToString(pass.Data);
                                        if (!HasAccess(password))
                                        {
                                            if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                                MyServer.LogTrackerError("{0}, Wrong password entered", ip);
                                            return false;
                                        }
                                        break;
                                    case 2:
                                        if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                            MyServer.LogTrackerError("{0}, Wrong password entered", ip);
                                        return false;
                                }
                                break;
                            // Version 3 under type 1 is refused. Under type 0 it gets through
                            // without reading credentials.
                            case 3:
                                switch (WMain.P.GetInteger("HostTrackerAuthType"))
                                {
                                    case 1:
                                        if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                            MyServer.LogTrackerError("{0}, Wrong login and/or password entered", ip);
                                        return false;
                                    case 2:
                                        var login = c.SocketReceivePString(1);
                                        if (login.Error)
                                        {
                                            if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                                MyServer.LogTrackerError("{0}, Failed to receive login", ip);
                                            return false;
                                        }
                                        var username = Utils.BinToString(login.Data);
                                        var pass = c.SocketReceivePString(1);
                                        if (pass.Error)
                                        {
                                            if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                                MyServer.LogTrackerError("{0}, Failed to receive password", ip);
                                            return false;
                                        }
                                        var password = Utils.BinToString(pass.Data);
                                        if (!HasAccess(username, password))
                                        {
                                            if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                                MyServer.LogTrackerError("{0}, Wrong login and/or password entered", ip);
                                            return false;
                                        }
                                        break;
                                }
                                break;
                            default:
                                if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                    MyServer.LogTrackerError("{0}, Access denied", ip);
                                return false;
                        }
                    }

                    // The welcome reply repeats the client's handshake: the tag, then version 1.
                    if (c.SocketSend(UBitConverter.Pack("z0n", "HTRK", 1)) == -1)
                    {
                        if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                            MyServer.LogTrackerError("{0}, Failed to send Welcome", ip);
                        return false;
                    }

                    uint scount;
                    // The whole list, fakes first, is built once, so each batch below slices the
                    // same snapshot.
                    var slistbin = GetServerListBin(out scount);
                    long nsent = 0;

                    // The header's size field is 16 bits, so a longer list goes out in batches of
                    // whole records, each with its own header counting the records it holds.
                    do
                    {
                        // A batch takes records one at a time while its size plus 4 stays within
                        // 65535. Each record holds 12 fixed bytes plus its name and description
                        // lengths, read from offset 10 and offset 11 + name length. Example:
                        // 100-byte records give batches of 655, since 656 would need 65604.
                        long mssize = nsent;
                        uint bcount = 0;
                        while (mssize < slistbin.Length)
                        {
                            var rlen = 12 + slistbin[mssize + 10] + slistbin[mssize + 11 + slistbin[mssize + 10]];
                            if (mssize + rlen - nsent + 4 > ushort.MaxValue) break;
                            mssize += rlen;
                            bcount++;
                        }
                        // The size field counts the 4 bytes of the two count fields that follow,
                        // the same offset GrabServers subtracts.
                        var ssize = (int)(mssize - nsent) + 4;

                        // Each batch header is reply code 1 and the size, then the record count
                        // written twice, which GrabServers compares on its side.
                        if (c.SocketSend(UBitConverter.Pack("nn", 1, ssize)) == -1)
                        {
                            if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                                MyServer.LogTrackerError("{0}, Failed to send Server Information Header", ip);
                            return false;
                        }

                        if (c.SocketSend(UBitConverter.Pack("nn", bcount, bcount)) == -1)
                        {
                            if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                                MyServer.LogTrackerError("{0}, Failed to send Server List Count", ip);
                            return false;
                        }

                        // Sends the batch bytes from the snapshot through a buffer of at most
                        // HSocket.RecvSize bytes per call.
                        long rs = HSocket.RecvSize;
                        var sendData = new byte[HSocket.RecvSize];

                        while (nsent < mssize)
                        {
                            var rM1 = mssize - nsent;
                            if (rM1 <= 0) break;
                            if (rM1 < HSocket.RecvSize) rs = rM1;
                            Array.Copy(slistbin, nsent, sendData, 0, rs);
                            if (c.SocketSend(sendData, (int)rs) == -1)
                            {
                                if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                                    MyServer.LogTrackerError("{0}, Failed to send Server List", ip);
                                return false;
                            }
                            nsent += rs;
                        }
                    } while (nsent < slistbin.Length);

                    // A 3-second linger lets queued list bytes reach the client before the socket
                    // closes.
                    c.MySocket.LingerState = new LingerOption(true, 3);
                    c.MySocket.Close();

                    MyServer.LogTracker("{0}, Server list sent successfully", ip);
                    _views++;
                    return true;
            }

            if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                MyServer.LogTrackerError("{0}, Invalid version", ip);
            return false;
        }

        /// <summary>
        /// Joins the records from GetServerBin, fakes first and then real servers. An empty
        /// directory gives an empty array, and HandleClient then sends one batch with a count of 0.
        /// </summary>
        public byte[] GetServerListBin(out uint serverCount)
        {
            serverCount = 0;

            var ms = new MemoryStream();

            var fakeList = _fakeServerList.All().Select(GetServerBin);
            var serverList = _serverList.All().Select(GetServerBin);

            foreach (var entry in fakeList)
            {
                ms.Write(entry, 0, entry.Length);
                serverCount++;
            }

            foreach (var entry in serverList)
            {
                ms.Write(entry, 0, entry.Length);
                serverCount++;
            }

            var array = ms.ToArray();

            ms.Dispose();

            return array;
        }

        /// <summary>
        /// Encodes one server in the record layout that GrabServers parses. Name and description
        /// are cut to 255 bytes each, so a record is at most 522 bytes, and every batch in
        /// HandleClient holds at least one record.
        /// </summary>
        public byte[] GetServerBin(Pitbull.TrackedServer s)
        {
            var ms = new MemoryStream();

            var ip = s.Ip.Split('.');

            byte ipp1 = 0, ipp2 = 0, ipp3 = 0, ipp4 = 0;

            // An address that is not four dot-separated parts goes out as 0.0.0.0. A part that
            // does not parse as a byte is sent as 0, since TryParse leaves 0 on failure.
            if (ip.Length == 4)
            {
                byte.TryParse(ip[0], out ipp1);
                byte.TryParse(ip[1], out ipp2);
                byte.TryParse(ip[2], out ipp3);
                byte.TryParse(ip[3], out ipp4);
            }

            ms.PackSingle('C', ipp1);
            ms.PackSingle('C', ipp2);
            ms.PackSingle('C', ipp3);
            ms.PackSingle('C', ipp4);
            ms.PackSingle('n', s.Port);
            ms.PackSingle('n', s.Users);
            // The flags field is always sent as 0, whatever flags the server registered with.
            ms.PackSingle('n', 0);

            var nameByte = Utils.StringToBin(s.Name);
            var nameLength = Math.Min(nameByte.Length, 255);
            ms.PackSingle('C', nameLength);
            ms.Write(nameByte, 0, nameLength);

            var descByte = Utils.StringToBin(s.Desc);
            var descLength = Math.Min(descByte.Length, 255);
            ms.PackSingle('C', descLength);
            ms.Write(descByte, 0, descLength);

            var array = ms.ToArray();

            ms.Dispose();

            return array;
        }

        private Socket _udpSock;
        /// <summary>
        /// One receive buffer serves every datagram. DoReceiveFrom copies each payload out before
        /// starting the next receive.
        /// </summary>
        private Byte[] _serverBuffer;

        /// <summary>
        /// Binds a UDP socket on "HostTrackerPortRegister" for registration packets and starts the
        /// first asynchronous receive. DoReceiveFrom keeps the loop going after that.
        /// </summary>
        public void ServerHandlerBegin()
        {
            int lp = WMain.P.GetInteger("HostTrackerPortRegister");

            MyServer.LogTracker("Listening For Servers (to register) on port {0}", lp);

            _udpSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _udpSock.Bind(new IPEndPoint(IPAddress.Any, lp));

            _serverBuffer = new byte[1024];

            EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            _udpSock.BeginReceiveFrom(_serverBuffer, 0, _serverBuffer.Length, SocketFlags.None, ref remote, DoReceiveFrom, _udpSock);
        }

        /// <summary>
        /// Completes one receive and handles the packet. The next receive starts only after
        /// HandleServer returns, so datagrams are processed one at a time.
        /// </summary>
        void DoReceiveFrom(IAsyncResult iar)
        {
            try
            {
                var sock = (Socket)iar.AsyncState;

                EndPoint iE = new IPEndPoint(IPAddress.Any, 0);

                int received = sock.EndReceiveFrom(iar, ref iE);

                Byte[] rcvBytes = new byte[received];
                // Copies exactly the bytes received, so HandleServer gets a correctly sized array.
                Array.Copy(_serverBuffer, rcvBytes, received);

                String ip = ((IPEndPoint)iE).Address.ToString();

                HandleServer(ip, rcvBytes);
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // Runs in finally, so a bad packet or an exception from HandleServer never stops
                // the socket from listening.
                EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                _udpSock.BeginReceiveFrom(_serverBuffer, 0, _serverBuffer.Length, SocketFlags.None, ref remote, DoReceiveFrom, _udpSock);
            }
        }

        /// <summary>
        /// Applies the flood rules, then handles one registration datagram. It never replies;
        /// failures are only logged, depending on the settings.
        /// </summary>
        public void HandleServer(string ip, byte[] data)
        {
            if (data == null || data.Length <= 0) return;

            if (WMain.P.GetBoolean("TrackerHostAntiSpam"))
            {
                var curSecs = Utils.GetSeconds();

                // Same 30-second record expiry as HandleClientInit, on the same ServerCons
                // records.
                var oldConList = ServerCons.All().Where(s => curSecs - s.Value.LastConnectTime > 30).Select(s => s.Key).ToList();

                foreach (var s in oldConList)
                    ServerCons.Remove(s);

                if (!ServerCons.IsWatched(ip))
                {
                    ConInfo c = new ConInfo { LastConnectAddress = ip, LastConnectTime = curSecs, LastConnectCount = 0 };
                    ServerCons.Add(ip, c);
                }

                ConInfo c1 = ServerCons.GetInfo(ip);

                if (c1.LastConnectAddress == ip)
                {
                    c1.LastConnectCount++;

                    // The eleventh packet within the window earns a temporary ban, which the ban
                    // check below then applies to this same packet.
                    if (c1.LastConnectCount > 10 && curSecs - c1.LastConnectTime < 30)
                    {
                        if (!IsBanned(ip) && !_tempBans.IsBanned(ip))
                        {
                            if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                MyServer.LogTracker("{0}, Banned for flooding", ip);
                            _tempBans.Add(ip, (uint)WMain.P.GetInteger("TrackerHostAntiSpamBanTime"));
                        }
                    }
                    else if (curSecs - c1.LastConnectTime > 30)
                    {
                        // A gap of over 30 seconds restarts the count at 1, counting this packet.
                        c1.LastConnectCount = 1;
                    }
                    
                    c1.LastConnectTime = curSecs;
                }
                else
                {
                    c1.LastConnectAddress = ip;
                    c1.LastConnectTime = curSecs;
                    c1.LastConnectCount = 0;
                }
            }

            if ((IsBanned(ip)) || (_tempBans.IsBanned(ip))) return;

            if (data.Length >= 2)
            {
                uint rpos = 0;

                var action = UBitConverter.UnpackSingle("n", rpos, data);
                rpos += 2;

                switch (action.ToUInt16())
                {
                    case 1: //Add or Modify Server
                        // Action 1 needs more than 14 bytes: 2 for the action and 10 for port,
                        // users, flags and the 4-byte pass id. The rest is the length-prefixed
                        // name and description.
                        if (data.Length > 14)
                        {
                            var port = UBitConverter.UnpackSingle("n", rpos, data).ToUInt16(); //Port
                            rpos += 2;
                            var users = UBitConverter.UnpackSingle("n", rpos, data).ToUInt16(); //Players
                            rpos += 2;
                            var flags = UBitConverter.UnpackSingle("n", rpos, data).ToUInt16();
                            rpos += 2;
                            var passId = UBitConverter.UnpackSingle("N", rpos, data).ToUInt32();
                            rpos += 4;
                            // The name is trimmed to 64 and the description to 255 before any
                            // checks.
                            var name = Utils.Resize(Utils.UnpackPString(ref rpos, data), 64);
                            var desc = Utils.Resize(Utils.UnpackPString(ref rpos, data), 255);
                            // Credentials follow the description and must match the access list: a
                            // password for type 1, or a login and then a password for type 2. Any
                            // other type reads none.
                            switch (WMain.P.GetInteger("HostTrackerAuthType"))
                            {
                                case 1:
                                    var password = Utils.UnpackPString(ref rpos, data);
                                    if (!HasAccess(password))
                                    {
                                        if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                            MyServer.LogTrackerError("{0}, Wrong password entered", ip);
                                        return;
                                    }
                                    break;
                                case 2:
                                    var username = Utils.UnpackPString(ref rpos, data);
                                    var password1 = Utils.UnpackPString(ref rpos, data);
                                    if (!HasAccess(username, password1))
                                    {
                                        if (WMain.P.GetBoolean("TrackerHostLogInvalidAccess"))
                                            MyServer.LogTrackerError("{0}, Wrong login and/or password entered", ip);
                                        return;
                                    }
                                    break;
                            }
                            // An empty name after trimming is rejected, since names are how
                            // RegisterServer finds existing entries.
                            if (string.IsNullOrEmpty(name))
                            {
                                if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                                    MyServer.LogTrackerError("{0}, Invalid Name provided", ip);
                                return;
                            }

                            RegisterServer(ip, port, users, flags, passId, name, desc, false);
                            return;
                        }
                        break;
                    // Servers leave the list only by expiry, so an explicit remove request is only
                    // logged and refused. Any other action number is ignored.
                    case 2: //Remove Server
                        if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                            MyServer.LogTrackerError("{0}, Invalid action -- Remove is not required", ip);
                        return;
                }
            }
            else
            {
                if (WMain.P.GetBoolean("TrackerHostLogErrors"))
                    MyServer.LogTrackerError("{0}, Invalid data received", ip);
                return;
            }
        }

        /// <summary>
        /// Name lookup ignores case, using the current culture, and skips Persist entries. A
        /// persistent entry therefore never blocks or absorbs a registration.
        /// </summary>
        public Pitbull.TrackedServer FindServer(string name)
        {
            return _serverList.All().FirstOrDefault(s => !s.Persist && String.Equals(s.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public Pitbull.TrackedServer FindFakeServer(string name)
        {
            return _fakeServerList.All().FirstOrDefault(s => !s.Persist && String.Equals(s.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Adds a server or refreshes its existing listing. A name already held by a different
        /// server gets a number appended.
        /// </summary>
        public void RegisterServer(string ip, ushort port, ushort userCount, ushort flags, uint passId, string name, string desc, bool dontLog)
        {
            var server = new Pitbull.TrackedServer(ip, name, desc, port, userCount, flags, passId);

            // Illegal entries and banned addresses are dropped without a log line, including
            // servers copied from other trackers.
            if (server.IsIllegal()) return;
            if (IsBanned(ip)) return;
            if (_tempBans.IsBanned(ip)) return;

            // Only a name not used by any real server is checked against the fake names.
            var found = FindServer(name);
            var exists = (found != null);

            if (!exists) //caims the name is not there
                if (FindFakeServer(name) != null)
                    return; //Can't take a fake servers name

            if (exists)
            {
                // The name belongs to this server if the address or the pass id matches. Then the
                // entry is updated in place, its update time is reset so expiry starts again, and
                // it is re-synced to SQL.
                if ((found.Ip == ip) || (found.PassId == passId))
                {
                    found.Ip = ip;
                    found.Name = name;
                    found.Desc = desc;
                    found.Port = port;
                    found.Users = userCount;
                    found.Flags = flags;
                    found.UpdateTime = Utils.GetSeconds();
                    SyncToSql(found, false);

                    if (!dontLog)
                    {
                        if (WMain.P.GetBoolean("TrackerHostLogModify"))
                            MyServer.LogTracker("{0}, Modified tracker with name {1}", ip, name);
                    }

                    _modifications++;
                    return;
                }

                // Suffixes are tried in order from 2 upwards. Example: if "Arena" and "Arena2"
                // belong to other servers and "Arena3" is free, the server is added as "Arena3".
                var namePostFix = 2;
                while (true)
                {
                    var newName = name + namePostFix.ToString(CultureInfo.InvariantCulture);
                    found = FindServer(newName);

                    // A suffixed listing of this same server (same address or pass id) is its own
                    // earlier registration: refresh that one rather than adding a new suffix on
                    // every update.
                    if (found != null && ((found.Ip == ip) || (found.PassId == passId)))
                    {
                        RegisterServer(ip, port, userCount, flags, passId, newName, desc, dontLog);
                        return;
                    }

                    if (found == null) //we found our unused name
                    {
                        // When the setting is on, a new listing is refused if any real server
                        // already uses this address. Updates to existing listings are not limited
                        // this way.
                        if (WMain.P.GetBoolean("TrackerDisallowMultiSameIp"))
                        {
                            var serverUsingIpCount = ServersUsingIp(ip);

                            if (serverUsingIpCount > 0) return;
                        }

                        var newFound = new Pitbull.TrackedServer(ip, newName, desc, port, userCount, flags, passId);
                        SyncToSql(newFound, false);

                        _serverList.Add(newFound);

                        if (!dontLog)
                        {
                            if (WMain.P.GetBoolean("TrackerHostLogRegister"))
                                MyServer.LogTracker("{0}, Added to tracker with name {1}", ip, newName);
                        }

                        _listings++;
                        return;
                    }

                    namePostFix++;
                }
            }
            else
            {
                // A new name gets the same one-per-address rule, then a new entry that is synced
                // to SQL, added to the list and counted in _listings.
                if (WMain.P.GetBoolean("TrackerDisallowMultiSameIp"))
                {
                    var serverUsingIpCount = ServersUsingIp(ip);

                    if (serverUsingIpCount > 0)
                        return;
                }

                var newServer = new Pitbull.TrackedServer(ip, name, desc, port, userCount, flags, passId);
                SyncToSql(newServer, false);

                _serverList.Add(newServer);

                if (!dontLog)
                {
                    if (WMain.P.GetBoolean("TrackerHostLogRegister"))
                        MyServer.LogTracker("{0}, Added to tracker with name {1}", ip, name);
                }
                _listings++;
            }
        }
    }
}
