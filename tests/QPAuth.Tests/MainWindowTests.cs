using System.Data;
using System.IO;
using System.Windows.Forms;
using com.obvolor.eportca;
using com.obvolor.eportca.interfacedefination;
using com.obvolor.qpauth.view;
using Xunit;

namespace QPAuth.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Searches only one level under the root. It gives null for a card not listed there, so
        /// callers that index its Nodes expect the card to exist.
        /// </summary>
        private static TreeNode CardNode(Form form, string card)
        {
            foreach (TreeNode node in Ui.Find<TreeView>(form, "m_tvCard").Nodes[0].Nodes)
            {
                if (node.Text == card) return node;
            }
            return null;
        }

        [Fact]
        public void LegalPersonCardOpensTreeOfCardsAndManualList()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                Form form = Ui.Show(new LoadAgentForm(ui.Ca, ui.Dir));
                Assert.Equal("委托关系授权管理", form.Text);
                Assert.Equal(9, Ui.Find<ToolBar>(form, "toolBar1").Buttons.Count);
                TreeNode root = Ui.Find<TreeView>(form, "m_tvCard").Nodes[0];
                Assert.Equal("报关行操作员卡", root.Text);
                Assert.Equal(new[] { "8930000011111", "8930000022222" }, new[] { root.Nodes[0].Text, root.Nodes[1].Text });
                Assert.Equal("COP-A01", root.Nodes[0].Nodes[0].Text);
                // The second card has no manual yet, while both manuals are in the list.
                Assert.Empty(root.Nodes[1].Nodes);
                Assert.Equal(2, Ui.Find<ListView>(form, "m_lvEmsList").Items.Count);
                Ui.Toolbar(form, "系统退出");
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void OperatorCardGetsThePermissionWindowInEveryScreen()
        {
            using (Ui ui = new Ui())
            {
                ui.Card(false);
                // Given an operator card, every screen shows only the permission message as its
                // first control and builds no card tree.
                foreach (Form form in new Form[] { new LoadAgentForm(ui.Ca, ui.Dir), new SetAgentForm(ui.Ca, ui.Dir), new DelAgentForm(ui.Ca, ui.Dir) })
                {
                    Assert.Equal("系统提示", form.Text);
                    Assert.Equal("您没有权限访问该模块，如果要访问请用企业法人卡登录！", form.Controls[0].Text);
                    Assert.Empty(form.Controls.Find("m_tvCard", true));
                }
            }
        }

        [Fact]
        public void AWrongCardPasswordClosesTheAuthorizationScreens()
        {
            using (Ui ui = new Ui())
            {
                ui.Hosted("00000000");
                foreach (Form form in new Form[] { new SetAgentForm(ui.Ca, ui.Dir), new DelAgentForm(ui.Ca, ui.Dir) })
                {
                    // With a wrong host password, each authorization screen closes when shown and
                    // gives one verification message.
                    ui.Answering(() => Ui.Show(form));
                    Assert.False(form.Visible);
                }
                Assert.Equal(new[] { "IC卡密码验证失败！", "IC卡密码验证失败！" }, ui.Messages.ToArray());

                UnreadableCard card = new UnreadableCard();
                ui.Answering(() => Ui.Show(new LoadAgentForm(card, ui.Dir)));
                ui.Answering(() => Ui.Show(new SetAgentForm(card, ui.Dir)));
                ui.Answering(() => Ui.Show(new DelAgentForm(card, ui.Dir)));
                // A card whose password check throws must be released as often as it was opened,
                // by every screen, so Open ends at zero.
                Assert.Equal(0, card.Open);
            }
        }

        /// <summary>A card the reader opens but cannot verify a password on.</summary>
        private class UnreadableCard : IEPortCA
        {
            /// <summary>
            /// Init calls less release calls.
            /// </summary>
            public int Open;

            public void Init() { this.Open++; }

            public void release() { this.Open--; }

            public Result AchieveCALink(string[] command)
            {
                // Only the password check fails; every other command succeeds with "1".
                if (command[0] == "VERIFYPASSWD") throw new IOException("读卡器无响应");
                return new Result { blnSucced = true, strInfo = "1" };
            }
        }

        [Fact]
        public void SavingTheTickedManualsReplacesTheCardsAuthorizations()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                Form form = Ui.Show(ui.Hosted());
                ListView list = Ui.Find<ListView>(form, "m_lvEmsList");
                Ui.Find<TreeView>(form, "m_tvCard").SelectedNode = CardNode(form, "8930000011111");
                // The first card starts with manual 0 ticked, from its seeded authorization.
                Assert.True(list.Items[0].Checked);
                Assert.False(list.Items[1].Checked);

                Ui.Find<Button>(form, "m_btnAllSelect").PerformClick();
                Assert.True(list.Items[1].Checked);
                Ui.Find<Button>(form, "m_btnCancelAll").PerformClick();
                Assert.False(list.Items[0].Checked);

                list.Items[1].Checked = true;
                // The ticked box is stored as all_operator "1" on the saved row.
                Ui.Find<CheckBox>(form, "checkBox1").Checked = true;
                // The refused insert must report failure. After the retry only one row exists for
                // the card, so a save replaces the card's authorizations rather than adding to
                // them.
                ui.RefuseInserts("OperIcInfo", true);
                ui.Answering(() => Ui.Find<Button>(form, "m_btnApply").PerformClick());
                Assert.Equal(new[] { "更新失败!" }, ui.Messages.ToArray());
                ui.RefuseInserts("OperIcInfo", false);
                ui.Answering(() => Ui.Find<Button>(form, "m_btnApply").PerformClick());

                DataTable rows = ui.Rows("SELECT cop_ems_no, deal_flag, all_operator FROM OperIcInfo WHERE card_code = '8930000011111'");
                Assert.Single(rows.Rows);
                Assert.Equal(new object[] { "COP-B02", "1", "1" }, rows.Rows[0].ItemArray);
                Assert.Equal("COP-B02", CardNode(form, "8930000011111").Nodes[0].Text);
                Assert.Single(CardNode(form, "8930000011111").Nodes);

                TreeView tree = Ui.Find<TreeView>(form, "m_tvCard");
                tree.SelectedNode = CardNode(form, "8930000022222");
                // checkBox1 follows the selected card, and the second card has it clear.
                Assert.False(Ui.Find<CheckBox>(form, "checkBox1").Checked);
                tree.SelectedNode = CardNode(form, "8930000011111");
                // Closing the set-authorization dialog clears the current-operator label and all
                // ticks. Reselecting the card restores the ticks from the saved rows.
                ui.Answering(() => Ui.Toolbar(form, "设置授权"), onDialog: dialog => dialog.Close());
                Assert.Equal("", Ui.Find<Label>(form, "txtCurOper").Text);
                Assert.Empty(list.CheckedItems);
                tree.SelectedNode = CardNode(form, "8930000011111");
                Assert.True(list.Items[1].Checked);
            }
        }

        [Fact]
        public void SavingWithNoCardSelectedAsksForOne()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                Form form = Ui.Show(new LoadAgentForm(ui.Ca, ui.Dir));
                // With no card chosen, the save asks for one and must leave the single seeded
                // OperIcInfo row untouched.
                ui.Answering(() => Ui.Find<Button>(form, "m_btnApply").PerformClick());
                Assert.Equal(new[] { "请先选择操作员卡" }, ui.Messages.ToArray());
                Assert.Single(ui.Rows("SELECT * FROM OperIcInfo").Rows);
            }
        }
    }
}
