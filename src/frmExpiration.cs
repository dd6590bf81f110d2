/*
 * Trial window that records the first start in the current user's registry, counts the days left
 * and shows them. Once none are left, Continue is disabled and Expired is set for the caller to
 * read. Buy passes the stored address to Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Core
{
    /// <summary>
    /// The trial window shown at start; the trial starts at the user's first start.
    /// </summary>
    public class frmExpiration : Form
    {
        private Label lblMessage;
        private Button btnBuy;
        private Button btnContinue;
        private string buyUrl;
        public bool Expired { get; private set; }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnBuy = new Button();
            this.btnContinue = new Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(376, 130);
            // 
            // btnBuy
            // 
            this.btnBuy.Location = new System.Drawing.Point(232, 155);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Text = "Buy";
            this.btnBuy.Click += new EventHandler(this.btnBuy_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new System.Drawing.Point(313, 155);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Text = "Continue";
            this.btnContinue.Click += new EventHandler(this.btnContinue_Click);
            // 
            // frmExpiration
            // 
            this.ClientSize = new System.Drawing.Size(400, 190);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnBuy);
            this.Controls.Add(this.btnContinue);
            this.Name = "frmExpiration";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Easy Project Plan";
            this.ResumeLayout(false);
        }

        #endregion

        public frmExpiration(string message, string buyUrl, int trialDays)
        {
            InitializeComponent();
            this.buyUrl = buyUrl;
            // CreateSubKey opens the key or creates it, so the lookup below also works on the
            // first start.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\EasyProPlan");
            object firstStart = key.GetValue("FirstStart");
            if (firstStart == null)
            {
                // Stored as the tick count of today's midnight in a string, which the parse below
                // expects; a value of any other type would fail the cast.
                firstStart = DateTime.Today.Ticks.ToString();
                key.SetValue("FirstStart", firstStart);
            }
            key.Close();
            // Both dates are midnights, so Days counts whole days: with 14 trial days and a first
            // start 15 days ago, 14 - 15 = -1 and the trial has expired; on the first start, 14
            // days remain.
            int daysLeft = trialDays - (DateTime.Today - new DateTime(long.Parse((string)firstStart))).Days;
            Expired = daysLeft <= 0;
            btnContinue.Enabled = !Expired;
            lblMessage.Text = message + "\n\n" + (Expired ? "The trial period has expired." : daysLeft + " days of the trial period are left.");
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            Process.Start(buyUrl);
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
