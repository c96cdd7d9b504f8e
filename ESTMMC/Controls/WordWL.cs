/*
 * Edits a word list bound to a settings text and a multiplier from 1 to 3 on a track bar. Moving
 * the bar rescales three score settings from the old multiplier to the new one and then stores the
 * new multiplier.
 */
using System;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Controls
{
  using System.Runtime.CompilerServices;

  using Cysaren.ExchangeServerToolbox;

  public sealed partial class WordWL : ESTUserControlBase
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public WordWL()
    {
      try
      {
        this.InitializeComponent();
      this.AddBindings();
      
      }
      
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    #region Other Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddBindings()
    {
      if (DesignMode)
      {
        return;
      }

      // A stored value outside 1–3 makes this assignment throw, and the constructor's catch
      // handles it. When the value does change, ValueChanged fires with the old and new multiplier
      // equal.
      this.trackBar1.Value = Settings.Default.JAMWWLMultiply;
      this.rTBWordWL.AddDataBinding("Text", "rawbody__CYSAREN__SP2E_BodyWordWLRule");
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void trackBar1_ValueChanged(object sender, EventArgs e)
    {
      // The old multiplier must be read before it is overwritten at the end.
      int multiply = Settings.Default.JAMWWLMultiply;
      // Each score is divided by the old multiplier to get its base and then multiplied by the new
      // one. For example, a score of 6 with an old multiplier of 2 and a new one of 3 becomes 6 /
      // 2 * 3 = 9.
      Settings.Default.score__CYSAREN__SP2E_BodyWordWLRule = Settings.Default.score__CYSAREN__SP2E_BodyWordWLRule / multiply * this.trackBar1.Value;
      Settings.Default.score__CYSAREN__SP2E_HeaderWordWLRule = Settings.Default.score__CYSAREN__SP2E_HeaderWordWLRule / multiply * this.trackBar1.Value;
      Settings.Default.score__CYSAREN__SP2E_CompleteWordWLRule = Settings.Default.score__CYSAREN__SP2E_CompleteWordWLRule / multiply * this.trackBar1.Value;
      // The multiplier is stored last because the lines above need the old value.
      Settings.Default.JAMWWLMultiply = this.trackBar1.Value;
    }
    #endregion
  }
}
