/*
 * Drives the manual screens (CorpSetForm, SetAgentForm, DelAgentForm, CfgAgentForm) through their
 * controls against a seeded per-test database. Each test checks what the screens show and the rows
 * left in CorpIcInfo, OperIcInfo and OperDelIcInfo. Each test builds a Ui, calls Seed and then
 * Hosted, and only then creates the screen. Every click that opens a message box is wrapped in
 * Ui.Answering, whose Messages list grows across the whole test. ChooseManual changes the selected
 * manual as a user click would, and that is what raises the save prompt when switching away from
 * moved cards. The last test instead launches QPAuth.exe under mono in the run folder and watches
 * the X window tree for its main window.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using com.obvolor.qpauth.view;
using Xunit;

namespace QPAuth.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void CorpSetFormEditsDeletesAndChecksManuals()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                ui.Hosted();
                Form form = Ui.Show(new CorpSetForm());
                DataGrid grid = Ui.Find<DataGrid>(form, "dataGrid1");
                // Seed put two rows in CorpIcInfo. The grid is bound to a DataSet whose corpIcInfo
                // table holds them, and the detail boxes show the first row, whose trade code is
                // 3201960001.
                Assert.Equal(2, ((DataSet)grid.DataSource).Tables["corpIcInfo"].Rows.Count);
                Assert.Equal("3201960001", Ui.Find<TextBox>(form, "txtTRADE_CODE").Text);

                // Row 0 is COP-A01. btnEdit writes the changed box back to that same row rather
                // than adding one, as the query by cop_ems_no shows.
                grid.CurrentRowIndex = 0;
                Ui.Find<TextBox>(form, "txtTRADE_CODE").Text = "3201960009";
                Ui.Find<Button>(form, "btnEdit").PerformClick();
                Assert.Equal("3201960009", ui.Rows("SELECT trade_code FROM CorpIcInfo WHERE cop_ems_no = 'COP-A01'").Rows[0][0]);

                // Answering No leaves both rows, but the prompt is still recorded. So after the
                // Yes on row 1 (COP-B02), Messages holds the same prompt twice.
                ui.Answering(() => Ui.Find<Button>(form, "btnDel").PerformClick(), DialogResult.No);
                Assert.Equal(2, ui.Rows("SELECT * FROM CorpIcInfo").Rows.Count);
                grid.CurrentRowIndex = 1;
                ui.Answering(() => Ui.Find<Button>(form, "btnDel").PerformClick(), DialogResult.Yes);
                Assert.Equal(new[] { "是否确定删除？", "是否确定删除？" }, ui.Messages.ToArray());
                DataTable rows = ui.Rows("SELECT cop_ems_no FROM CorpIcInfo");
                Assert.Single(rows.Rows);
                Assert.Equal("COP-A01", rows.Rows[0][0]);
                // After the delete, the detail boxes follow the remaining row and show the trade
                // code edited above.
                Assert.Equal("3201960009", Ui.Find<TextBox>(form, "txtTRADE_CODE").Text);

                Ui.Find<Button>(form, "btnAdd").PerformClick();
                Assert.Equal("", Ui.Find<TextBox>(form, "txtTRADE_CODE").Text);
                // btnAdd cleared the boxes, so saving now fails validation. Its message is the
                // third entry, index 2, after the two delete prompts, and no row is added.
                ui.Answering(() => Ui.Find<Button>(form, "btnEdit").PerformClick());
                Assert.Equal("经营单位代码不可为空！", ui.Messages[2]);
                Assert.Single(ui.Rows("SELECT * FROM CorpIcInfo").Rows);

                form.Close();
                // A fresh form starts on the one remaining row. Deleting it with Yes adds the
                // fourth message.
                form = Ui.Show(new CorpSetForm());
                ui.Answering(() => Ui.Find<Button>(form, "btnDel").PerformClick(), DialogResult.Yes);
                Assert.Equal(4, ui.Messages.Count);
                // btnEdit runs outside Answering, so the test expects it to open no message box on
                // an empty table. The table stays empty.
                Ui.Find<Button>(form, "btnEdit").PerformClick();
                Assert.Empty(ui.Rows("SELECT * FROM CorpIcInfo").Rows);
            }
        }

        /// <summary>
        /// Selects the manual at index in m_lvEmsList the way a click would: the form is activated
        /// and the list focused before the item is focused and selected. DoEvents then lets the
        /// selection events run. In these tests, switching after moving cards opens a save prompt,
        /// so such calls are wrapped in Answering.
        /// </summary>
        internal static void ChooseManual(Form form, int index)
        {
            ListView list = Ui.Find<ListView>(form, "m_lvEmsList");
            form.Activate();
            list.Focus();
            list.Items[index].Focused = true;
            list.Items[index].Selected = true;
            Application.DoEvents();
        }

        [Fact]
        public void SetAgentFormAssignsCardsToAManual()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                ui.Hosted();
                Form form = Ui.Show(new SetAgentForm(ui.Ca, ui.Dir));
                // Searching txtEMS_NO for C123 matches only COP-B02, whose ems_no is C12345678902.
                // Clearing it and searching cop_ems_no for COP lists both seeded manuals.
                Ui.Find<TextBox>(form, "txtEMS_NO").Text = "C123";
                Ui.Find<Button>(form, "btnSearch").PerformClick();
                Assert.Single(Ui.Find<ListView>(form, "m_lvEmsList").Items);
                Ui.Find<TextBox>(form, "txtEMS_NO").Text = "";
                Ui.Find<TextBox>(form, "txtCOP_EMS_NO").Text = "COP";
                Ui.Find<Button>(form, "btnSearch").PerformClick();
                Assert.Equal(2, Ui.Find<ListView>(form, "m_lvEmsList").Items.Count);

                // Index 0 is COP-A01, so lbxAssigned holds card 11111 from the seeded OperIcInfo
                // row, and the other card waits in lbxToAssign.
                ChooseManual(form, 0);
                ListBox toAssign = Ui.Find<ListBox>(form, "lbxToAssign"), assigned = Ui.Find<ListBox>(form, "lbxAssigned");
                Assert.Equal(new[] { "8930000022222" }, Ui.Items(toAssign));
                Assert.Equal(new[] { "8930000011111" }, Ui.Items(assigned));

                // The four move buttons shift cards between the two boxes, either the selected
                // item or all of them, in each direction.
                assigned.SelectedIndex = 0;
                Ui.Find<Button>(form, "btnCancelOne").PerformClick();
                Assert.Empty(Ui.Items(assigned));
                Ui.Find<Button>(form, "btnChooseAll").PerformClick();
                Assert.Equal(2, assigned.Items.Count);
                Ui.Find<Button>(form, "btnCancelAll").PerformClick();
                Assert.Equal(2, toAssign.Items.Count);
                toAssign.SelectedItem = "8930000022222";
                Ui.Find<Button>(form, "btnChooseOne").PerformClick();
                Assert.Equal(new[] { "8930000022222" }, Ui.Items(assigned));

                // Sending replaces what COP-A01 had: only card 22222 remains for it, with
                // deal_flag 1. Its one message becomes Messages[0].
                ui.Answering(() => Ui.Find<Button>(form, "btnSendResult").PerformClick());
                DataTable rows = ui.Rows("SELECT card_code, deal_flag FROM OperIcInfo WHERE cop_ems_no = 'COP-A01'");
                Assert.Single(rows.Rows);
                Assert.Equal(new object[] { "8930000022222", "1" }, rows.Rows[0].ItemArray);

                Ui.Find<Button>(form, "btnChooseAll").PerformClick();
                // With both cards moved over, switching to manual 1 asks to save (Messages[1]).
                // Answering Yes stores both cards on COP-A01, the manual being left, with its
                // ems_no, and adds nothing for COP-B02.
                ui.Answering(() => ChooseManual(form, 1), DialogResult.Yes);
                Assert.Equal("是否保存？", ui.Messages[1]);
                rows = ui.Rows("SELECT card_code, cop_ems_no, ems_no FROM OperIcInfo ORDER BY card_code");
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal(new object[] { "8930000011111", "COP-A01", "B12345678901" }, rows.Rows[0].ItemArray);
                Assert.Equal(new object[] { "8930000022222", "COP-A01", "B12345678901" }, rows.Rows[1].ItemArray);

                // Switching back to manual 0 is not wrapped in Answering, so no prompt is expected
                // for the untouched manual 1.
                ChooseManual(form, 0);
                Ui.Find<Button>(form, "btnChooseAll").PerformClick();
                // With the insert trigger in place, the Yes-answered save fails, and the trigger's
                // error text is the last message shown.
                ui.RefuseInserts("OperIcInfo", true);
                ui.Answering(() => ChooseManual(form, 1), DialogResult.Yes);
                Assert.Contains("disk is full", ui.Messages[ui.Messages.Count - 1]);
            }
        }

        [Fact]
        public void DelAgentFormMarksCardsToTakeOffAManual()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                ui.Hosted();
                Form form = Ui.Show(new DelAgentForm(ui.Ca, ui.Dir));
                Ui.Find<Button>(form, "btnSearch").PerformClick();
                ChooseManual(form, 0);
                ListBox all = Ui.Find<ListBox>(form, "lbxToAssign"), marked = Ui.Find<ListBox>(form, "lbxAssigned");
                // Here lbxToAssign lists both seeded cards for COP-A01, not only card 11111 that
                // the seed assigned, and lbxAssigned starts empty.
                Assert.Equal(new[] { "8930000011111", "8930000022222" }, Ui.Items(all));
                Assert.Empty(Ui.Items(marked));

                all.SelectedItem = "8930000011111";
                Ui.Find<Button>(form, "btnChooseOne").PerformClick();
                Assert.Equal(new[] { "8930000011111" }, Ui.Items(marked));
                // Sending writes the marked card to OperDelIcInfo rather than OperIcInfo, with
                // deal_flag 3.
                ui.Answering(() => Ui.Find<Button>(form, "btnSendResult").PerformClick());
                DataTable rows = ui.Rows("SELECT card_code, cop_ems_no, deal_flag FROM OperDelIcInfo");
                Assert.Single(rows.Rows);
                Assert.Equal(new object[] { "8930000011111", "COP-A01", "3" }, rows.Rows[0].ItemArray);

                Ui.Find<Button>(form, "btnChooseAll").PerformClick();
                Assert.Equal(new[] { "8930000011111", "8930000022222" }, Ui.Items(marked));
                // The save on switching ends with one row per card, so card 11111 from the earlier
                // send is not repeated.
                ui.Answering(() => ChooseManual(form, 1), DialogResult.Yes);
                rows = ui.Rows("SELECT card_code, cop_ems_no, ems_no FROM OperDelIcInfo ORDER BY card_code");
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal(new object[] { "8930000011111", "COP-A01", "B12345678901" }, rows.Rows[0].ItemArray);
                Assert.Equal(new object[] { "8930000022222", "COP-A01", "B12345678901" }, rows.Rows[1].ItemArray);

                ChooseManual(form, 0);
                Ui.Find<Button>(form, "btnChooseAll").PerformClick();
                ui.RefuseInserts("OperDelIcInfo", true);
                ui.Answering(() => ChooseManual(form, 1), DialogResult.Yes);
                Assert.Contains("disk is full", ui.Messages[ui.Messages.Count - 1]);
            }
        }

        [Fact]
        public void CfgAgentFormSavesAssignmentsOnce()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                ui.Hosted();
                // all_operator is set on COP-A01 before the form loads. The first card node, which
                // holds COP-A01 from the seed, then shows checkBox1 ticked, and the second card
                // node, with no manual, does not.
                ui.Dao.Update("UPDATE CorpIcInfo SET all_operator = '1' WHERE cop_ems_no = 'COP-A01'");
                Form form = Ui.Show(new CfgAgentForm());
                TreeView tree = Ui.Find<TreeView>(form, "m_tvCard");
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Assert.True(Ui.Find<CheckBox>(form, "checkBox1").Checked);
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                Assert.False(Ui.Find<CheckBox>(form, "checkBox1").Checked);
                // Ticking the second manual, COP-B02, and applying puts it under card 22222 in the
                // tree.
                Ui.Find<ListView>(form, "m_lvEmsList").Items[1].Checked = true;
                Ui.Find<Button>(form, "m_btnApply").PerformClick();
                Assert.Equal("COP-B02", tree.Nodes[0].Nodes[1].Nodes[0].Text);

                // The first save meets the refusing trigger and fails. Once inserts are allowed,
                // the same pending change saves, and saving again reports it is already saved. The
                // table ends with the seeded row plus card 22222 on COP-B02.
                ui.RefuseInserts("OperIcInfo", true);
                ui.Answering(() => Ui.Find<Button>(form, "m_btnSaveUp").PerformClick());
                ui.RefuseInserts("OperIcInfo", false);
                ui.Answering(() => Ui.Find<Button>(form, "m_btnSaveNoUp").PerformClick());
                ui.Answering(() => Ui.Find<Button>(form, "m_btnSaveNoUp").PerformClick());
                Assert.Equal(new[] { "保存失败!", "保存成功!", "已经保存!" }, ui.Messages.ToArray());
                DataTable rows = ui.Rows("SELECT card_code, cop_ems_no, deal_flag FROM OperIcInfo ORDER BY card_code");
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal(new object[] { "8930000022222", "COP-B02", "1" }, rows.Rows[1].ItemArray);
            }
        }

        [Fact]
        public void QPAuthStartedAloneFromItsFolderOpensTheMainWindow()
        {
            using (Ui ui = new Ui())
            {
                // Copies the build output, except the test assembly's own files, into the run
                // folder. Files already there, such as the ini and card.txt written by Ui, are
                // kept.
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                {
                    if (!Path.GetFileName(file).StartsWith("QPAuth.Tests") && !File.Exists(Path.Combine(ui.Dir, Path.GetFileName(file))))
                    {
                        File.Copy(file, Path.Combine(ui.Dir, Path.GetFileName(file)));
                    }
                }
                // Polls the X window tree every half second, at most 60 times, until the main
                // window's title appears. xwininfo prints window names in double quotes, and the
                // search includes them.
                Process qpauth = Process.Start(new ProcessStartInfo("mono", "QPAuth.exe") { WorkingDirectory = ui.Dir, UseShellExecute = false });
                string windows = "";
                for (int i = 0; i < 60 && !windows.Contains("\"委托关系授权管理\""); i++)
                {
                    Thread.Sleep(500);
                    Process xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                    windows = xwininfo.StandardOutput.ReadToEnd();
                    xwininfo.WaitForExit();
                }
                // The process is killed whether or not the window appeared, and the assertions
                // then decide the result.
                qpauth.Kill();
                Assert.Contains("\"委托关系授权管理\"", windows);
                Assert.True(File.Exists(Path.Combine(ui.Dir, "QPAuth.db")));
            }
        }
    }
}
