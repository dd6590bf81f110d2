/*
 * Serializable model saved by the main window: a project owns one plan, which holds the end date
 * and the ordered task list, plus a helper that counts only Monday to Friday as working days.
 */
using System;
using System.Collections.Generic;

namespace EasyProPlan
{
    [Serializable]
    public class Project
    {
        private ProjectPlan projectPlan = new ProjectPlan();
        /// <summary>
        /// Read-only, so a project's plan changes only by replacing the whole project.
        /// </summary>
        public ProjectPlan ProjectPlan
        {
            get { return projectPlan; }
        }
    }

    [Serializable]
    public class ProjectPlan
    {
        /// <summary>
        /// Defaults to the day the plan is constructed.
        /// </summary>
        private DateTime endDate = DateTime.Today;
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        private IList<ProjectTask> projectTasksList = new List<ProjectTask>();
        public IList<ProjectTask> ProjectTasksList
        {
            get { return projectTasksList; }
        }
    }

    public class GanttCommonService
    {
        public GanttCommonService(ProjectPlan projectPlan)
        {
        }
        public bool IsWorkingDay(DateTime date)
        {
            // Only Saturday and Sunday are excluded; no holidays are considered.
            return date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday;
        }
    }
}
