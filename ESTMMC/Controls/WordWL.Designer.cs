#pragma warning disable 1591

namespace Cysaren.ExchangeServerToolbox.Controls
{
  partial class WordWL
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WordWL));
      this.trackBar1 = new System.Windows.Forms.TrackBar();
      this.sometimesSpamLabel = new System.Windows.Forms.Label();
      this.mostLikeNoSpamLabel = new System.Windows.Forms.Label();
      this.neverSpamLabel = new System.Windows.Forms.Label();
      this.rTBWordWL = new Cysaren.Forms.SearchableControls.SearchableTextBox();
      this.wordWLSingleLineGroupBox = new Cysaren.Forms.UserControls.SingleLineGroupBox();
      this.imageLabel1 = new Cysaren.ExchangeServerToolbox.MMC3.NodeControls.ImageLabel();
      this.singleLineGroupBox1 = new Cysaren.Forms.UserControls.SingleLineGroupBox();
      this.ContentPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
      this.wordWLSingleLineGroupBox.SuspendLayout();
      this.singleLineGroupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // ContentPanel
      // 
      this.ContentPanel.Controls.Add(this.wordWLSingleLineGroupBox);
      this.ContentPanel.Controls.Add(this.singleLineGroupBox1);
      resources.ApplyResources(this.ContentPanel, "ContentPanel");
      // 
      // trackBar1
      // 
      resources.ApplyResources(this.trackBar1, "trackBar1");
      this.trackBar1.BackColor = System.Drawing.Color.White;
      this.trackBar1.LargeChange = 1;
      this.trackBar1.Maximum = 3;
      this.trackBar1.Minimum = 1;
      this.trackBar1.Name = "trackBar1";
      this.trackBar1.Value = 1;
      this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
      // 
      // sometimesSpamLabel
      // 
      resources.ApplyResources(this.sometimesSpamLabel, "sometimesSpamLabel");
      this.sometimesSpamLabel.Name = "sometimesSpamLabel";
      // 
      // mostLikeNoSpamLabel
      // 
      resources.ApplyResources(this.mostLikeNoSpamLabel, "mostLikeNoSpamLabel");
      this.mostLikeNoSpamLabel.Name = "mostLikeNoSpamLabel";
      // 
      // neverSpamLabel
      // 
      resources.ApplyResources(this.neverSpamLabel, "neverSpamLabel");
      this.neverSpamLabel.Name = "neverSpamLabel";
      // 
      // rTBWordWL
      // 
      this.rTBWordWL.AcceptsReturn = true;
      this.rTBWordWL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.rTBWordWL, "rTBWordWL");
      this.rTBWordWL.HideSelection = false;
      this.rTBWordWL.Name = "rTBWordWL";
      this.rTBWordWL.OriginalSelectionStart = 0;
      this.toolTip1.SetToolTip(this.rTBWordWL, resources.GetString("rTBWordWL.ToolTip"));
      // 
      // wordWLSingleLineGroupBox
      // 
      this.wordWLSingleLineGroupBox.Controls.Add(this.rTBWordWL);
      this.wordWLSingleLineGroupBox.Controls.Add(this.imageLabel1);
      this.wordWLSingleLineGroupBox.DefaultGroupboxDraw = false;
      resources.ApplyResources(this.wordWLSingleLineGroupBox, "wordWLSingleLineGroupBox");
      this.wordWLSingleLineGroupBox.LeadingLineLength = 0;
      this.wordWLSingleLineGroupBox.LineColor = System.Drawing.Color.DarkGray;
      this.wordWLSingleLineGroupBox.Name = "wordWLSingleLineGroupBox";
      this.wordWLSingleLineGroupBox.TabStop = false;
      this.wordWLSingleLineGroupBox.TitleColor = System.Drawing.Color.Black;
      this.wordWLSingleLineGroupBox.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      // 
      // imageLabel1
      // 
      this.imageLabel1.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.imageLabel1, "imageLabel1");
      this.imageLabel1.Image = ((System.Drawing.Image)(resources.GetObject("imageLabel1.Image")));
      this.imageLabel1.Name = "imageLabel1";
      // 
      // singleLineGroupBox1
      // 
      this.singleLineGroupBox1.Controls.Add(this.trackBar1);
      this.singleLineGroupBox1.Controls.Add(this.neverSpamLabel);
      this.singleLineGroupBox1.Controls.Add(this.mostLikeNoSpamLabel);
      this.singleLineGroupBox1.Controls.Add(this.sometimesSpamLabel);
      this.singleLineGroupBox1.DefaultGroupboxDraw = false;
      resources.ApplyResources(this.singleLineGroupBox1, "singleLineGroupBox1");
      this.singleLineGroupBox1.LeadingLineLength = 0;
      this.singleLineGroupBox1.LineColor = System.Drawing.Color.DarkGray;
      this.singleLineGroupBox1.Name = "singleLineGroupBox1";
      this.singleLineGroupBox1.TabStop = false;
      this.singleLineGroupBox1.TitleColor = System.Drawing.Color.Black;
      this.singleLineGroupBox1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      // 
      // WordWL
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.MinimumSize = new System.Drawing.Size(477, 262);
      this.Name = "WordWL";
      this.ContentPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
      this.wordWLSingleLineGroupBox.ResumeLayout(false);
      this.wordWLSingleLineGroupBox.PerformLayout();
      this.singleLineGroupBox1.ResumeLayout(false);
      this.singleLineGroupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private Forms.SearchableControls.SearchableTextBox rTBWordWL;
    private System.Windows.Forms.TrackBar trackBar1;
    private System.Windows.Forms.Label sometimesSpamLabel;
    private System.Windows.Forms.Label mostLikeNoSpamLabel;
    private System.Windows.Forms.Label neverSpamLabel;
    private Forms.UserControls.SingleLineGroupBox wordWLSingleLineGroupBox;
    private Forms.UserControls.SingleLineGroupBox singleLineGroupBox1;
    private MMC3.NodeControls.ImageLabel imageLabel1;
  }
}

#pragma warning restore 1591
