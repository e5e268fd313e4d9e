/*
 * Manages the main form's project lifecycle. It asks whether to save before a close, loads a
 * project and fills every option control from the grid's tables, switches menus and tools between
 * geometry editing and meshed states, keeps a five-entry recent-project list in the registry and
 * the File menu, and edits row and column spacing. Most option handlers read a Hashtable from
 * MyGrid, change one key, assign it back and set isDirty. closeDoc reads that flag together with
 * MyGrid.IsChang. openPrj calls MyGrid.Initialize, then openDoc, then fills the UI, clears the
 * dirty flags last and finishes through changeMenu, which calls changeStatus.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections.Generic;

namespace MMOC
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Private Methods

		/// <summary>
		/// Close current document if the document is changed.
		/// </summary>
		/// <returns>get or not to close the current document</returns>
		private bool closeDoc()
		{
			// sg is the result: true lets the caller go on closing, false keeps the current
			// document open.
			bool sg;
			// The single '|' evaluates both flags, and either one being set is enough to prompt.
			if (MyGrid.IsChang | isDirty)
			{
				DialogResult answer = MessageBox.Show("Do you want to save your project changes?","VSAFT2",MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				if (answer == DialogResult.Yes)
				{
					// Yes saves and then lets the close proceed, No discards the changes, and
					// Cancel is the only answer that returns false.
					Save();
					sg = true;
				}
				else if(answer == DialogResult.Cancel)
					sg = false;
				else 
					sg = true;
			}
			else
				sg = true;

			// Both flags are cleared only when the close proceeds, so a cancelled close leaves the
			// document marked changed and the next close asks again.
			if(sg)
			{
				isDirty = false;
				MyGrid.IsChang = false;
			}

			return sg;
		}


		/// <summary>
		/// Only marks the project as changed; the band number is not copied into MyGrid here.
		/// </summary>
		private void mbandNum_ValueChanged(object sender, System.EventArgs e)
		{
			isDirty = true;
		}

		private void flowTypeCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // The table is fetched, one key is changed and the table is assigned back through the
            // property setter so the grid receives the update.
            Hashtable t = MyGrid.Opitions;
			t["FlowType"] = flowTypeCombo.SelectedIndex;
			MyGrid.Opitions = t;
			isDirty = true;
		}

		private void headCodeButton_CheckedChanged(object sender, System.EventArgs e)
		{
			isDirty = true;
			// isHead is set to the opposite of Checked, while HeadType stores Checked itself;
			// openPrj reads HeadType back to choose which of the two head buttons to check.
			MyGrid.isHead = !headCodeButton.Checked;
			Hashtable t = MyGrid.Opitions;
			t["HeadType"] = headCodeButton.Checked;
			MyGrid.Opitions = t;
		}

		private void headCodeButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			isDirty = true;
			// The first initial-condition item is relabelled to match the selected head type, and
			// gridfresh redraws the grid with it.
			if(headCodeButton2.Checked)
				initCombo.Items[0] = "Total Head";
			else
				initCombo.Items[0] = "Pressure Head";
			gridfresh();
		}

		private void schmeButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			Hashtable t = MyGrid.Simulation;
			// Only schmeButton1's state is stored; openPrj sets schemeButton2 as its complement,
			// so schemeButton2's handler just marks the project dirty.
			t["scheme"] = schmeButton1.Checked;
			MyGrid.Simulation = t;
			isDirty = true;
		}

		private void schemeButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			isDirty = true;
		}

		private void schemeCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Hashtable t = MyGrid.Simulation;
			// The storage scheme is stored as the combo's index, and openPrj restores it through
			// Convert.ToInt16.
			t["storage"] = schemeCombo.SelectedIndex;
			MyGrid.Simulation = t;
			isDirty = true;
		}

		private void conductButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			Hashtable t = MyGrid.Simulation;
			// As with the scheme pair, only conductButton1 is stored and conductButton2 is
			// restored as its opposite.
			t["conduct"] = conductButton1.Checked;
			MyGrid.Simulation = t;
			isDirty = true;
		}

		private void conductButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			isDirty = true;
		}

		private void nonLinearNum_ValueChanged(object sender, System.EventArgs e)
		{
			Hashtable t = MyGrid.Simulation;
			// The NumericUpDown's decimal Value is stored as is; openPrj reads it back with
			// Convert.ToDecimal.
			t["iteration"] = nonLinearNum.Value;
			MyGrid.Simulation = t;
			isDirty = true;
		}

		private void OutputCheck_CheckedChanged(object sender, System.EventArgs e)
		{
            Hashtable t = MyGrid.Opitions;
			// Stored under Opitions and restored in openPrj with Convert.ToBoolean.
			t["Output"] = OutputCheck.Checked;
			MyGrid.Opitions = t;
			isDirty = true;
		}

		private void PulseCheck_CheckedChanged(object sender, System.EventArgs e)
		{
            Hashtable t = MyGrid.Opitions;
			t["Pulse"] = PulseCheck.Checked;
			MyGrid.Opitions = t;
			isDirty = true;
		}

		/// <summary>
		/// Change the MenuItems' status of the frmMain.
		/// </summary>
		/// <param name="ifs">Indicate that whether the current document is a new document.</param>
		private void changeMenu(bool ifs)
		{
			//Change the MenuItems' status.
			menuClose.Enabled = true;
			// These commands need an open project and are enabled here no matter which state the
			// document is in; the state-dependent ones are set by changeStatus.
			menuItem27.Enabled = true;
			SaveButton.Enabled = true;
			LogButton.Enabled = true;
			menuSave.Enabled = true;
			PrintButton.Enabled = true;
			menuItem3.Enabled = true;
			menuItem5.Enabled = true;
			menuItem24.Enabled = true;
			ZoneButton.Enabled = true;
			menuZoom.Enabled = true;
			ZoomInButton.Enabled = true;
			ZoomOutButton.Enabled = true;
			// ifs is passed on so a new project gets default initial conditions and solver
			// settings, while an opened one keeps its own.
			changeStatus(MyGrid.docStatus, ifs);
			tabControl.SelectedIndex = 0;
		}

		/// <summary>
		/// Change the MenuItems' status of the frmMain.
		/// </summary>
		/// <param name="ss">Indicate that whether the element property is be set.</param>
		private void changeStatus(bool ss, bool ifs)
		{
			//Change the MenuItems' status.
			if(ss)
			{
				// ss true is the meshed state: grid and element editing is switched off, and
				// boundaries, sources, river, inspection points and element properties are
				// switched on.
				menuItem15.Enabled = false;
				menuItem26.Enabled = false;
				menuItem25.Enabled = true;
				AddEleButton.Enabled = false;
				addElementButton.Enabled = false;
				CutEleButton.Enabled = false;
                BoundButton.Enabled = true;
                addboundbutton.Enabled = true;
                delboundbutton.Enabled = true;
                menuSource.Enabled = true;
                SourceButton.Enabled = true;
                addSourcebutton.Enabled = true;
                deleteSourcebutton.Enabled = true;
                menuRiver.Enabled = true;
                RiverButton.Enabled = true;
                menuInspect.Enabled = true;
                InspectButton.Enabled = true;
				EleProButton.Enabled = true;
				rowNum.Enabled = false;
				colNum.Enabled = false;

                // The wait dialog is refreshed so it paints before the geometry build, which runs
                // on the UI thread and blocks painting until it finishes.
                waitdia diagred = new waitdia();
                diagred.Show();
                diagred.Refresh();

				//Make the geometry data before mesh.
                if (MyGrid.isTran)
                {
                    // A triangular mesh builds its geometry through iniTriGeo, and a rectangular
                    // grid rebuilds its data and then its boundary nodes.
                    MyGrid.iniTriGeo();
                }
                else
                {
                    MyGrid.reData();
                    MyGrid.createBoundNode();
                }
                diagred.Dispose();

				//Display the number of elements and nodes.
                NEleLabel.Text = MyGrid.ElementCount.ToString();
                // These labels show counts taken after the build, so they reflect the mesh that
                // was just made.
                NNodeLabel.Text = MyGrid.NodeCount.ToString();
                NnbLabel.Text = MyGrid.BoundaryNodeCount.ToString();
                Nsourcelabel.Text = MyGrid.getWellCount().ToString();

				// A new mesh gets one default initCon per node, NodeCount entries in all; an
				// opened project has already filled iniList in openPrj.
				if(ifs)
				{
					for(int i=1;i<=MyGrid.NodeCount;i++)
					{
						initCon mmm = new initCon();//增加初始水头对象
						iniList.Add(mmm);
					}
				}
				gridfresh();
				iniView.Refresh();

				// Without elements there are no nodes, so initMaxNum keeps its current value.
				if(MyGrid.ElementCount>0)
					initMaxNum.Value = MyGrid.NodeCount;

			}
			else
			{
                // Leaving mesh mode resets solver choices to their defaults: forward run, storage
                // scheme index 2, first output-time option. An opened project (ifs false) keeps its own.
                if (ifs)
                {
                    forwardradio.Checked = true;
                    inverseradio.Checked = false;
                    schemeCombo.SelectedIndex = 2;
                    dtCombo.SelectedIndex = 0;
                    schmeButton1.Checked = false;
                    schemeButton2.Checked = true;
                }

                // The reverse of the meshed branch: geometry editing is enabled and every
                // mesh-dependent command is disabled.
                menuItem15.Enabled = true;
				menuItem26.Enabled = true;
				menuItem25.Enabled = false;
				AddEleButton.Enabled = true;
				addElementButton.Enabled = true;
				CutEleButton.Enabled = true;
                BoundButton.Enabled = false;
                addboundbutton.Enabled = false;
                delboundbutton.Enabled = false;
                menuSource.Enabled = false;
                SourceButton.Enabled = false;
                addSourcebutton.Enabled = false;
                deleteSourcebutton.Enabled = false;
                menuRiver.Enabled = false;
                RiverButton.Enabled = false;
                menuInspect.Enabled = false;
                InspectButton.Enabled = false;
				EleProButton.Enabled = false;
				rowNum.Enabled = false;
				colNum.Enabled = false;

                // The initial conditions belong to the old mesh, so they are dropped before the
                // geometry is reset; an opened project's stay.
                if (ifs) iniList.Clear();

                // initGeometry resets the grid's geometry and Refresh repaints it; the river is
                // drawn afterwards so it stays on top of the grid.
                MyGrid.initGeometry();
				MyGrid.Refresh();

                //绘制河道
                MyGrid.PlotRiver();

				// Counts are blanked because no mesh exists in this state.
				NnbLabel.Text = "";
                NEleLabel.Text = "";
				NNodeLabel.Text = "";
			}
		}

		private void menuView_Click(object sender, System.EventArgs e)
		{
			View();
		}

		/// <summary>
		/// Valid the input data must be greater and equal to 0.
		/// </summary>
		/// <param name="sender">TextBox</param>
		/// <param name="e"></param>
        private void knTextValid(object sender, CancelEventArgs e)
        {
            // Used as a Validating handler. Text that is empty or only spaces is accepted without
            // change, because TrimStart(' ') removes spaces only.
            TextBox t = (TextBox)sender;

            if (t.Text.TrimStart(' ') != "")
            {
                // A parse failure and a negative value both land in the catch block; zero passes
                // and is stored in MyGrid.trace.getKN.
                try
                {
                    //判断字符串转换到浮点数是否出错
                    float value = Convert.ToSingle(t.Text);

                    //判断字符串是否为正数
                    if (value < 0)
                        throw new Exception();

                    MyGrid.trace.getKN = value;
                    isDirty = true;
                }
                catch
                {
                    //如果字符串转换出错
                    MessageBox.Show("You must input a positive float data!");
                    // Cancelling the Validating event keeps focus in the box, and the whole text
                    // is selected so it can be retyped.
                    e.Cancel = true;
                    t.Select(0, t.Text.Length);
                }
            }
        }

        private void knValid(object sender, System.EventArgs e)
        {
            // Lets knTextValid serve events that carry plain EventArgs. Cancel is set on a fresh
            // object nobody reads, so here a bad value only shows the message.
            CancelEventArgs value = new CancelEventArgs();
            knTextValid(sender, value);
        }


        /// <summary>
        /// Only checks the text and stores nothing. Convert.ToInt16 limits input to 0..32767, so
        /// "40000" overflows and is rejected just like non-numeric text.
        /// </summary>
        private void intTextValid(object sender, CancelEventArgs e)
        {
            TextBox t = (TextBox)sender;

            if (t.Text.TrimStart(' ') != "")
            {
                try
                {
                    //判断字符串转换到整形是否出错
                    int value = Convert.ToInt16(t.Text);

                    //判断字符串是否为正整数
                    if (value < 0)
                        throw new Exception();
                }
                catch
                {
                    //如果字符串转换出错
                    MessageBox.Show("You must input a positive integer data!");
                    e.Cancel = true;
                    t.Select(0, t.Text.Length);
                }
            }
        }

        /// <summary>
        /// Applies the typed value to MyGrid.RowSpace; non-numeric text shows a message and leaves
        /// RowSpace unchanged.
        /// </summary>
        private void rowSpaceChanged(object sender, System.EventArgs e)
        {
            TextBox x = (TextBox)sender;
            if (x.Text.TrimStart(' ') != "")
            {
                if (MyGrid != null)
                    try { MyGrid.RowSpace = Convert.ToSingle(x.Text); }
                    catch (FormatException) { MessageBox.Show("Wrong data!"); }
            }
        }

        private void colSpaceChanged(object sender, System.EventArgs e)
        {
            TextBox x = (TextBox)sender;
            if (x.Text.TrimStart(' ') != "")
            {
                // Same as rowSpaceChanged, but for the column spacing.
                try { MyGrid.ColumnSpace = Convert.ToSingle(x.Text); }
                catch (FormatException) { MessageBox.Show("Wrong data!"); }
            }
        }

        private void rowNumChanged(object sender, System.EventArgs e)
        {
            // Forwards to the NumericUpDown handler so both events apply the row count the same
            // way.
            rowNum_ValueChanged(sender, e);
        }

        private void colNumChanged(object sender, System.EventArgs e)
        {
            colNum_ValueChanged(sender, e);
        }

        private void colReturn(object sender, KeyPressEventArgs e)
        {
            // Enter (carriage return) applies the column spacing right away without leaving the
            // box.
            if (e.KeyChar == '\r')
                colSpaceChanged(sender, e);
        }

        private void rowReturn(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                rowSpaceChanged(sender, e);
        }

        private void rowNum_ValueChanged(object sender, System.EventArgs e)
        {
            // The decimal control value is cast to int before it is given to the grid.
            MyGrid.RowNumber = (int)rowNum.Value;
        }

        private void colNum_ValueChanged(object sender, System.EventArgs e)
        {

            MyGrid.ColumnNumber = (int)colNum.Value;
        }


        private void menuMmoc_Click(object sender, System.EventArgs e)
        {
            Mmoc();
        }

        private void Mmoc()
        {
            // The project path serves as the working directory; when it is blank the user picks a
            // folder, and cancelling the picker ends the run.
            string workingDirectory = projectName;
            if (string.IsNullOrEmpty(projectName.Trim()))
            {
                FolderBrowserDialog openDirectoryDialog = new FolderBrowserDialog();
                openDirectoryDialog.SelectedPath = projectName;
                openDirectoryDialog.Description = "Select Folder to Run...";
                openDirectoryDialog.ShowNewFolderButton = false;
                DialogResult result = openDirectoryDialog.ShowDialog();
                if (result == DialogResult.OK)
                    workingDirectory = openDirectoryDialog.SelectedPath;
                else
                    return;
            }
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
            start.WorkingDirectory = workingDirectory;

            #region mmoc

            // The output dialog is given the working directory and shown modeless, so the main
            // form stays usable.
            outputDia diag = new outputDia(workingDirectory);
            diag.Show();
            #endregion
        }

        private void menuItemState_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog opendlg = new OpenFileDialog();

            // The first viewfiles entry only sets the filter's label; the pattern itself is *.dat.
            opendlg.Filter = "dat files (" + viewfiles[0] + ")|*.dat|All files (*.*)|*.*";
            opendlg.FilterIndex = 0;
            opendlg.RestoreDirectory = true;
            opendlg.InitialDirectory = projectName;
            opendlg.Title = "Forward Observation data File";

            if (opendlg.ShowDialog() == DialogResult.OK)
            {
                System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                // With UseShellExecute false, tecplotname must be an executable path. It runs from
                // the startup folder with the chosen file, quoted, and the FwdObs-Stress#.mcr
                // macro as arguments.
                start.FileName = tecplotname;
                start.UseShellExecute = false;
                start.WorkingDirectory = Application.StartupPath;
                start.Arguments = "\"" + opendlg.FileName + "\" FwdObs-Stress#.mcr";

                try
                {
                    // Dispose frees the Process object at once without waiting for the program to
                    // exit; a start failure shows the full exception text.
                    System.Diagnostics.Process.Start(start).Dispose();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Scans cells row by row and returns true at the first DBNull; a table with no rows
        /// returns false.
        /// </summary>
        private bool dataTableVoild(DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
                for (int j = 0; j < dt.Columns.Count; j++)
                    if (dt.Rows[i][j] == DBNull.Value)
                        return true;
            return false;
        }

		private void toolbarChange(object sender, System.EventArgs e)
		{
			// The tab control and grid panel move down 26 pixels under a visible toolbar, and back
			// to 0 when it is hidden. The height changes by 26 on each call, so each call must
			// match a real visibility change.
			if(toolBar.Visible)
			{
				tabControl.Top = 26;
                gridPanel.Height -= 26;
				gridPanel.Top = 26;
				if(MyGrid != null)
				{
					// Init lays the grid out again for the new panel size, Refresh repaints it,
					// and the river is redrawn on top.
					MyGrid.Init();
					MyGrid.Refresh();
                    MyGrid.PlotRiver();
				}
			}
			else
			{
				tabControl.Top = 0;
                gridPanel.Height += 26;
				gridPanel.Top = 0;
				if(MyGrid != null)
				{
					MyGrid.Init();
					MyGrid.Refresh();
                    MyGrid.PlotRiver();
				}
			}
		}

		private void changeReg()
		{
			// The recent list lives under HKCU as values File1..File5, where File1 is the newest;
			// in menuItem1 they appear from index 7 as "&n path".
			Microsoft.Win32.RegistryKey remoteKey1 = Microsoft.Win32.Registry.CurrentUser;
			string SubKey = "Software\\MMOC\\FileMRUList";
			Microsoft.Win32.RegistryKey pKey = remoteKey1.OpenSubKey(SubKey,true);			
            //注册表操作
            object regKey;
            MenuItem newmenu;
            // Walks the recent items from index 7 until the separator or Exit item that follows
            // them, looking for the current project.
            int i = 7;
            int id = 0;
            bool bb = false;

            while (true)
            {
                string projectn = menuItem1.MenuItems[i].Text;

                if (projectn == "-" | projectn == "&Exit")
                    break;

                // Strips the "&n " prefix by cutting after the first space. "&3 C:\a b\p.prj"
                // gives nn = 3 and "C:\a b\p.prj", so spaces inside the path survive.
                int nn = projectn.IndexOf(' ') + 1;
                projectn = projectn.Substring(nn, projectn.Length - nn);

                if (projectn == projectName)
                {
                    bb = true;
                    id = i;
                    break;
                }

                ++i;
            }

            if (bb)
            {
                //如果存在文件
                if (!(id == 7))
                {
                    // A project already in the list swaps places with File1 rather than shifting
                    // the others; one already first needs no change.
                    regKey = pKey.GetValue("File1");

                    //交换注册表
                    pKey.SetValue("File1", projectName);

                    //交换菜单
                    id -= 6;
                    // id -= 6 turns the menu index into the slot number: index 9 becomes slot 3,
                    // which then gets the old File1 while item 7 gets this project.
                    menuItem1.MenuItems[7].Text = "&1 " + projectName;
                    menuItem1.MenuItems[6 + id].Text = "&" + id.ToString() + " " + Convert.ToString(regKey);

                    pKey.SetValue("File" + id.ToString(), regKey);
				}
			}
			else
			{
                //判断最前文件是否存在
                regKey = pKey.GetValue("File1");
                //没有文件
                if (regKey == null)
                {
                    // No File1 means the list is empty, so a separator is inserted at index 7
                    // first; the new item is later inserted above it.
                    newmenu = new MenuItem("-");
                    menuItem1.MenuItems.Add(7, newmenu);
                }

                //判断最后文件是否存在
                regKey = pKey.GetValue("File5");
                //新增菜单
                if (regKey == null)
                {

                    //循环更新注册表
                    for (i = 4; i > 0; --i)
                    {
                        // With fewer than five entries, File4 down to File1 each move one slot
                        // later. Going from 4 to 1 copies every value before it is overwritten,
                        // and each menu item at 6+i is relabelled with its new number.
                        regKey = pKey.GetValue("File" + i.ToString());
                        int j = i + 1;

                        if (regKey != null)
                        {
                            pKey.SetValue("File" + j.ToString(), regKey);
                            menuItem1.MenuItems[6 + i].Text = "&" + j.ToString() + " " + regKey.ToString();
                        }
                    }

                    pKey.SetValue("File1", projectName);

                    EventHandler eventh = new EventHandler(openOldPrj);
                    //增加菜单
                    newmenu = new MenuItem("&1 " + projectName, eventh);
                    // Inserting at 7 pushes the existing items down one place, so each one lands
                    // at 6+j, matching its new number.
                    menuItem1.MenuItems.Add(7, newmenu);
                }
                else
                {
                    //循环更新注册表
                    for (i = 4; i > 0; --i)
                    {
                        // With five entries, File4..File1 move to File5..File2 and the old File5
                        // is dropped. Menu items 8..11 are relabelled in place and item 7 takes
                        // the new project, so the count stays at five.
                        regKey = pKey.GetValue("File" + i.ToString());
                        int j = i + 1;

                        pKey.SetValue("File" + j.ToString(), regKey);

                        menuItem1.MenuItems[6 + j].Text = "&" + j.ToString() + " " + regKey.ToString();
                    }

                    pKey.SetValue("File1", projectName);
					menuItem1.MenuItems[7].Text = "&1 " + projectName;
                }
            }
            // Closes the key opened for writing.
            pKey.Close();
		}

		private void openOldPrj(object sender, EventArgs e)
		{
            //打开最近的项目
            bool iff = true;
            // A non-null ColSpaces is taken to mean a project is open; that project is closed
            // first, and a false result from close() cancels the switch.
            if (MyGrid.ColSpaces != null)
                iff = close();
			
            if (iff)
			{
                //改变注册表
                MenuItem menui = (MenuItem)sender;
                // Recent items start at menu index 7, so Index - 6 gives the registry slot: index
                // 7 is File1.
                int id = menui.Index - 6;

                Microsoft.Win32.RegistryKey remoteKey1 = Microsoft.Win32.Registry.CurrentUser;
                string SubKey = "Software\\MMOC\\FileMRUList";
                Microsoft.Win32.RegistryKey pKey = remoteKey1.OpenSubKey(SubKey, true);
                string sPath = (string)pKey.GetValue("File" + id.ToString());
                projectName = sPath;

                if (!(id == 1))
                {
                    // The chosen entry swaps with File1 in both the registry and the menu, as in
                    // changeReg.
                    object regKeyString = pKey.GetValue("File1");

                    pKey.SetValue("File" + id.ToString(), regKeyString);
                    pKey.SetValue("File1", sPath);

                    menuItem1.MenuItems[7].Text = "&1 " + sPath;
                    menuItem1.MenuItems[6 + id].Text = "&" + id.ToString() + " " + regKeyString.ToString();

                }
                pKey.Close();

				// openPrj loads whatever projectName now holds, which is the path read from the
				// chosen slot.
				openPrj();
			}
		}

		private void openPrj()
		{
            //设置现有项目
            waitdia wdiag = new waitdia();
            // Shown and refreshed before the load so it paints while the load blocks the UI
            // thread.
            wdiag.Show();
            wdiag.Refresh();

	
            this.Text = Path.GetFileNameWithoutExtension(projectName) + " - VSAFT2" + version;
			// isFirst stays true while controls are being filled and is set back to false near the
			// end.
			isFirst = true;
            //从数据库和文本文件中初始化项目数据
            MyGrid.Initialize(menuItem12, menuItem13, UndoButton, RedoButton, statusPanel, Nsourcelabel, labelMeasure, labelobvNum, delElementButton, measureTable, comboBox1.SelectedIndex, iniList, initMaxNum);
            // When openDoc fails, the UI is left as it was and only the wait dialog is closed.
            bool ok = MyGrid.openDoc(projectName);

			#region 界面初始化
            if (ok){

				// Each pair of radio buttons is set from one stored boolean so that exactly one of
				// them is checked.
				forwardradio.Checked = !MyGrid.inverse;
				inverseradio.Checked = MyGrid.inverse;
				Rectradio.Checked = !MyGrid.isTran;
				Triradio.Checked = MyGrid.isTran;

                Nmaterial = MyGrid.MaterialCount;
				//Initialze UI
				rowNum.Value = MyGrid.RowNumber;
				colNum.Value = MyGrid.ColumnNumber;
				rowText.Text = MyGrid.RowSpace.ToString();
				colText.Text = MyGrid.ColumnSpace.ToString();
                Nsourcelabel.Text=MyGrid.getWellCount().ToString();
				titleText.Text = MyGrid.title;
				tabControl.Visible = true;
                gridPanel.Visible = true;
				MyGrid.Init();
				MyGrid.isZoneChanged = false;
				MyGrid.Cursor = Cursors.Default;
				// materialNum is capped at the project's material count and starts at the first
				// material.
				numericZones.Value = Nmaterial;
				materialNum.Maximum = Nmaterial;
                materialNum.Value = 1;
                totalStressnum.Value = MyGrid.stressnum;
                colorButton.BackColor = MyGrid.randowGen[0].color;

				#region 属性初始化
				// Setting these controls fires their change handlers above, which write the same
				// values back and set isDirty; this is why isDirty and IsChang are cleared only
				// after every field is filled.
				comboBox1.SelectedIndex = Convert.ToInt16(MyGrid.Opitions["ProblemType"]);
				flowTypeCombo.SelectedIndex = Convert.ToInt16(MyGrid.Opitions["FlowType"]);        //like &variably saturated
                solvercomboBox.SelectedIndex = Convert.ToInt16(MyGrid.Criteria["Solver"]);
				if(Convert.ToBoolean(MyGrid.Opitions["HeadType"]))
					headCodeButton.Checked = true;
				else
					headCodeButton2.Checked = true;
				//设置迭代参数
				ctoltext.Text = MyGrid.Criteria["ConvergeVariance"].ToString();        //Deleta convergence critertion (cm)
				atoltext.Text = MyGrid.Criteria["ConvergePressure"].ToString();        //Absolute water pressure or concentration convergence critertion (cm)
				textkStab.Text = MyGrid.Criteria["ConductivityStabilizer"].ToString(); //Conductivity Stabilizer
				texthStab.Text = MyGrid.Criteria["HeadStabilizer"].ToString(); //Water table Stabilizer
				textDynStab.Text = MyGrid.Criteria["DynamicStabilizer"].ToString(); //Dynamic Stabilizer
				// A true Method selects radioSSLE, otherwise radioButton2.
				radioSSLE.Checked = (bool)MyGrid.Criteria["Method"];
				radioButton2.Checked = !radioSSLE.Checked; //SOR
				iternum.Value = Convert.ToDecimal(MyGrid.Criteria["MaxIteration"]);        //Maximum Iteration Number
				loopnum.Value = Convert.ToDecimal(MyGrid.Criteria["MaxLoop"]);             //Maximum Loop Number
				radioSSLE.Checked = (bool)MyGrid.Criteria["Method"];
			

                OutputCheck.Checked = Convert.ToBoolean(MyGrid.Opitions["Output"]);
                PulseCheck.Checked = Convert.ToBoolean(MyGrid.Opitions["Pulse"]);

				dtText.Text = MyGrid.SimulationTime["dt"].ToString();										//dt
				dtmaxText.Text = MyGrid.SimulationTime["dtmax"].ToString();									//Indicates the maximum allowed time increment			
				dtmulText.Text = MyGrid.SimulationTime["dtmul"].ToString();									//At each simulation time step, the time increment is multiplied by this factor
				tmaxText.Text = MyGrid.SimulationTime["tmax"].ToString();									//maximum simulation time
				maxredText.Text = MyGrid.SimulationTime["maxRed"].ToString();								//Indicates the maximum number of times step reductions per any tome step

               // The Simulation table fills both the text fields and the scheme, storage,
               // conductivity and iteration controls.
               parttext.Text = MyGrid.Simulation["partition"].ToString();
               ak1Text.Text = MyGrid.Simulation["ak1"].ToString();											//Parameters for the Improved BDF of Bourgeat
               ak2Text.Text = MyGrid.Simulation["ak2"].ToString();
               ak3Text.Text = MyGrid.Simulation["ak3"].ToString();
               vlamdaText.Text = MyGrid.Simulation["vlamda"].ToString();
               schmeButton1.Checked = Convert.ToBoolean(MyGrid.Simulation["scheme"]);
               schemeButton2.Checked = !schmeButton1.Checked;
               schemeCombo.SelectedIndex = Convert.ToInt16(MyGrid.Simulation["storage"]);
               conductButton1.Checked = Convert.ToBoolean(MyGrid.Simulation["conduct"]);                                     //Relative Hydraulic Conductivity ProFile
               conductButton2.Checked = !conductButton1.Checked;
               nonLinearNum.Value = Convert.ToDecimal(MyGrid.Simulation["iteration"]);
               tolText.Text = MyGrid.Simulation["tolerance"].ToString();

				//设置输出时间选项
                float d = Convert.ToSingle(MyGrid.SimulationTime["outputNTime"]);
				// outputNTime encodes the output-time choice. A value within 1e-10 of zero selects
				// option 0. A positive value selects option 1 and is shown as the interval. A
				// negative one selects option 2, loads outputTimes into the table and uses its
				// magnitude as the count; for example -3 lists the times and sets timkodNum to 3.
				if(d < 0.0000000001f && d >= 0)
					dtCombo.SelectedIndex = 0;
                else if (d > 0.0000000001f)
				{
					dtCombo.SelectedIndex = 1;
					textkod.Text = d.ToString();
				}
				else
				{
					dtCombo.SelectedIndex = 2;
					List<float> ltemp = MyGrid.SimulationTime["outputTimes"] as List<float>;

					for(int i=0;i<ltemp.Count;i++)
					{
						DataRow NewRow = timeLevelTable.NewRow();
						NewRow[0] = ltemp[i];
						timeLevelTable.Rows.Add(NewRow);
					}
					// AcceptChanges marks the loaded rows as unchanged, so they do not count as
					// user edits.
					timeLevelTable.AcceptChanges();
					int tk = Convert.ToInt16(-d);
                    timkodNum.Value = tk;
				}
                #endregion

                //初始化初始条件视图数据
                int k = (MyGrid.ColumnNumber + 1) * (MyGrid.RowNumber + 1);//所有节点总数
                // A triangular mesh gets one default entry per node, as a new mesh does.
                if (MyGrid.isTran)
                    for (int i = 1; i <= MyGrid.NodeCount; i++) iniList.Add(new initCon());
                else
                for (int i = 0; i < k; ++i)
                {
                    // A rectangular grid has (columns+1)*(rows+1) node positions, for example
                    // 11*21 = 231 for 10 by 20 cells. Only positions whose node ID is above 0 add
                    // their stored initial condition, in index order.
                    Node temp=MyGrid.getNode(i);
                    if (temp.ID > 0)
                        iniList.Add(temp.initial);
                }

                refreshHarddata();

				button9.Focus();

                //重置画图参数
				isDirty = false;
				// Any change flagged while the fields were being filled is discarded here, so a
				// freshly opened project starts out unchanged.
				isFirst = false;
				MyGrid.IsChang = false;
                statusBar.Panels[0].Text = "";
				Acceptbutton.Enabled = false;

                // A project saved before its mesh was made has no nodes yet, as in changeStatus.
                if (MyGrid.ElementCount > 0)
                    initMaxNum.Value = MyGrid.NodeCount;
                MyGrid.isanyele();
                // The modification display is shown only for problem types 2 and 3.
                MyGrid.showModiMa(comboBox1.SelectedIndex == 2 | comboBox1.SelectedIndex == 3);
				// false keeps the opened project's initial conditions and solver settings when the
				// menus are switched to its state.
				changeMenu(false);
                LoadRiver();
				
            }
			#endregion
            // Runs whether or not the open succeeded.
            wdiag.Dispose();
		}

        private void menuSourceAdd_Click(object sender, System.EventArgs e)
        {
            AddSource();
        }

        private void menuSourceCut_Click(object sender, System.EventArgs e)
        {
            CutSource();
        }

        private void menuSourceEdit_Click(object sender, System.EventArgs e)
        {
            EditSource();

        }

        private void menuFlowIns_Click(object sender, System.EventArgs e)
        {
            AddFlowInspect();
        }

        private void menuTranIns_Click(object sender, System.EventArgs e)
        {
            AddTranInspect();
        }

        private void menuInsDel_Click(object sender, System.EventArgs e)
        {
            CutInspect();
        }

        private void menuAddRiver_Click(object sender, System.EventArgs e)
        {
            AddRiver();
        }

        private void menuCutRiver_Click(object sender, System.EventArgs e)
        {
            // The river list is cleared and then saved, so the removal is written out at once.
            MyGrid.River.Clear();
            SaveRiver();
        }

        private void menuEditRiver_Click(object sender, System.EventArgs e)
        {
            EditRiver();
        }

        private void rowSpaceButton_Click(object sender, EventArgs e)
        {
            // RowSpaces holds cumulative positions, which are turned into widths for the dialog:
            // the first width is entry 1's position and each later one is a difference. Positions
            // 2, 5, 9 give widths 2, 3, 4.
            List<DefSpace> RSpace = MyGrid.RowSpaces;
            float[] dspace=new float[RSpace.Count-1];
            dspace[0] = RSpace[1].space;
            for (int i = 2; i < RSpace.Count; ++i)
                dspace[i - 1] = RSpace[i].space - RSpace[i - 1].space;

            SpaceDia sDiag = new SpaceDia(RSpace.Count - 1, dspace);
            sDiag.Text = "Edit Row Spaces";

            if (sDiag.ShowDialog() == DialogResult.OK)
            {
                dspace = sDiag.dataValue;
                // On OK the positions are rebuilt as running sums of the widths, so widths 2, 3, 4
                // give 2, 5, 9 again; each entry is read out, changed and written back into the
                // list.
                DefSpace value = RSpace[1];
                value.space = dspace[0];
                RSpace[1] = value;
                for (int i = 2; i < RSpace.Count; ++i)
                {
                    value = RSpace[i];
                    value.space = dspace[i - 1] + RSpace[i - 1].space;
                    RSpace[i] = value;
                }
                // Assigned back through the setter so the grid takes the new spacing.
                MyGrid.RowSpaces = RSpace;
            }
        }

        private void colSpaceButton_Click(object sender, EventArgs e)
        {
            // Same width and position conversion as rowSpaceButton_Click, applied to the column
            // spaces.
            List<DefSpace> ColSpaces = MyGrid.ColSpaces;
            float[] dspace = new float[ColSpaces.Count - 1];
            dspace[0] = ColSpaces[1].space;
            for (int i = 2; i < ColSpaces.Count; ++i)
                dspace[i - 1] = ColSpaces[i].space - ColSpaces[i - 1].space;

            SpaceDia sDiag = new SpaceDia(ColSpaces.Count - 1, dspace);
            sDiag.Text = "Edit Column Spaces";

            if (sDiag.ShowDialog() == DialogResult.OK)
            {
                dspace = sDiag.dataValue;
                DefSpace value = ColSpaces[1];
                value.space = dspace[0];
                ColSpaces[1] = value;
                for (int i = 2; i < ColSpaces.Count; ++i)
                {
                    value = ColSpaces[i];
                    value.space = dspace[i - 1] + ColSpaces[i - 1].space;
                    ColSpaces[i] = value;
                }
                MyGrid.ColSpaces = ColSpaces;
            }
        }

        private void menuAddLine_Click(object sender, System.EventArgs e)
        {
            // Editing lines on a meshed grid throws the mesh away. Choosing No keeps the mesh and
            // leaves line mode off.
            if (MyGrid.docStatus)
            {
                DialogResult answer = MessageBox.Show("You will lose all data related to geometry! \n Do you want to proceed?", "Warning",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (answer == DialogResult.Yes)
                {
                    // The grid leaves the meshed state, and changeStatus(false, true) drops the
                    // initial conditions and restores the default solver settings, as for a new
                    // mesh.
                    tabControl.SelectedIndex = 0;
                    MyGrid.docStatus = false;
                    Modifybutton_Click(sender, e);
                    changeStatus(false, true);
                }
                else return;
            }
            AddLine();
        }

        private void AddLine()
        {
            // Puts the grid into line-adding mode (action state 21) and reports the mode in the
            // status bar.
            MyGrid.ActStaus = 21;
            statusBar.Panels[0].Text = "Adding Line...";
        }

        private void menuCutLine_Click(object sender, System.EventArgs e)
        {
            // Same confirmation as for adding lines: Yes throws the mesh away, No leaves the grid
            // unchanged.
            if (MyGrid.docStatus)
            {
                DialogResult answer = MessageBox.Show("You will lose all data related to geometry! \n Do you want to proceed?", "Warning",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (answer == DialogResult.Yes)
                {
                    tabControl.SelectedIndex = 0;
                    Modifybutton_Click(sender, e);
                    MyGrid.docStatus = false;
                    changeStatus(false, true);
                }
                else return;
            }
            CutLine();
        }

        private void CutLine()
        {
            // Puts the grid into line-deleting mode (action state 22) and reports it in the status
            // bar.
            MyGrid.ActStaus = 22;
            statusBar.Panels[0].Text = "Deleting Line...";
        }

        private void menuLinePro_Click(object sender, System.EventArgs e)
        {
            // The grid handles line properties itself.
            MyGrid.getLinePro();
        }

        private void MenuMatModi_Click(object sender, System.EventArgs e)
        {
            // Material modification is handled by Random.
            Random();
        }

		#endregion
	}
}
