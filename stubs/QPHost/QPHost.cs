// Stand-in for the QP client host: does what the host does to start the QPAuth module and no more.
// Usage: QPHost.exe [card file]   (default: card.txt beside EPortCA.dll)
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using com.obvolor.cusdeci.common.interfacedefination;
using com.obvolor.eportca;
using com.obvolor.qpauth.view;

namespace com.obvolor.qphost
{
    public static class QPHost
    {
        [STAThread]
        public static void Main(string[] args)
        {
            EPortCA ca = args.Length > 0 ? new EPortCA(args[0]) : new EPortCA();
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            LoadAgentForm form = new LoadAgentForm(ca, folder);
            form.InitForm(new HostParameter(ca.Password, ca, ConfigurationManager.AppSettings["DefaultDataIP"]));
            Application.Run(form);
        }
    }
}
