using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using com.obvolor.cusdeci.common.interfacedefination;
using com.obvolor.qpauth.bll;
using com.obvolor.qpauth.view;
using Xunit;

namespace QPAuth.Tests
{
    public class EPortServiceTests
    {
        private static LoadAgentForm Main(Ui ui)
        {
            LoadAgentForm main = ui.Hosted();
            Ui.Show(main);
            return main;
        }

        [Fact]
        public void GetEmsDownLoadAuthFetchesAndSyncsAManual()
        {
            using (Ui ui = new Ui())
            {
                ui.StartServer();
                LoadAgentForm main = Main(ui);
                string cop = null;
                string[] rights = null;
                bool syncAfterFailedGet = true;
                // Each click below pairs, in order, with one entry of the expected message list
                // further down. Moving or adding a click shifts every later expectation.
                ui.Answering(() => Ui.Toolbar(main, "获取内部编号"), onDialog: dialog =>
                {
                    Button get = Ui.Find<Button>(dialog, "btnGetAuth");
                    // Both fields are empty here, which gives the manual-number-empty message.
                    get.PerformClick();
                    Ui.Find<TextBox>(dialog, "txtEms_No").Text = "B12345678901";
                    // With only the manual number filled, the trade-code-empty message follows.
                    get.PerformClick();
                    Ui.Find<TextBox>(dialog, "txtTrade_Code").Text = "3201960001";
                    // With both fields filled, the fetch shows no message and fills the internal
                    // number and rights read just below.
                    get.PerformClick();
                    cop = Ui.Find<TextBox>(dialog, "txtCOP_EMS_NO").Text;
                    rights = Ui.Items(Ui.Find<CheckedListBox>(dialog, "checkedListBox1"));
                    // Synced twice on purpose: both report completion, yet only one CorpIcInfo row
                    // is expected, so a repeat sync must not add a row.
                    Ui.Find<Button>(dialog, "btnCopyToLocal").PerformClick();
                    Ui.Find<Button>(dialog, "btnCopyToLocal").PerformClick();
                    // Changing the manual number after the fetch makes the next sync refuse and
                    // ask for a new fetch.
                    Ui.Find<TextBox>(dialog, "txtEms_No").Text = "C12345678902";
                    Ui.Find<Button>(dialog, "btnCopyToLocal").PerformClick();
                    Ui.Find<TextBox>(dialog, "txtEms_No").Text = "Z00000000000";
                    // An unknown manual is reported by its number and must leave the sync button
                    // disabled.
                    get.PerformClick();
                    syncAfterFailedGet = Ui.Find<Button>(dialog, "btnCopyToLocal").Enabled;
                    Ui.Find<TextBox>(dialog, "txtEms_No").Text = "D12345678903";
                    // This manual gives the no-rights message, the last one expected.
                    get.PerformClick();
                    Ui.Find<Button>(dialog, "btnCancel").PerformClick();
                });
                Assert.Equal("COP-A01", cop);
                Assert.Equal(new[] { "查看权", "代理报关权" }, rights);
                Assert.Equal(new[] { "手册编号不可为空！", "经营单位代码不可为空！", "完成同步！", "完成同步！", "手册编号或经营单位代码已更改，请重新获取！", "手册 Z00000000000 不存在", "该操作员卡没有任何授权！" }, ui.Messages.ToArray());
                DataTable rows = ui.Rows("SELECT cop_ems_no, ems_no, trade_code, synonym_code, auth_code FROM CorpIcInfo");
                Assert.Single(rows.Rows);
                Assert.Equal(new object[] { "COP-A01", "B12345678901", "3201960001", "3201980099", "101" }, rows.Rows[0].ItemArray);
                Assert.False(syncAfterFailedGet);
                // Neither the fetch nor the sync may leave a file at this path.
                Assert.False(File.Exists("c:\\a.xml"));
            }
        }

        [Fact]
        public void CorpSetFormGetsRightsFromWebServiceOrParaDownAddress()
        {
            using (Ui ui = new Ui())
            {
                ui.StartServer();
                LoadAgentForm main = Main(ui);
                // One pass per AutoAssignPara value. Each pass must yield its own internal number,
                // and both rows must remain afterwards.
                foreach (string auto in new[] { "false", "true" })
                {
                    ui.Setting("AutoAssignPara", auto);
                    // Only the true pass sets the WebService address. The false pass depends on
                    // the other rights source named in the test.
                    if (auto == "true") ui.Setting("WebService", "127.0.0.1:1");
                    CorpSetForm form = new CorpSetForm();
                    form.Init(new HostParameter("88888888", ui.Ca, "127.0.0.1:1"));
                    Ui.Show(form);
                    // In the true pass a row already exists, so Add is pressed first. Edit alone
                    // changes the shown row, as the CorpSetForm test shows, which would leave one
                    // row.
                    if (auto == "true") Ui.Find<Button>(form, "btnAdd").PerformClick();
                    Ui.Find<TextBox>(form, "txtTRADE_CODE").Text = auto == "true" ? "3201960001" : "3201960002";
                    Ui.Find<TextBox>(form, "txtEMS_NO").Text = auto == "true" ? "B12345678901" : "C12345678902";
                    Ui.Find<Button>(form, "btnGetAuth").PerformClick();
                    Assert.Equal(auto == "true" ? "COP-A01" : "COP-B02", Ui.Find<TextBox>(form, "txtCOP_EMS_NO").Text);
                    Ui.Find<Button>(form, "btnEdit").PerformClick();
                    form.Close();
                }
                DataTable rows = ui.Rows("SELECT cop_ems_no FROM CorpIcInfo ORDER BY cop_ems_no");
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal(new object[] { "COP-A01", "COP-B02" }, new object[] { rows.Rows[0][0], rows.Rows[1][0] });
                Assert.Equal("101", ui.Rows("SELECT auth_code FROM CorpIcInfo WHERE cop_ems_no = 'COP-A01'").Rows[0][0]);
                Assert.False(File.Exists("c:\\a.xml"));
            }
        }

        [Fact]
        public void MainWindowSendsACardsAuthorizationsAndSaysWhyARefusedSendFailed()
        {
            using (Ui ui = new Ui())
            {
                ui.StartServer();
                ui.Seed();
                // This manual is sent below and refused with the message asserted for it.
                ui.Dao.Update("INSERT INTO CorpIcInfo(biz_type,trade_code,cop_ems_no,synonym_code,ems_no,auth_code,all_operator,grant_type) VALUES('2','3201960004','COP-D04','3201980099','E12345678904','111','0','1')");
                LoadAgentForm main = Main(ui);
                TreeView tree = Ui.Find<TreeView>(main, "m_tvCard");
                ListView list = Ui.Find<ListView>(main, "m_lvEmsList");
                // Second card, second manual: the server record asserted next shows this as
                // COP-B02.
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                list.Items[1].Checked = true;
                ui.Answering(() => Ui.Find<Button>(main, "m_btnApply").PerformClick());
                Assert.Equal("发送成功！", ui.Messages[0]);
                Assert.Equal("8930000022222 COP-B02", ui.ServerAuths());
                // A reply is returned once; the second call gives an empty string, so a read reply
                // is not kept.
                Assert.Equal("card 8930000022222：已接收 1 条", new AgentSendRecv().GetReply());
                Assert.Equal("", new AgentSendRecv().GetReply());

                // Adding COP-D04 to the same card fails the whole send. The server still holds
                // only COP-B02, so a refused send changes nothing there.
                list.Items[2].Checked = true;
                ui.Answering(() => Ui.Find<Button>(main, "m_btnApply").PerformClick());
                Assert.Equal("发送失败！手册 COP-D04 未委托给报关行 3201980099", ui.Messages[1]);
                Assert.Equal("8930000022222 COP-B02", ui.ServerAuths());

                // The manual node under the card is selected instead of the card itself, and the
                // send must still go out for that card. COP-D04 is unticked first so the send can
                // succeed.
                tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[0];
                list.Items[2].Checked = false;
                ui.Answering(() => Ui.Find<Button>(main, "m_btnApply").PerformClick());
                Assert.Equal(new[] { "发送成功！", "发送失败！手册 COP-D04 未委托给报关行 3201980099", "发送成功！" }, ui.Messages.ToArray());
            }
        }

        [Fact]
        public void SetAndDeleteAuthorizationScreensSendTheirManual()
        {
            using (Ui ui = new Ui())
            {
                ui.StartServer();
                ui.Seed();
                Form main = Main(ui);
                Form set = Ui.Show(new SetAgentForm(ui.Ca, ui.Dir));
                Ui.Find<Button>(set, "btnSearch").PerformClick();
                ScreenTests.ChooseManual(set, 0);
                // Both cards go on the first manual, and the server then lists both on COP-A01.
                Ui.Find<Button>(set, "btnChooseAll").PerformClick();
                ui.Answering(() => Ui.Find<Button>(set, "btnSendResult").PerformClick());
                Assert.Equal("8930000011111 COP-A01, 8930000022222 COP-A01", ui.ServerAuths());
                set.Close();

                Form del = Ui.Show(new DelAgentForm(ui.Ca, ui.Dir));
                Ui.Find<Button>(del, "btnSearch").PerformClick();
                ScreenTests.ChooseManual(del, 0);
                // Only this card is taken off. The other card's assignment must survive on the
                // server and in OperIcInfo.
                Ui.Find<ListBox>(del, "lbxToAssign").SelectedItem = "8930000011111";
                Ui.Find<Button>(del, "btnChooseOne").PerformClick();
                ui.Answering(() => Ui.Find<Button>(del, "btnSendResult").PerformClick());
                Assert.Equal(new[] { "发送成功！", "发送成功！" }, ui.Messages.ToArray());
                Assert.Equal("8930000022222 COP-A01", ui.ServerAuths());
                DataTable rows = ui.Rows("SELECT card_code FROM OperIcInfo WHERE cop_ems_no = 'COP-A01'");
                Assert.Single(rows.Rows);
                Assert.Equal("8930000022222", rows.Rows[0][0]);
            }
        }

        [Fact]
        public void CfgAgentFormSavesAndSendsTheWholeTree()
        {
            using (Ui ui = new Ui())
            {
                ui.StartServer();
                ui.Seed();
                // This is called only for what it sets up, since CfgAgentForm takes no card or
                // host of its own.
                Main(ui);
                Form form = Ui.Show(new CfgAgentForm());
                TreeView tree = Ui.Find<TreeView>(form, "m_tvCard");
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                Ui.Find<ListView>(form, "m_lvEmsList").Items[1].Checked = true;
                // Apply only changes the tree. Saving and sending wait for SaveUp, which reports
                // the save first and then the send.
                Ui.Find<Button>(form, "m_btnApply").PerformClick();
                ui.Answering(() => Ui.Find<Button>(form, "m_btnSaveUp").PerformClick());
                Assert.Equal(new[] { "保存成功!", "发送成功！" }, ui.Messages.ToArray());
                // The first card's seeded COP-A01 is on the server too, so the whole tree is sent,
                // not only the changed card.
                Assert.Equal("8930000011111 COP-A01, 8930000022222 COP-B02", ui.ServerAuths());
            }
        }

        [Fact]
        public void DownloadWritesTheManualsEntrustedToThisAgent()
        {
            using (Ui ui = new Ui())
            {
                ui.StartServer();
                LoadAgentForm main = Main(ui);
                ui.Answering(() => Ui.Call(main, "m_btnDownLoad_Click", null, EventArgs.Empty));
                Assert.Equal(new[] { "下载成功!" }, ui.Messages.ToArray());
                DataTable rows = ui.Rows("SELECT cop_ems_no, synonym_code FROM CorpIcInfo ORDER BY cop_ems_no");
                // Three manuals are written; sorted, COP-C03 comes last.
                Assert.Equal(3, rows.Rows.Count);
                Assert.Equal(new object[] { "COP-C03", "3201980099" }, rows.Rows[2].ItemArray);

                // With inserts refused, the message must carry the storage error text rather than
                // the generic failure.
                ui.RefuseInserts("CorpIcInfo", true);
                ui.Answering(() => Ui.Call(main, "m_btnDownLoad_Click", null, EventArgs.Empty));
                Assert.Contains("disk is full", ui.Messages[1]);
                ui.RefuseInserts("CorpIcInfo", false);

                // With this trade code the download fails generically and must leave the three
                // earlier rows in place.
                ui.Setting("TRADE_CODE", "0000000000");
                ui.Answering(() => Ui.Call(main, "m_btnDownLoad_Click", null, EventArgs.Empty));
                Assert.Equal("下载失败!", ui.Messages[2]);
                Assert.Equal(3, ui.Rows("SELECT * FROM CorpIcInfo").Rows.Count);
            }
        }
    }
}
