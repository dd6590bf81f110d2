/*
 * Main window that edits a project's tasks in a left-hand panel and draws them in a Gantt chart
 * beside it. The project field is the one shared model: editor handlers write into it through
 * WriteEditor, then RefreshTasks rebuilds both task lists and asks the chart to reschedule and
 * repaint. Opening a file replaces that field with a deserialized project, and ShowProject rebinds
 * the chart, the end date picker and the lists to it. Printing goes through the preview dialog,
 * whose page the chart draws inside the page margins.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace EasyProPlan
{
    /// <summary>
    /// The main window: edits, charts, saves, opens and prints the plan.
    /// </summary>
    public class EasyProPlan : Form
    {
        /// <summary>
        /// Replaced as a whole by OpenProject; the handlers read this field each time, so they
        /// follow a newly opened project.
        /// </summary>
        private Project project = new Project();
        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnuFile;
        private FlowLayoutPanel pnlEditor;
        private DateTimePicker dtpEndDate, dtpOptionalDate;
        private ListBox lstTasks;
        private TextBox txtName, txtDescription, txtComments;
        private NumericUpDown nudDays;
        private ComboBox cboStatus;
        private CheckedListBox clbDependsUpon;
        private Button btnAdd, btnUpdate;
        private GanttChart ganttChart1;
        private PrintDocument printDocument1;
        private PrintPreviewDialog printPreviewDialog1;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.mnuFile = new ToolStripMenuItem();
            this.pnlEditor = new FlowLayoutPanel();
            this.dtpEndDate = new DateTimePicker();
            this.lstTasks = new ListBox();
            this.txtName = new TextBox();
            this.txtDescription = new TextBox();
            this.txtComments = new TextBox();
            this.nudDays = new NumericUpDown();
            this.dtpOptionalDate = new DateTimePicker();
            this.cboStatus = new ComboBox();
            this.clbDependsUpon = new CheckedListBox();
            this.btnAdd = new Button();
            this.btnUpdate = new Button();
            this.ganttChart1 = new GanttChart();
            this.printDocument1 = new PrintDocument();
            this.printPreviewDialog1 = new PrintPreviewDialog();
            this.openFileDialog1 = new OpenFileDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.Add(this.mnuFile);
            this.mnuFile.DropDownItems.Add("&Open...", null, new EventHandler(this.mnuOpen_Click));
            this.mnuFile.DropDownItems.Add("&Save...", null, new EventHandler(this.mnuSave_Click));
            this.mnuFile.DropDownItems.Add("&Print...", null, new EventHandler(this.mnuPrint_Click));
            this.mnuFile.Text = "&File";
            // 
            // pnlEditor
            // 
            this.pnlEditor.Controls.AddRange(new Control[] {
                new Label { Text = "Plan end date" }, this.dtpEndDate, new Label { Text = "Tasks" }, this.lstTasks,
                new Label { Text = "Name" }, this.txtName, new Label { Text = "Description" }, this.txtDescription,
                new Label { Text = "Comments" }, this.txtComments, new Label { Text = "Working days" }, this.nudDays,
                new Label { Text = "Start or end date" }, this.dtpOptionalDate, new Label { Text = "Status" }, this.cboStatus,
                new Label { Text = "Depends upon" }, this.clbDependsUpon, this.btnAdd, this.btnUpdate });
            this.pnlEditor.Dock = DockStyle.Left;
            this.pnlEditor.FlowDirection = FlowDirection.TopDown;
            this.pnlEditor.Width = 215;
            this.pnlEditor.WrapContents = false;
            this.dtpEndDate.Format = DateTimePickerFormat.Short;
            this.dtpEndDate.Width = 200;
            this.dtpEndDate.ValueChanged += new EventHandler(this.dtpEndDate_ValueChanged);
            this.lstTasks.DisplayMember = "Name";
            this.lstTasks.Name = "lstTasks";
            this.lstTasks.Size = new System.Drawing.Size(200, 95);
            this.lstTasks.SelectedIndexChanged += new EventHandler(this.lstTasks_SelectedIndexChanged);
            this.txtName.Name = "txtName";
            this.txtName.Width = 200;
            this.txtDescription.Width = 200;
            this.txtComments.Width = 200;
            this.nudDays.DecimalPlaces = 1;
            this.nudDays.Maximum = 10000;
            this.nudDays.Value = 1;
            this.nudDays.Width = 200;
            this.dtpOptionalDate.Checked = false;
            this.dtpOptionalDate.Format = DateTimePickerFormat.Short;
            this.dtpOptionalDate.ShowCheckBox = true;
            this.dtpOptionalDate.Width = 200;
            this.cboStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Width = 200;
            this.clbDependsUpon.CheckOnClick = true;
            this.clbDependsUpon.DisplayMember = "Name";
            this.clbDependsUpon.Name = "clbDependsUpon";
            this.clbDependsUpon.Size = new System.Drawing.Size(200, 95);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Text = "Update";
            this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
            // 
            // ganttChart1
            // 
            this.ganttChart1.Dock = DockStyle.Fill;
            this.ganttChart1.Name = "ganttChart1";
            this.printDocument1.PrintPage += new PrintPageEventHandler(this.printDocument1_PrintPage);
            this.printPreviewDialog1.Document = this.printDocument1;
            // 
            // EasyProPlan
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.ganttChart1);
            this.Controls.Add(this.pnlEditor);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "EasyProPlan";
            this.Text = "Easy Project Plan";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public EasyProPlan()
        {
            InitializeComponent();
            // Status choices are the enum's member names as plain strings, which is also what
            // WriteEditor stores on a task.
            cboStatus.Items.AddRange(Enum.GetNames(typeof(TaskStatus)));
            cboStatus.SelectedItem = "Pending";
            // Mono's preview dialog puts its print button on a ToolBar that prints nothing, and
            // leaves its preview controller on the document; there the window prints itself.
            foreach (Control control in printPreviewDialog1.Controls)
            {
                if (control is ToolBar)
                {
                    ((ToolBar)control).ButtonClick += new ToolBarButtonClickEventHandler(this.printPreviewToolBar_ButtonClick);
                }
            }
            ShowProject();
        }

        private void ShowProject()
        {
            // The chart gets the project before the picker is set, because a changed picker value
            // fires dtpEndDate_ValueChanged, which writes the date back into the project and
            // redraws the chart.
            ganttChart1.CurrentProject = project;
            dtpEndDate.Value = project.ProjectPlan.EndDate;
            RefreshTasks();
        }

        // A new task may depend upon any task.
        private void RefreshTasks()
        {
            // Clearing drops any selection, which is why btnUpdate_Click reselects by index
            // afterwards.
            lstTasks.Items.Clear();
            foreach (ProjectTask item in project.ProjectPlan.ProjectTasksList)
            {
                lstTasks.Items.Add(item);
            }
            FillDependsUpon(null);
            ganttChart1.RefreshChart();
        }

        /// <summary>
        /// Lists every task except the given one, so a task is never offered as its own dependency.
        /// A box is checked only when the given task already depends upon that item, and a null
        /// task leaves all boxes unchecked.
        /// </summary>
        private void FillDependsUpon(ProjectTask task)
        {
            clbDependsUpon.Items.Clear();
            foreach (ProjectTask item in project.ProjectPlan.ProjectTasksList)
            {
                if (item != task)
                {
                    int index = clbDependsUpon.Items.Add(item);
                    clbDependsUpon.SetItemChecked(index, task != null && task.DependsUpon.Contains(item));
                }
            }
        }

        private void lstTasks_SelectedIndexChanged(object sender, EventArgs e)
        {
            ProjectTask task = lstTasks.SelectedItem as ProjectTask;
            if (task == null)
            {
                return;
            }
            txtName.Text = task.Name;
            txtDescription.Text = task.Description;
            txtComments.Text = task.Comments;
            // NumericUpDown throws if the value exceeds its Maximum of 10000, and it shows the
            // value to one decimal place.
            nudDays.Value = (decimal)task.WorkindDaysRequired;
            // The picker's date is replaced only for a task that has a date; otherwise the picker
            // keeps its last date and only its checkbox is cleared below.
            if (task.IsOptionalStartOrEndDateSet)
            {
                dtpOptionalDate.Value = task.OptionalStartOrEndDate;
            }
            dtpOptionalDate.Checked = task.IsOptionalStartOrEndDateSet;
            cboStatus.SelectedItem = task.Status;
            FillDependsUpon(task);
        }

        // Dependency links go both ways, as the scheduler reads both.
        private void WriteEditor(ProjectTask task)
        {
            task.Name = txtName.Text;
            task.Description = txtDescription.Text;
            task.Comments = txtComments.Text;
            task.WorkindDaysRequired = (double)nudDays.Value;
            // An unchecked picker is stored as DateTime.MinValue.
            task.OptionalStartOrEndDate = dtpOptionalDate.Checked ? dtpOptionalDate.Value : DateTime.MinValue;
            task.Status = (string)cboStatus.SelectedItem;
            // Each listed task's link is first removed in both directions and then re-added only
            // if checked, so a checked link is not added twice and an unchecked one disappears
            // from both tasks.
            for (int i = 0; i < clbDependsUpon.Items.Count; i++)
            {
                ProjectTask item = (ProjectTask)clbDependsUpon.Items[i];
                task.DependsUpon.Remove(item);
                item.MyDependent.Remove(task);
                if (clbDependsUpon.GetItemChecked(i))
                {
                    task.DependsUpon.Add(item);
                    item.MyDependent.Add(task);
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ProjectTask task = new ProjectTask(project.ProjectPlan, Guid.NewGuid());
            // Links are written before the task joins the list, while the checklist still holds
            // only the earlier tasks; RefreshTasks then reschedules and redraws.
            WriteEditor(task);
            project.ProjectPlan.ProjectTasksList.Add(task);
            RefreshTasks();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            ProjectTask task = lstTasks.SelectedItem as ProjectTask;
            if (task == null)
            {
                return;
            }
            // RefreshTasks clears the list, so the index is kept and restored; restoring it fires
            // lstTasks_SelectedIndexChanged, which reloads the editor with the links just written.
            int index = lstTasks.SelectedIndex;
            WriteEditor(task);
            RefreshTasks();
            lstTasks.SelectedIndex = index;
        }

        private void dtpEndDate_ValueChanged(object sender, EventArgs e)
        {
            // Date drops the time of day, so the plan ends at midnight of the chosen day.
            project.ProjectPlan.EndDate = dtpEndDate.Value.Date;
            ganttChart1.RefreshChart();
        }

        public void SaveProject(string fileName)
        {
            // File.Create overwrites an existing file; BinaryFormatter writes the whole object
            // graph reachable from the project, task links included.
            using (FileStream stream = File.Create(fileName))
            {
                new BinaryFormatter().Serialize(stream, project);
            }
        }

        public void OpenProject(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                // If reading or the cast throws, project is not replaced and ShowProject is not
                // reached, so the window keeps showing the old plan.
                project = (Project)new BinaryFormatter().Deserialize(stream);
            }
            ShowProject();
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                OpenProject(openFileDialog1.FileName);
            }
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                SaveProject(saveFileDialog1.FileName);
            }
        }

        private void mnuPrint_Click(object sender, EventArgs e)
        {
            // The dialog renders through printDocument1, whose PrintPage handler never sets
            // HasMorePages, so there is one page.
            printPreviewDialog1.ShowDialog();
        }

        private void printPreviewToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Only a toolbar button whose Tag is the boxed integer 0 starts printing; a Tag of any
            // other value or type does not match.
            if (0.Equals(e.Button.Tag))
            {
                // Setting a standard controller first makes Print send the page to the printer
                // instead of through the controller left on the document.
                printDocument1.PrintController = new StandardPrintController();
                printDocument1.Print();
            }
        }

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            ganttChart1.PrintToGraphics(e.Graphics, e.MarginBounds);
        }
    }
}
