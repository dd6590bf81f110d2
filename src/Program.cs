/*
 * Starts the application by running an evaluation form in its own message loop, then, only if that
 * form reports it hasn't expired, running the main EasyProPlan form. Also declares task status
 * values.
 */
using System;
using System.Windows.Forms;
using Core;

namespace EasyProPlan
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frmExpiration fe = new frmExpiration("Dear Customer,\nThis is an evaluation version of \"Easy Project Plan\" application.\nPlease press \"Buy\" to purchase the application.", "http://www.store.example/Product-22-Easy-Pro-Plan-7-1.aspx", 14);
           // Run blocks until the form closes, so Expired is read only after the user leaves it.
           Application.Run( fe);
            if (!fe.Expired)
            {
                Application.Run(new EasyProPlan());
            }
        }
    }
    #region Public Enums
    /// <summary>
    /// Task status values; ProjectTask.Status itself is a string that defaults to "Pending".
    /// </summary>
    [Serializable]
    public enum TaskStatus
    { 
        Pending,
        Current,
        Blocking,
        Hold,
        Complete

    }
    #endregion

    
}
