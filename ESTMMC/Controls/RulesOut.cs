/*
 * Edits a RulesCollection kept in Settings.Default (the outgoing rules by default) inside a
 * RulesList. The constructor loads the rules into the list and binds its save path to a named
 * setting. Each edit raises RuleChanged, which tells the settings of the change and writes the
 * collection back. Subclasses can override Rules and RulesPathSetting to point the same editor at
 * other settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.Forms;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Controls
{
  using System.Runtime.CompilerServices;

  using Cysaren.ExchangeServerToolbox;
  using Cysaren.ExchangeServerToolbox.RulesEngine;

  public partial class RulesOut : ESTUserControlBase
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public RulesOut()
    {
      try
      {
        this.InitializeComponent();
        new ComponentResourceManager(GetType()).ApplyResources(this.gBIncoming, "gBIncoming");
        this.AddBindings();
        this.outgoingRules.Rules = Rules;
        // Discarded changes read the rules anew: the editor follows.
        Settings.Default.SettingsLoaded += delegate { this.outgoingRules.Rules = Rules; };
      }
      catch (Exception exception)
      {
        // Any failure during construction goes to HandleException, so the control is still
        // created, but it may lack its rules or its binding.
        HandleException(exception);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddBindings()
    {
      // Nothing is bound in the designer, or when a subclass returns null to mean that no path
      // setting exists.
      if (DesignMode || RulesPathSetting == null)
      {
        return;
      }

      outgoingRules.AddDataBinding("RulesSavePath", RulesPathSetting);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Outgoing_RulesChanged(object sender, EventArgs e)
    {
      // The cast requires ObjectEventArgs; any other argument type throws. The settings are
      // notified first, and then the edited collection is stored.
      Settings.Default.Changed(sender, (ObjectEventArgs)e);
      Rules = this.outgoingRules.Rules;
    }

    /// <summary>
    /// The rules this editor edits.
    /// </summary>
    protected virtual RulesCollection Rules
    {
      get { return Settings.Default.OutgoingRules; }
      set { Settings.Default.OutgoingRules = value; }
    }

    /// <summary>
    /// The setting that names the file of the rules; null: there is none.
    /// </summary>
    protected virtual string RulesPathSetting
    {
      get { return "CYSARENOutgoingRulesPath"; }
    }
  }
}
