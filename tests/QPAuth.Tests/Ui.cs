/*
 * Gives each test its own temporary folder holding a copy of QPAuth.ini and a card.txt, and hands
 * out EPortCA and UpdateDao objects bound to that folder's files. The static helpers find controls
 * by name, read list boxes and call private handlers. Answering runs an action under a timer that
 * closes message boxes, records their text and passes other new windows to the test. StartServer
 * launches a Python E-Port server on a free port and rewrites the ini to point at it. Dispose
 * stops that server, disposes every open form and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using com.obvolor.cusdeci.common.interfacedefination;
using com.obvolor.eportca;
using com.obvolor.qpauth.dao;
using com.obvolor.qpauth.view;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QPAuth.Tests
{
    /// <summary>A run folder of its own (settings, card, database) and ways to drive forms as a person would.</summary>
    public class Ui : IDisposable
    {
        /// <summary>
        /// Each Ui gets a new random name, the Guid in N format being 32 hex digits with no dashes,
        /// so tests never share files.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "qpauth-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Answering fills this list and nothing clears it, so tests index it across several
        /// Answering calls.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        private Process server;

        public Ui()
        {
            Directory.CreateDirectory(this.Dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QPAuth.ini"), Path.Combine(this.Dir, "QPAuth.ini"));
            this.Card(true);
        }

        /// <summary>
        /// Every read creates a new EPortCA over card.txt, which Card rewrites.
        /// </summary>
        public EPortCA Ca { get { return new EPortCA(Path.Combine(this.Dir, "card.txt")); } }

        /// <summary>
        /// Always points to QPAuth.db in Dir, independent of the Database setting in the ini.
        /// </summary>
        private string ConnStr { get { return "Data Source=" + Path.Combine(this.Dir, "QPAuth.db") + ";Version=3;"; } }

        public UpdateDao Dao { get { return new UpdateDao(this.ConnStr); } }

        /// <summary>The module as the host starts it: the main window, then the host's parameters with this card password.</summary>
        public LoadAgentForm Hosted(string password = "88888888")
        {
            LoadAgentForm main = new LoadAgentForm(this.Ca, this.Dir);
            main.InitForm(new HostParameter(password, this.Ca, "127.0.0.1:1"));
            return main;
        }

        /// <summary>Puts a legal-person (priv) or operator card into the reader.</summary>
        public void Card(bool priv)
        {
            File.WriteAllText(Path.Combine(this.Dir, "card.txt"), "CardNo=8930000012345\nPassword=88888888\nCertNo=0100000000000001\nPrivCard=" + (priv ? "true" : "false") + "\n");
        }

        /// <summary>Two operator cards, two manuals; card 11111 already has manual COP-A01.</summary>
        public void Seed()
        {
            // Passing true runs the statements as one transaction, which UpdateDaoTests shows is
            // all-or-nothing, so a failing insert leaves no partial seed.
            this.Dao.Update(new string[] {
                "INSERT INTO IcCardInfo VALUES('8930000011111')", "INSERT INTO IcCardInfo VALUES('8930000022222')",
                "INSERT INTO CorpIcInfo(biz_type,trade_code,cop_ems_no,synonym_code,ems_no,auth_code,all_operator,grant_type) VALUES('1','3201960001','COP-A01','3201980099','B12345678901','101','0','1')",
                "INSERT INTO CorpIcInfo(biz_type,trade_code,cop_ems_no,synonym_code,ems_no,auth_code,all_operator,grant_type) VALUES('1','3201960002','COP-B02','3201980099','C12345678902','111','0','1')",
                "INSERT INTO OperIcInfo VALUES('1','3201960001','COP-A01','B12345678901','3201980099','101','8930000011111','1','0')" }, true);
        }

        /// <summary>Makes the database refuse new rows of table, as a full disk would, or take them again.</summary>
        public void RefuseInserts(string table, bool refuse)
        {
            // RAISE(ABORT) makes SQLite reject the insert with that message, which the forms then
            // show. The trigger's name is fixed, so calls must alternate true and false, and the
            // drop removes it whichever table it was on.
            this.Dao.Update(refuse ? "CREATE TRIGGER refuse BEFORE INSERT ON " + table + " BEGIN SELECT RAISE(ABORT, 'database or disk is full'); END" : "DROP TRIGGER refuse");
        }

        public void Setting(string key, string value)
        {
            string ini = Path.Combine(this.Dir, "QPAuth.ini");
            List<string> lines = new List<string>(File.ReadAllLines(ini));
            // Every line starting with key= is dropped and the new pair is appended at the end.
            // For example, Setting("Database", "x") removes Database=QPAuth.db and adds Database=x
            // as the last line.
            lines.RemoveAll(line => line.StartsWith(key + "="));
            lines.Add(key + "=" + value);
            File.WriteAllLines(ini, lines.ToArray());
        }

        /// <summary>Starts the E-Port server stand-in on a free loopback port, the settings pointing at it.</summary>
        public string StartServer()
        {
            // Listening on port 0 lets the system pick a free port, which is read and then
            // released for the server to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EPortServer", "eport_server.py");
            this.server = Process.Start(new ProcessStartInfo("python3", script + " --port " + port + " --state " + Path.Combine(this.Dir, "state.json")) { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading one line waits for the server's first output before the settings are pointed
            // at it.
            this.server.StandardOutput.ReadLine();
            this.Setting("WebService", "127.0.0.1:" + port);
            this.Setting("ParaDownService", "http://127.0.0.1:" + port + "/ParaDown");
            this.Setting("TRADE_CODE", "3201980099");
            return "127.0.0.1:" + port;
        }

        /// <summary>The authorizations the server holds, as "card manual" pairs.</summary>
        public string ServerAuths()
        {
            string state = Path.Combine(this.Dir, "state.json");
            // A missing state file gives an empty string.
            if (!File.Exists(state)) return "";
            List<string> pairs = new List<string>();
            // Each match needs card_code directly followed by cop_ems_no in the JSON text, with a
            // colon and one space before each value. A state with card 8930000011111 on COP-A01
            // gives "8930000011111 COP-A01". Pairs are sorted so the result does not depend on
            // file order.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(state), "\"card_code\": \"([^\"]*)\",\\s*\"cop_ems_no\": \"([^\"]*)\""))
            {
                pairs.Add(m.Groups[1].Value + " " + m.Groups[2].Value);
            }
            pairs.Sort();
            return string.Join(", ", pairs.ToArray());
        }

        public DataTable Rows(string sql)
        {
            DataSet ds = new DataSet();
            // Each call opens its own connection, so it sees what the forms have committed. Only
            // the first table of the filled DataSet is returned.
            using (Mono.Data.Sqlite.SqliteConnection conn = new Mono.Data.Sqlite.SqliteConnection(this.ConnStr))
            {
                new Mono.Data.Sqlite.SqliteDataAdapter(sql, conn).Fill(ds);
            }
            return ds.Tables[0];
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants and takes the first match. A missing name throws on the
            // index, and a control of another type throws on the cast.
            return (T)root.Controls.Find(name, true)[0];
        }

        public static string[] Items(ListBox box)
        {
            string[] items = new string[box.Items.Count];
            // CopyTo into a string array needs every item to be a string.
            box.Items.CopyTo(items, 0);
            return items;
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Finds public or non-public instance methods by name only, so an overloaded name
            // cannot be resolved and an unknown one gives null.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(target, args);
        }

        public static void Toolbar(Form form, string text)
        {
            ToolBar bar = Find<ToolBar>(form, "toolBar1");
            foreach (ToolBarButton button in bar.Buttons)
            {
                if (button.Text == text)
                {
                    // Runs the form's own private toolbar handler as a click would, once for each
                    // button whose text matches. No match does nothing.
                    Call(form, "toolBar1_ButtonClick", bar, new ToolBarButtonClickEventArgs(button));
                }
            }
        }

        public static Form Show(Form form)
        {
            form.Show();
            // DoEvents lets the window messages queued by Show run before the test reads controls.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs action while a timer answers what it opens: each message box is recorded in Messages and closed
        /// with answer; any other new window is handed to onDialog, once, outside the timer's tick.
        /// </summary>
        public void Answering(Action action, DialogResult answer = DialogResult.OK, Action<Form> onDialog = null)
        {
            // Forms already open before the action are never answered.
            List<Form> known = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                known.Add(form);
            }
            // A WinForms timer ticks on the UI thread whenever a message loop runs, including the
            // modal loop of a dialog or message box the action is blocked in.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(GetOpenForms()))
                {
                    // Hidden forms are not marked as seen, so a later tick handles them once they
                    // show.
                    if (known.Contains(form) || !form.Visible)
                    {
                        continue;
                    }
                    // A form with a non-public msgbox_text field counts as a message box, and
                    // setting its DialogResult closes the modal box with answer. Marking each
                    // handled form as seen means it is answered or passed on at most once. Without
                    // onDialog, any other window is only marked and stays open.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    known.Add(form);
                    if (text != null)
                    {
                        this.Messages.Add((string)text.GetValue(form));
                        form.DialogResult = answer;
                    }
                    else if (onDialog != null)
                    {
                        Form dialog = form;
                        // BeginInvoke runs onDialog as a posted call after the tick returns, so
                        // later ticks answer the message boxes its clicks open.
                        form.BeginInvoke((MethodInvoker)delegate { onDialog(dialog); });
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopping in finally keeps the timer from answering windows after the action,
                // even when the action throws.
                timer.Stop();
            }
        }

        private static IEnumerable<Form> GetOpenForms()
        {
            // A copy, since forms opened or closed while the tick handles them would change
            // Application.OpenForms during the loop.
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                forms.Add(form);
            }
            return forms;
        }

        public void Dispose()
        {
            // The server is killed and awaited before the folder is deleted.
            if (this.server != null)
            {
                this.server.Kill();
                this.server.WaitForExit();
            }
            // Open forms are process-wide, so disposing them keeps this test's windows out of the
            // next test's Answering snapshot.
            foreach (Form form in GetOpenForms())
            {
                form.Dispose();
            }
            // A folder that cannot be removed is left behind rather than failing the test.
            try { Directory.Delete(this.Dir, true); } catch (IOException) { }
        }
    }
}
