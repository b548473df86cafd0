// Stand-in for what the QP client host hands to a module through InitForm: the card password, the CA,
// the current user, and the host's services (un-gzip, default data server address).
using System.IO;
using System.IO.Compression;
using System.Text;
using com.obvolor.eportca.interfacedefination;

namespace com.obvolor.cusdeci.common.interfacedefination
{
    public class HostParameter : IInitParameter, ISystemService, IUtilityHandler, IBusinessHandler, ICommunicationManager, ISystemOptionManager
    {
        private readonly string password;
        private readonly IEPortCA ca;
        private readonly string defaultDataIP;

        public HostParameter(string password, IEPortCA ca, string defaultDataIP)
        {
            this.password = password;
            this.ca = ca;
            this.defaultDataIP = defaultDataIP;
        }

        public string ICCardPassWord { get { return this.password; } }
        public IEPortCA EPortCAService { get { return this.ca; } }
        public ISystemService SystemService { get { return this; } }
        public string CurrentUser { get { return System.Environment.UserName; } }
        public string DefaultDataIP { get { return this.defaultDataIP; } }

        public IUtilityHandler GetUtilityHandler() { return this; }
        public IBusinessHandler GetBusinessHandler() { return this; }
        public ICommunicationManager GetCommunicationManager() { return this; }
        public ISystemOptionManager GetSystemOptionManager() { return this; }

        public void RefeshService()
        {
        }

        public string UnGZipBytes(byte[] data, string encoding)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.GetEncoding(encoding)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
