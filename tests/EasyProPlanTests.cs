/*
 * xUnit tests that build plans in code and check the dates computed by the chart's refresh, the
 * trial window's day count against a reset registry value, the printed chart's aspect ratio, and
 * the main window's add, update, save and open round trip. Dates are days of March 2026, whose
 * 7th, 8th, 14th and 15th fall on weekends.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Core;
using Microsoft.Win32;
using Xunit;

namespace EasyProPlan.Tests
{
    public class EasyProPlanTests
    {
        /// <summary>
        /// An optionalDay of 0 leaves the optional date unset; a given predecessor is linked both
        /// ways, as WriteEditor does.
        /// </summary>
        private static ProjectTask AddTask(Project project, double days, int optionalDay = 0, ProjectTask dependsUpon = null)
        {
            ProjectTask task = new ProjectTask(project.ProjectPlan, Guid.NewGuid());
            task.WorkindDaysRequired = days;
            if (optionalDay > 0)
            {
                task.OptionalStartOrEndDate = new DateTime(2026, 3, optionalDay);
            }
            if (dependsUpon != null)
            {
                task.DependsUpon.Add(dependsUpon);
                dependsUpon.MyDependent.Add(task);
            }
            project.ProjectPlan.ProjectTasksList.Add(task);
            return task;
        }

        private static void RefreshChart(Project project)
        {
            // The chart is never shown; RefreshChart recomputes the dates anyway.
            GanttChart chart = new GanttChart();
            chart.CurrentProject = project;
            chart.RefreshChart();
        }

        // Days of March 2026.
        private static void AssertDates(ProjectTask task, int start, int end)
        {
            Assert.Equal(new DateTime(2026, 3, start), task.ComputedStartDate);
            Assert.Equal(new DateTime(2026, 3, end), task.ComputedEndDate);
        }

        [Fact]
        public void TaskEndsBeforeItsEarliestDependentAndOptionalDatesAnchorTasks()
        {
            Project project = new Project();
            // The plan ends Friday the 13th; d1 and d2 depend upon x and are tied to Tuesday the
            // 10th and Thursday the 12th, and y to Friday the 13th.
            project.ProjectPlan.EndDate = new DateTime(2026, 3, 13);
            ProjectTask d1 = AddTask(project, 1, 10);
            ProjectTask d2 = AddTask(project, 1, 12);
            ProjectTask y = AddTask(project, 1, 13);
            ProjectTask x = AddTask(project, 1);
            d1.DependsUpon.Add(x);
            d2.DependsUpon.Add(x);
            x.MyDependent.Add(d1);
            x.MyDependent.Add(d2);
            RefreshChart(project);
            AssertDates(d1, 9, 10);
            AssertDates(d2, 11, 12);
            AssertDates(y, 12, 13);
            // x has to end when its earliest dependent d1 starts, Monday the 9th; one working day
            // back over the weekend puts its start on Friday the 6th.
            AssertDates(x, 6, 9);
        }

        [Fact]
        public void ChainSkipsTheWeekendRoundsUpFractionalDaysAndRepeats()
        {
            Project project = new Project();
            project.ProjectPlan.EndDate = new DateTime(2026, 3, 17);
            ProjectTask a = AddTask(project, 1);
            // b's 1.5 days count as 2, so b runs from Thursday the 12th to Monday the 16th, and a
            // takes Wednesday the 11th.
            ProjectTask b = AddTask(project, 1.5, 0, a);
            // Refreshing three times has to give the same dates each time.
            for (int run = 0; run < 3; run++)
            {
                RefreshChart(project);
                AssertDates(b, 12, 16);
                AssertDates(a, 11, 12);
            }
            // A third task after b pulls the chain earlier: b to Monday the 9th through Wednesday
            // the 11th, and a back across the weekend to Friday the 6th.
            AddTask(project, 1, 0, b);
            RefreshChart(project);
            AssertDates(b, 9, 11);
            AssertDates(a, 6, 9);
        }

        [Fact]
        public void TrialLastsFourteenDaysFromTheFirstStart()
        {
            // Mono's registry gives up a key handle once another handle to it is closed, so each
            // step opens its own.
            try
            {
                // Clears any earlier first start, so the window records today and reports all 14
                // days.
                Registry.CurrentUser.CreateSubKey(@"Software\EasyProPlan").DeleteValue("FirstStart", false);
                frmExpiration fe = new frmExpiration("Message", "http://localhost/", 14);
                Assert.False(fe.Expired);
                Assert.Contains("14 days", fe.Controls["lblMessage"].Text);
                // A first start 15 days ago leaves 14 - 15 = -1 days, so the trial has expired and
                // Continue is disabled.
                Registry.CurrentUser.CreateSubKey(@"Software\EasyProPlan").SetValue("FirstStart", DateTime.Today.AddDays(-15).Ticks.ToString());
                fe = new frmExpiration("Message", "http://localhost/", 14);
                Assert.True(fe.Expired);
                Assert.False(fe.Controls["btnContinue"].Enabled);
            }
            finally
            {
                // Removes the value so the test leaves no first start behind.
                Registry.CurrentUser.CreateSubKey(@"Software\EasyProPlan").DeleteValue("FirstStart", false);
            }
        }

        [Fact]
        public void PrintToGraphicsKeepsTheChartsAspectRatio()
        {
            GanttChart chart = new GanttChart();
            // A 1000 by 500 chart is 2:1, so on an 800 by 800 area it should fill only the top 800
            // by 400.
            chart.Size = new Size(1000, 500);
            Bitmap page = new Bitmap(800, 800);
            chart.PrintToGraphics(Graphics.FromImage(page), new Rectangle(0, 0, 800, 800));
            // Just inside the bottom right of that area the white background is drawn; just below
            // it the bitmap stays transparent.
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(795, 395).ToArgb());
            Assert.Equal(0, page.GetPixel(5, 405).A);
        }

        [Fact]
        public void MainWindowAddsUpdatesSavesAndOpensTasks()
        {
            string fileName = Path.GetTempFileName();
            EasyProPlan form = new EasyProPlan();
            form.Show();
            // Index 1 is the editor panel, added after the chart and before the menu; its controls
            // are found by the names set in InitializeComponent.
            Control.ControlCollection controls = form.Controls[1].Controls;
            ComboBox status = (ComboBox)controls["cboStatus"];
            CheckedListBox dependsUpon = (CheckedListBox)controls["clbDependsUpon"];
            controls["txtName"].Text = "Design";
            ((Button)controls["btnAdd"]).PerformClick();
            // The second task keeps the name left in the box, gets Hold and depends upon the first
            // task, the only item in the checklist.
            status.SelectedItem = "Hold";
            dependsUpon.SetItemChecked(0, true);
            ((Button)controls["btnAdd"]).PerformClick();
            GanttChart chart = (GanttChart)form.Controls["ganttChart1"];
            ProjectTask design = chart.CurrentProject.ProjectPlan.ProjectTasksList[0];
            ProjectTask build = chart.CurrentProject.ProjectPlan.ProjectTasksList[1];
            Assert.Same(design, Assert.Single(build.DependsUpon));
            Assert.Same(build, Assert.Single(design.MyDependent));
            // The dependent starts exactly when its predecessor ends.
            Assert.Equal(build.ComputedStartDate, design.ComputedEndDate);
            DateTime designStart = design.ComputedStartDate;
            form.SaveProject(fileName);

            ((ListBox)controls["lstTasks"]).SelectedIndex = 1;
            Assert.True(dependsUpon.GetItemChecked(0));
            status.SelectedItem = "Current";
            dependsUpon.SetItemChecked(0, false);
            ((Button)controls["btnUpdate"]).PerformClick();
            Assert.Equal("Current", build.Status);
            Assert.Empty(build.DependsUpon);
            Assert.Empty(design.MyDependent);

            // Opening the saved file brings back the state from before the update, with the links
            // restored between the loaded objects and the same computed dates.
            form.OpenProject(fileName);
            design = chart.CurrentProject.ProjectPlan.ProjectTasksList[0];
            build = chart.CurrentProject.ProjectPlan.ProjectTasksList[1];
            Assert.Equal("Hold", build.Status);
            Assert.Same(design, Assert.Single(build.DependsUpon));
            Assert.Same(build, Assert.Single(design.MyDependent));
            Assert.Equal(designStart, design.ComputedStartDate);
            form.Close();
            File.Delete(fileName);
        }
    }
}
