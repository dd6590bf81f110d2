/*
 * Panel that draws each task of the current project as one row: name and status on the left, a bar
 * from computed start to computed end, and the two dates after it. RefreshChart has to run after
 * edits, since it recomputes those dates before invalidating, while OnPaint only reads them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EasyProPlan
{
    /// <summary>
    /// Draws the current project's tasks as a Gantt chart, one row a task.
    /// </summary>
    public class GanttChart : Panel
    {
        public Project CurrentProject { get; set; }
        public GanttChart()
        {
            // Double buffering keeps the chart from flickering as it redraws.
            this.DoubleBuffered = true;
            this.BackColor = Color.White;
        }
        public void RefreshChart()
        {
            // With no project it only repaints; with one, the schedule is recomputed on every
            // call.
            if (CurrentProject != null)
            {
                new GanttServiceUsingEndDate(CurrentProject).DoProcess();
            }
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (CurrentProject == null)
            {
                return;
            }
            IList<ProjectTask> tasks = CurrentProject.ProjectPlan.ProjectTasksList;
            DateTime endDate = CurrentProject.ProjectPlan.EndDate.Date;
            // The time axis runs from the earliest computed start, or from the plan's end date if
            // that comes first, to the end date.
            DateTime firstDate = endDate;
            foreach (ProjectTask item in tasks)
            {
                if (item.ComputedStartDate < firstDate)
                {
                    firstDate = item.ComputedStartDate;
                }
            }
            // Names and status take the left 200 pixels, the dates beside the last bar 160.
            float dayWidth = (Width - 360) / (float)Math.Max(1, (endDate - firstDate).Days);
            for (int i = 0; i < tasks.Count; i++)
            {
                ProjectTask item = tasks[i];
                int y = 5 + i * 22;
                // TimeSpan.Days counts whole days, so a task starting 3 days after firstDate at 64
                // pixels a day sits at 200 + 192 = 392.
                float x = 200 + (item.ComputedStartDate - firstDate).Days * dayWidth;
                // Bars are at least 2 pixels wide, so tasks of under a day stay visible.
                float width = Math.Max(2, (item.ComputedEndDate - item.ComputedStartDate).Days * dayWidth);
                // A bar is red when its computed end is later than the end computed without its
                // optional date.
                Brush bar = item.ComputedEndDate > item.ComputedEndDateWithoutOptionalDate ? Brushes.Red : Brushes.SteelBlue;
                e.Graphics.DrawString(item.Name + " (" + item.Status + ")", Font, Brushes.Black, 5, y);
                e.Graphics.FillRectangle(bar, x, y, width, 16);
                e.Graphics.DrawString(item.ComputedStartDate.ToShortDateString() + " - " + item.ComputedEndDate.ToShortDateString(), Font, Brushes.Black, x + width + 5, y);
            }
        }
    }
}
