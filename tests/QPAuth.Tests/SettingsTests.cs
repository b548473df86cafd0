/*
 * Covers the settings dialogs reached from the main window's toolbar and their effects. Cards
 * added in the card dialog appear in the card tree, and the broker code is written to QPAuth.ini
 * and reused by CorpSetForm. System settings change GlbVarible only on OK, and a database that
 * cannot be opened makes LoadAgentForm ask for settings. Each test opens LoadAgentForm on a fresh
 * Ui folder and drives every modal dialog inside Ui.Answering, either through onDialog or by
 * answering message boxes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using com.obvolor.qpauth.bll;
using com.obvolor.qpauth.view;
using Xunit;

namespace QPAuth.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void CardSetAddsAndDeletesCardsAndTheTreeShowsThem()
        {
            using (Ui ui = new Ui())
            {
                Form main = Ui.Show(new LoadAgentForm(ui.Ca, ui.Dir));
                // Adding with an empty box and adding 44444 a second time are the only adds that
                // report. The valid adds open no message box, so Messages ends with exactly those
                // two.
                ui.Answering(() => Ui.Toolbar(main, "卡号设置"), onDialog: dialog =>
                {
                    Ui.Find<Button>(dialog, "btnAdd").PerformClick();
                    foreach (string card in new[] { "8930000033333", "8930000044444", "8930000044444" })
                    {
                        Ui.Find<TextBox>(dialog, "txtCardCode").Text = card;
                        Ui.Find<Button>(dialog, "btnAdd").PerformClick();
                    }
                    Ui.Find<ListBox>(dialog, "lbxCard").SelectedItem = "8930000044444";
                    Ui.Find<Button>(dialog, "btnDel").PerformClick();
                    Assert.Single(Ui.Find<ListBox>(dialog, "lbxCard").Items);
                    Ui.Find<Button>(dialog, "btnClose").PerformClick();
                });
                Assert.Equal(new[] { "操作员卡号不可为空！", "添加失败，该卡号已经存在！" }, ui.Messages.ToArray());
                // No Seed ran, so the tree root holds only the card left after deleting 44444.
                TreeNode root = Ui.Find<TreeView>(main, "m_tvCard").Nodes[0];
                Assert.Single(root.Nodes);
                Assert.Equal("8930000033333", root.Nodes[0].Text);
            }
        }

        [Fact]
        public void CorpConfigKeepsTheBrokersCodeForNewManuals()
        {
            using (Ui ui = new Ui())
            {
                Form main = Ui.Show(new LoadAgentForm(ui.Ca, ui.Dir));
                ui.Answering(() => Ui.Toolbar(main, "企业信息"), onDialog: dialog =>
                {
                    // The first OK, with no trade code, only reports a message. The second writes
                    // TRADE_CODE into the run folder's ini.
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                    Ui.Find<TextBox>(dialog, "txtTRADE_CODE").Text = "3201980099";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                Assert.Equal(new[] { "报关行海关代码不可为空！" }, ui.Messages.ToArray());
                Assert.Contains("TRADE_CODE=3201980099", File.ReadAllText(Path.Combine(ui.Dir, "QPAuth.ini")));

                // A new manual in CorpSetForm takes that code as its synonym code.
                Form corpSet = Ui.Show(new CorpSetForm());
                Ui.Find<Button>(corpSet, "btnAdd").PerformClick();
                Assert.Equal("3201980099", Ui.Find<TextBox>(corpSet, "txtSYNONYM_CODE").Text);
            }
        }

        [Fact]
        public void CfgParamSavesOnOkOnly()
        {
            using (Ui ui = new Ui())
            {
                Form main = Ui.Show(new LoadAgentForm(ui.Ca, ui.Dir));
                string shown = null;
                ui.Answering(() => Ui.Toolbar(main, "系统设置"), onDialog: dialog =>
                {
                    // The dialog shows the WebService value from the copied ini. Cancel discards
                    // the edit, so GlbVarible.WebService keeps that value.
                    shown = Ui.Find<TextBox>(dialog, "txtWebService").Text;
                    Ui.Find<TextBox>(dialog, "txtWebService").Text = "127.0.0.1:9999";
                    Ui.Find<Button>(dialog, "btnCancel").PerformClick();
                });
                Assert.Equal("127.0.0.1:8090", shown);
                Assert.Equal("127.0.0.1:8090", GlbVarible.WebService);
                ui.Answering(() => Ui.Toolbar(main, "系统设置"), onDialog: dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtWebService").Text = "127.0.0.1:9999";
                    Ui.Find<TextBox>(dialog, "txtParaDownService").Text = "http://127.0.0.1:9999/ParaDown";
                    Ui.Find<CheckBox>(dialog, "chkAutoAssignPara").Checked = true;
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                // On OK every edited field lands in GlbVarible, the checkbox as the string true,
                // while the untouched Database keeps its value.
                Assert.Equal(new[] { "127.0.0.1:9999", "http://127.0.0.1:9999/ParaDown", "true", "QPAuth.db" },
                    new[] { GlbVarible.WebService, GlbVarible.ParaDownService, GlbVarible.AutoAssignPara, GlbVarible.Database });
            }
        }

        [Fact]
        public void ADatabaseThatCannotBeOpenedAsksForSettingsThenStarts()
        {
            using (Ui ui = new Ui())
            {
                // Points Database at a folder that does not exist. Seed still works, because
                // Ui.Dao always uses QPAuth.db in the run folder whatever the ini says.
                File.WriteAllText(Path.Combine(ui.Dir, "QPAuth.ini"), File.ReadAllText(Path.Combine(ui.Dir, "QPAuth.ini")).Replace("Database=QPAuth.db", "Database=no/such/folder/QPAuth.db"));
                ui.Seed();
                Form main = null;
                // Constructing the window reports the failure once, then opens the settings dialog
                // showing the bad path. OK with QPAuth.db lets construction finish, and the tree
                // then shows both seeded cards.
                ui.Answering(() => main = new LoadAgentForm(ui.Ca, ui.Dir), onDialog: dialog =>
                {
                    Assert.Equal("no/such/folder/QPAuth.db", Ui.Find<TextBox>(dialog, "txtDatabase").Text);
                    Ui.Find<TextBox>(dialog, "txtDatabase").Text = "QPAuth.db";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                });
                Assert.Equal(new[] { "数据库连接或者WebService不可用，请重新配置！" }, ui.Messages.ToArray());
                Ui.Show(main);
                Assert.Equal(2, Ui.Find<TreeView>(main, "m_tvCard").Nodes[0].Nodes.Count);

                // With the bad path back, CfgAgentForm also opens a dialog while being built.
                // Closing it without saving leaves the manual list empty once the form is shown.
                ui.Setting("Database", "no/such/folder/QPAuth.db");
                Form cfg = null;
                ui.Answering(() => cfg = new CfgAgentForm(), onDialog: dialog => dialog.Close());
                ui.Answering(() => Ui.Show(cfg));
                Assert.Empty(Ui.Find<ListView>(cfg, "m_lvEmsList").Items);
            }
        }

        [Fact]
        public void UserRegisterButtonOpensItsForm()
        {
            using (Ui ui = new Ui())
            {
                Form main = Ui.Show(new LoadAgentForm(ui.Ca, ui.Dir));
                string title = null;
                // The handler is private, so it is run through reflection with a null sender. The
                // dialog's title is read before the dialog is closed.
                ui.Answering(() => Ui.Call(main, "btnUserRegister_Click", null, EventArgs.Empty), onDialog: dialog =>
                {
                    title = dialog.Text;
                    Ui.Find<Button>(dialog, "btnClose").PerformClick();
                });
                Assert.Equal("帐号注册", title);
            }
        }
    }
}
