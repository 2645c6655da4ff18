using System;
using Sputnik.LBinary;
using Sputnik.LEvents;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.Logging;

namespace A
{
    public partial class ClientConnection : IUDisposable, IDisposable
    {
        private bool disposed = false;
        public bool IsDisposed
        {
            get { return this.disposed; }
            set { this.disposed = value; }
        }
        public bool IsMarked;

        public ClientConnection()
        {
            this.tu = null;
            this.IsMarked = false;
        }
        public ClientConnection(UTcpSocket a)
        {
            this.tu = a;
            this.IsMarked = false;
        }

        public ulong Handle
        {
            get
            {
                return (!this.IsDisposed && this.tu != null)
                         ? ((ulong)this.tu.Handle.ToInt64())
                         : 0UL;
            }
        }
        public UByteBuffer ReadBuffer
        {
            get
            {
                return (!this.IsDisposed && this.tu != null)
                         ? this.tu.ReadBuffer
                         : null;
            }
        }
        public string RemoteAddress
        {
            get
            {
                return (!this.IsDisposed && this.tu != null && this.tu.Remote != null)
                         ? this.tu.Remote.ToString()
                         : "None.";
            }
        }

        public void Dispose()
        {
            this.IsDisposed = true;
        }
        public bool IsRemoteClosed()
        {
            return tu == null || tu.Remote == null || tu.Remote.IsDisposed;
        }

        public void Pull() { tu?.Pull(); }
        public void Push(byte[] a) { tu?.Push(a); }
        public long GetPings() { return (tu == null || tu.Remote == null) ? -1 : tu.Remote.Pings; }
        public bool HasIncoming() { return tu != null && tu.ReadBuffer != null && tu.ReadBuffer.Count > 0; }

        public int GetIncomingCount() { return (tu != null && tu.ReadBuffer != null) ? tu.ReadBuffer.Count : -1; }
        public byte[] Read(int a) { return tu.ReadBuffer.Read(a); }

        public void Write(byte[] a) { if (tu != null && tu.WriteBuffer != null && a != null) this.tu.WriteBuffer.Write(a); }
        public void ClearOutgoing() { if (tu != null && tu.WriteBuffer != null) this.tu.WriteBuffer.Clear(); }
        public byte[] GetIncomingData() { return (tu != null && tu.ReadBuffer != null) ? tu.ReadBuffer.Data : new byte[] { 0 }; }
        public byte[] GetOutgoingData() { return (tu != null && tu.WriteBuffer != null) ? tu.WriteBuffer.Data : new byte[] { 0 }; }
        public uint GetUid() { return ((tu != null && tu.Remote != null) ? tu.Remote.Uid : 0); }
        public void SetUid(uint a) { if (tu != null && tu.Remote != null) this.tu.Remote.Uid = a; }

        public bool Login(string a, uint b)
        {
            if (tu != null && tu.Remote != null)
            {
                tu.Remote.Name = a;
                tu.Uid = b;
                LogLogin();
                return true;
            }
            else return false;
        }
        private void LogLogin()
        {
            if (Sputnik.LSystem.URuntimeInformation.Y.Y)
                ULogging.Y("[*] #" + GetUid() + " (" + RemoteAddress + ") logged in as " + tu.Remote.Name, Logger.LogLevel.Info, true);
        }
    }
}
