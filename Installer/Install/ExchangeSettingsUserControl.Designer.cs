using System;
using System.Windows.Forms;
using System.Runtime;
using System.ComponentModel;
using System.Globalization;
namespace Cysaren.ExchangeServerToolbox.Install
{
	public class ExchangeSettingsUserControl : System.Windows.Forms.UserControl
	{
		private static int currentMaxInboundConnection;
		private static int currentMaxInboundConnectionPerSource;
		public const String cInstallParamExchangeSettingsForm = "/CheckExchangeSettings";

		public const Int32 cMaxInboundConnections = 20;
		public const Int32 cMaxInboundConnectionsPerSource = 10;
		public const Int32 cMaxInboundConnectionsTollerance = 50;
		public const Int32 cMaxInboundConnectionsPerSourceTollerance = 30;

		public ExchangeSettingsUserControl()
		{
			this.InitializeComponent();
		}

		public void ApplySettings()
		{
			using (new Cysaren.Forms.CursorSwitch())
			{
				if (this.EnableMSAntispam.Checked)
					Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.EnableAntispamAgent(this.EnableRecipientFilter.Enabled && this.EnableRecipientFilter.Checked);
				if (this.CorrectMaxConnections.Checked)
				{
					if (this.MaxInConnections.Enabled)
						Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.SetMaxInboundConnection(Convert.ToInt32(this.MaxInConnections.Text, CultureInfo.InvariantCulture));
					if (this.MaxInConnectionsPerSource.Enabled)
						Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.SetMaxInboundConnectionPerSource(Convert.ToInt32(this.MaxInConnectionsPerSource.Text, CultureInfo.InvariantCulture));
				}
			}
		}

		public static bool CheckValues()
		{
			if (currentMaxInboundConnection == 0)
				currentMaxInboundConnection = Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.MaxInboundConnection;
			if (currentMaxInboundConnectionPerSource == 0)
				currentMaxInboundConnectionPerSource = Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.MaxInboundConnectionPerSource;
			return (Math.Abs(currentMaxInboundConnection - cMaxInboundConnections) < cMaxInboundConnectionsTollerance) && (Math.Abs(currentMaxInboundConnectionPerSource - cMaxInboundConnectionsPerSource) < cMaxInboundConnectionsPerSourceTollerance) && Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.IsAntispamAgentInstalled();
		}

		public bool SettingsToChange()
		{
			bool antispamConfigured = false;

			if (currentMaxInboundConnection == 0)
				currentMaxInboundConnection = Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.MaxInboundConnection;
			if (currentMaxInboundConnectionPerSource == 0)
				currentMaxInboundConnectionPerSource = Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.MaxInboundConnectionPerSource;


			this.Text = "Exchange Server Toolbox";
			if (antispamConfigured = Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.IsAntispamAgentInstalled())
			{
				EnableMSAntispam.Checked = true;
				EnableMSAntispam.Enabled = false;
				if (antispamConfigured = Cysaren.ExchangePowershellCommands.ExchangePowerShellCommands.IsRecipientFilterEnabled())
				{
					EnableRecipientFilter.Checked = true;
					EnableRecipientFilter.Enabled = false;
				}
			}
			else
			{
				EnableMSAntispam.Checked = true;
				EnableRecipientFilter.Checked = true;
			}
			if ((Math.Abs(currentMaxInboundConnection - cMaxInboundConnections) > cMaxInboundConnectionsTollerance) || (Math.Abs(currentMaxInboundConnectionPerSource - cMaxInboundConnectionsPerSource) > cMaxInboundConnectionsPerSourceTollerance))
			{
				this.CorrectMaxConnections.Checked = true;
				if (Math.Abs(currentMaxInboundConnection - cMaxInboundConnections) < cMaxInboundConnectionsTollerance)
				{
					this.MaxInConnections.Text = currentMaxInboundConnection.ToString(CultureInfo.InvariantCulture);
					this.MaxInConnections.Enabled = false;
				}
				if (Math.Abs(currentMaxInboundConnectionPerSource - cMaxInboundConnectionsPerSource) < cMaxInboundConnectionsPerSourceTollerance)
				{
					this.MaxInConnectionsPerSource.Text = currentMaxInboundConnectionPerSource.ToString(CultureInfo.InvariantCulture);
					this.MaxInConnectionsPerSource.Enabled = false;
				}
			}
			else
			{
				this.CorrectMaxConnections.Checked = false;
				if (antispamConfigured)
					return false;
			}
			this.MaxConnections.Text = String.Format(CultureInfo.InvariantCulture, MaxConnections.Text, cMaxInboundConnections);
			this.MaxConnectionsPerSource.Text = String.Format(CultureInfo.InvariantCulture, MaxConnectionsPerSource.Text, cMaxInboundConnectionsPerSource);
			return true;
		}

		private void ExchangeSettingsForm_Load(object sender, System.EventArgs e)
		{
		}

		private void EnableMSAntispam_CheckStateChanged(object sender, System.EventArgs e)
		{
			this.EnableRecipientFilter.Enabled = this.EnableMSAntispam.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExchangeSettingsUserControl));
            this.MaxInConnections = new System.Windows.Forms.NumericUpDown();
            this.MaxInConnectionsPerSource = new System.Windows.Forms.NumericUpDown();
            this.MaxConnections = new System.Windows.Forms.Label();
            this.MaxConnectionsPerSource = new System.Windows.Forms.Label();
            this.EnableMSAntispam = new System.Windows.Forms.CheckBox();
            this.EnableRecipientFilter = new System.Windows.Forms.CheckBox();
            this.CorrectMaxConnections = new System.Windows.Forms.CheckBox();
            this.Title = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.MaxInConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxInConnectionsPerSource)).BeginInit();
            this.SuspendLayout();
            // 
            // MaxInConnections
            // 
            resources.ApplyResources(this.MaxInConnections, "MaxInConnections");
			this.MaxInConnections.Maximum = new System.Decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this.MaxInConnections.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
			this.MaxInConnections.Name = "MaxInConnections";
			this.MaxInConnections.Value = new System.Decimal(new int[] {
            20,
            0,
            0,
            0});
			// 
			// MaxInConnectionsPerSource
			// 
			resources.ApplyResources(this.MaxInConnectionsPerSource, "MaxInConnectionsPerSource");
			this.MaxInConnectionsPerSource.Maximum = new System.Decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.MaxInConnectionsPerSource.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxInConnectionsPerSource.Name = "MaxInConnectionsPerSource";
            this.MaxInConnectionsPerSource.Value = new System.Decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // MaxConnections
            // 
            resources.ApplyResources(this.MaxConnections, "MaxConnections");
            this.MaxConnections.Name = "MaxConnections";
            // 
            // MaxConnectionsPerSource
            // 
            resources.ApplyResources(this.MaxConnectionsPerSource, "MaxConnectionsPerSource");
            this.MaxConnectionsPerSource.Name = "MaxConnectionsPerSource";
            // 
            // EnableMSAntispam
            // 
            resources.ApplyResources(this.EnableMSAntispam, "EnableMSAntispam");
            this.EnableMSAntispam.Checked = true;
            this.EnableMSAntispam.CheckState = System.Windows.Forms.CheckState.Checked;
            this.EnableMSAntispam.Name = "EnableMSAntispam";
            this.EnableMSAntispam.UseVisualStyleBackColor = true;
            this.EnableMSAntispam.CheckStateChanged += new System.EventHandler(this.EnableMSAntispam_CheckStateChanged);
            // 
            // EnableRecipientFilter
            // 
            resources.ApplyResources(this.EnableRecipientFilter, "EnableRecipientFilter");
            this.EnableRecipientFilter.Checked = true;
            this.EnableRecipientFilter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.EnableRecipientFilter.Name = "EnableRecipientFilter";
            this.EnableRecipientFilter.UseVisualStyleBackColor = true;
            // 
            // CorrectMaxConnections
            // 
            resources.ApplyResources(this.CorrectMaxConnections, "CorrectMaxConnections");
            this.CorrectMaxConnections.Checked = true;
            this.CorrectMaxConnections.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CorrectMaxConnections.Name = "CorrectMaxConnections";
            this.CorrectMaxConnections.UseVisualStyleBackColor = true;
            // 
            // Title
            // 
            resources.ApplyResources(this.Title, "Title");
            this.Title.Name = "Title";
            // 
            // ExchangeSettingsForm
            // 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Title);
            this.Controls.Add(this.CorrectMaxConnections);
            this.Controls.Add(this.EnableRecipientFilter);
            this.Controls.Add(this.EnableMSAntispam);
            this.Controls.Add(this.MaxConnectionsPerSource);
            this.Controls.Add(this.MaxConnections);
            this.Controls.Add(this.MaxInConnectionsPerSource);
            this.Controls.Add(this.MaxInConnections);
            this.Name = "ExchangeSettingsForm";
            this.Load += new System.EventHandler(this.ExchangeSettingsForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.MaxInConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxInConnectionsPerSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
        }

		#region Controls

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.NumericUpDown MaxInConnections;
		private System.Windows.Forms.NumericUpDown MaxInConnectionsPerSource;
		private System.Windows.Forms.Label MaxConnections;
		private System.Windows.Forms.Label MaxConnectionsPerSource;
		private System.Windows.Forms.CheckBox EnableMSAntispam;
		private System.Windows.Forms.CheckBox EnableRecipientFilter;
		private System.Windows.Forms.CheckBox CorrectMaxConnections;
        private System.Windows.Forms.Label Title;
		#endregion
	}
}
