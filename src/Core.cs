/*
 * Holds the scheduling model and a backward scheduler. ProjectTask carries a task's duration,
 * links and computed dates. GanttServiceUsingEndDate walks a plan's task list from the plan's end
 * date, giving each task an end and a start counted back over working days. In list order, each
 * task ends no later than the previous task's start and no later than the earliest start of its
 * scheduled dependents, unless it has its own fixed date. A second pass recalculates predecessors
 * that were listed before their dependents, and Form1 shows a GanttChart that is redrawn on a
 * button press.
 */
using System;
using System.Collections.Generic;

namespace EasyProPlan
{
    /// <summary>
    /// Marked serializable so tasks, with their dependency lists, can be serialized along with
    /// their plan.
    /// </summary>
    [Serializable]
    public class ProjectTask : IComparable
    {
        private DateTime _computedStartDate, _computedEndDate; 
        private ProjectPlan projectPlan;
        /// <summary>
        /// Set by the scheduler to the task's position in the plan list during a run; the second
        /// pass compares it to find predecessors listed earlier than their dependents.
        /// </summary>
        public int tempIndex;
        public ProjectTask() { }
        public ProjectTask(ProjectPlan pp, Guid id)
        {
            this.CurrentProjectPlan=pp;
            this.ActionID=id;
        }
        public ProjectPlan CurrentProjectPlan 
        {
            get { return projectPlan; }
            set { projectPlan = value; }
        
        }
        private Guid actionId;
        public Guid  ActionID
        {
            get { return actionId; }
            set { actionId = value; }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        private string comments;
        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }
        /// <summary>
        /// Duration in working days, one by default. A fractional value rounds up when counted
        /// back, since another day is taken while any remainder is above zero.
        /// </summary>
        private double workindDaysRequired=1;
        public double WorkindDaysRequired
        {
            get { return workindDaysRequired; }
            set { workindDaysRequired = value; }
        }
        /// <summary>
        /// DateTime.MinValue here means no fixed date; IsOptionalStartOrEndDateSet tests the raw
        /// field against it.
        /// </summary>
        private DateTime  _optionalStartDate = DateTime.MinValue;
        private IList<ProjectTask> dependsUpon = new List<ProjectTask>();
        public IList<ProjectTask> DependsUpon
        {
            get { return dependsUpon; }
            set { dependsUpon = value; }
        }
        private IList<ProjectTask> myDependent = new List<ProjectTask>();

        /// <summary>
        /// The getter replaces a null list with an empty one, so the scheduler can enumerate it
        /// without a null check; DependsUpon has no such guard.
        /// </summary>
        public IList<ProjectTask> MyDependent
        {
            get {
                if (myDependent==null)
                {
                     myDependent= new List<ProjectTask>();
                }
                return myDependent;
            
            }
            set { myDependent = value; }
        }
        private string status = "Pending";
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        public DateTime ComputedEndDateWithoutOptionalDate { get; set; }
        /// <summary>
        /// The getter and setter drop the time part, so MinValue and MaxValue still work as markers
        /// and dates compare by day.
        /// </summary>
        public DateTime ComputedStartDate
        {
            get { return _computedStartDate.Date; }
            set {_computedStartDate= value.Date; }
        }
        public DateTime ComputedEndDate
        {
            get { return _computedEndDate.Date; }
            set { _computedEndDate = value.Date; }
        }
        /// <summary>
        /// The end-date scheduler treats this as the task's fixed end, overriding the end worked
        /// out from the previous task and the dependents.
        /// </summary>
        public DateTime OptionalStartOrEndDate
        {
            get { return _optionalStartDate.Date; }
            set { _optionalStartDate = value.Date; }
        }
        public bool IsOptionalStartOrEndDateSet
        {
            get
            {
                if (_optionalStartDate != DateTime.MinValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #region IComparable Members

        /// <summary>
        /// Reports only equality by ActionID: a matching ID gives 0 and every other task gives -1,
        /// so there is no ordering. The cast assumes obj is a ProjectTask.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (ActionID.Equals(((ProjectTask)obj).ActionID))
                return 0;
            else
                return -1;
        }

        #endregion
    }
    

    public class Form1 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private GanttChart ganttChart1;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// Designer components are released only when disposing from code; the base form then
        /// releases its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code

		private void InitializeComponent()
        {
            this.ganttChart1 = new GanttChart();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ganttChart1
            // 
            this.ganttChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ganttChart1.Location = new System.Drawing.Point(0, 0);
            this.ganttChart1.Name = "ganttChart1";
            this.ganttChart1.Size = new System.Drawing.Size(671, 349);
            this.ganttChart1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.button1.Location = new System.Drawing.Point(0, 349);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(671, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 372);
            this.Controls.Add(this.ganttChart1);
            this.Controls.Add(this.button1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
        }

        #endregion

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Redraws the chart on demand.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ganttChart1.RefreshChart();
        }
    }

    public class GanttServiceUsingEndDate
    {
        /// <summary>
        /// Supplies the plan's working-day calendar.
        /// </summary>
        private GanttCommonService commonService;
        public Project CurrentProject;
        public GanttServiceUsingEndDate(Project currentProject)
        {
            this.commonService =new GanttCommonService(currentProject.ProjectPlan);
            this.CurrentProject = currentProject;
        }
        /// <summary>
        /// Steps back one calendar day at a time and counts only working days; the end date itself
        /// isn't counted. Example: end on Wednesday, 2 days, Monday and Tuesday working: Tuesday
        /// leaves 1, Monday leaves 0, so the start is Monday. Zero or negative days return endDate
        /// unchanged.
        /// </summary>
        private DateTime AddWorkingDaysFromEndDate(DateTime endDate, double days)
        {
            DateTime date = endDate;
            while (days > 0)
            {
                date = date.AddDays(-1);
                if (commonService.IsWorkingDay(date))
                {
                    days--;
                }
            }
            return date;
        }
        /// <summary>
        /// Takes the earliest of preStart and the start dates of dependents that already have
        /// dates. MinValue (cleared, not yet scheduled) and MaxValue are skipped, so an unscheduled
        /// dependent doesn't pull the task back to the start of time.
        /// </summary>
        private DateTime HandleDependentActions(ProjectTask s,DateTime preStart)
        {


            DateTime end = preStart;
            foreach (ProjectTask item in s.MyDependent)
            {
                if (item.ComputedStartDate != DateTime.MinValue && item.ComputedStartDate != DateTime.MaxValue)
                {
                    if (item.ComputedStartDate < end)
                    {
                        end = item.ComputedStartDate;
                    }
                }
            }
            return end;
        }
        /// <summary>
        /// Recalculation entry point: the task's own current end is the limit, so without a fixed
        /// date the task can only stay put or move earlier.
        /// </summary>
        private DateTime CalculateDays(ProjectTask s)
        {
            return CalculateDays(s,s.ComputedEndDate);   
        }
        /// <summary>
        /// Returns the computed start, which PopulateChart passes on as the next task's end limit.
        /// </summary>
        private DateTime CalculateDays(ProjectTask s,DateTime previousEndDate)
        {
            DateTime end, start;

            if (s.IsOptionalStartOrEndDateSet)
            {
                end = s.OptionalStartOrEndDate;
            }
            else
            {
                end = HandleDependentActions(s, previousEndDate);
            }
            start = this.AddWorkingDaysFromEndDate(end, s.WorkindDaysRequired);
            s.ComputedEndDate = end;
            s.ComputedStartDate= start;
            // Keeps the end based on dependencies alone, alongside the end a fixed date may have
            // overridden.
            CalculateEndDateWithoutOptionalDate(s, previousEndDate);
            return s.ComputedStartDate;

        }
        private void CalculateEndDateWithoutOptionalDate(ProjectTask s,DateTime previousEndDate)
        {
            DateTime end;
            
                end = HandleDependentActions(s,previousEndDate);
            
            s.ComputedEndDateWithoutOptionalDate= end;

        }
        private void PopulateChart()
        {
            IList<ProjectTask> itemsToBeProcessed = new List<ProjectTask>();
            if (this.CurrentProject == null)
            {
                return;
            }
            // Dates left by an earlier run are cleared, so every run gives the same result.
            foreach (ProjectTask item in CurrentProject.ProjectPlan.ProjectTasksList)
            {
                item.ComputedStartDate = DateTime.MinValue;
            }
            // Example: plan end on the 10th and a first task 2 working days long, with the 8th and
            // 9th working: it ends on the 10th and starts on the 8th, so the next task ends no
            // later than the 8th.
            DateTime endDate = CurrentProject.ProjectPlan.EndDate.Date;
            int itemindex = 0;
            foreach (ProjectTask item in CurrentProject.ProjectPlan.ProjectTasksList)
            {
                endDate = this.CalculateDays(item, endDate);
                item.tempIndex = itemindex;
                itemindex++;
            }
            // A task listed before one of its dependents was scheduled before that dependent had
            // dates, so it is recalculated now that they exist, after that dependent's own
            // recalculation: each is put first in the list.
            foreach (ProjectTask item in CurrentProject.ProjectPlan.ProjectTasksList)
            {
                foreach (ProjectTask pt in item.DependsUpon)
                {
                    if (pt.tempIndex < item.tempIndex)
                    {
                        // A predecessor with several later-listed dependents is inserted, and so
                        // recalculated, once for each of them.
                        itemsToBeProcessed.Insert(0, pt);
                    }

                }
            }
            foreach (ProjectTask item in itemsToBeProcessed)
            {
                CalculateDays(item);
            }
        }
        public void DoProcess()
        {
            PopulateChart();
        }
    }

    
}
