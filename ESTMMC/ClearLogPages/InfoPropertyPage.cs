/*
 * Hosts an EventLogSettingsControl as the body of an MMC property page titled "Info". Apply and OK
 * both run the control's validation and then attempt to apply the log size. Cancel is always
 * allowed and needs no cleanup.
 */
using System.Windows.Forms;
using Cysaren.Utils;

namespace ClearLogPages
{
  using System.Runtime.CompilerServices;

  using ClearLogScope;

  using EventLogSettings;

  using Cysaren.ExchangeServerToolbox;

  using Microsoft.ManagementConsole;

  internal class InfoPropertyPage : PropertyPage
  {
    private EventLogSettingsControl options;

    private ClearLogScopeNode optionsScopeNode;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public InfoPropertyPage(ClearLogScopeNode optionsScopeNode)
    {
      this.optionsScopeNode = optionsScopeNode;
      this.Title = "Info";
      this.options = new EventLogSettingsControl();
      // The page shows this control, and OnApply works through the same field.
      this.Control = this.options;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnInitialize()
    {
      base.OnInitialize();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool OnApply()
    {
      // Validation comes first so the control's inputs are checked before the log size is applied.
      // The result of TryApplyLogSize decides whether the apply succeeds.
      this.options.Validate();

      return this.options.TryApplyLogSize();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool OnOK()
    {
      // OK goes through the Apply path, so a failed apply also makes OK fail.
      return this.OnApply();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool QueryCancel()
    {
      // Cancel is never refused.
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnCancel()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDestroy()
    {
    }
  }
}
