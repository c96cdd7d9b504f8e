using System;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.Forms;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Controls
{
  using System.Runtime.CompilerServices;

  using Cysaren.ExchangeServerToolbox;

  public sealed partial class RulesOut : ESTUserControlBase
  {
    /// <summary>
    /// Builds the controls, binds the save path, then loads the saved outgoing rules. Any failure
    /// goes to HandleException, so the page still opens.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public RulesOut()
    {
      try
      {
        this.InitializeComponent();
        this.AddBindings();
        this.outgoingRules.Rules = Settings.Default.OutgoingRules;
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddBindings()
    {
      // Settings are not available in the designer, so binding is skipped there.
      if (DesignMode)
      {
        return;
      }

      outgoingRules.AddDataBinding("RulesSavePath", "CYSARENOutgoingRulesPath");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Outgoing_RulesChanged(object sender, EventArgs e)
    {
      // The change is reported before the rules are copied back into the settings.
      Settings.Default.Changed(sender, (ObjectEventArgs)e);
      Settings.Default.OutgoingRules = this.outgoingRules.Rules;
    }
  }
}
