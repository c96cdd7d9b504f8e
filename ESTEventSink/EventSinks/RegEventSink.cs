using System;
using System.Collections.Generic;
using System.Text;
using SEOLib;

namespace Cysaren.ExchangeServerToolbox.EventSinks
{
  /// <summary>
  /// Registers event sinks of the SMTP service (virtual server 1) in SEO: a binding of a sink class
  /// (ProgID) to an event, found by its display name.
  /// </summary>
  public class RegEventSink
  {
    private const string cSmtpSourceType = "{FB65C4DC-E468-11D1-AA67-00C04FA345F6}";
    private const string cSmtpServiceSource = "{1B3C0666-E470-11D1-AA67-00C04FA345F6}";
    private const int cVirtualServer = 1;

    /// <summary>
    /// The GUIDs of the events by name.
    /// </summary>
    private static readonly Dictionary<string, string> s_EventTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { "OnArrival", "{FF3CAA23-00B9-11D2-9DFB-00C04FA322BA}" }
    };

    /// <summary>
    /// Binds the sink class pProgId to the event pEvent under the name pName, with the rule pRule
    /// (e.g. "RCPT TO=*"), enabled.
    /// </summary>
    public void RegisterSink(string pEvent, string pName, string pProgId, string pRule)
    {
      IEventBinding binding = GetBindings(pEvent).Add(string.Empty);
      binding.DisplayName = pName;
      binding.SinkClass = pProgId;
      object rule = pRule;
      binding.SourceProperties.Add("Rule", ref rule);
      binding.Enabled = true;
      binding.Save();
    }

    /// <summary>
    /// Removes every binding named pName of the event pEvent.
    /// </summary>
    public void UnregisterSink(string pEvent, string pName)
    {
      IEventBindings bindings = GetBindings(pEvent);
      foreach (IEventBinding binding in FindBindings(bindings, pName))
      {
        object id = binding.ID;
        bindings.Remove(ref id);
      }
    }

    /// <summary>
    /// Enables or disables the bindings named pName of the event pEvent; EventSinkException when
    /// there is none.
    /// </summary>
    public void SetSinkEnabled(string pEvent, string pName, bool pEnabled)
    {
      List<IEventBinding> found = FindBindings(GetBindings(pEvent), pName);
      if (found.Count == 0)
        throw new EventSinkException("No " + pEvent + " event sink named " + pName + " is registered.", null);
      foreach (IEventBinding binding in found)
      {
        binding.Enabled = pEnabled;
        binding.Save();
      }
    }

    /// <summary>
    /// The source types, their sources and the sinks bound to their events, as text.
    /// </summary>
    public string DisplaySinks()
    {
      StringBuilder text = new StringBuilder();
      foreach (IEventSourceType sourceType in new CEventManager().SourceTypes)
      {
        text.AppendLine("Source type: " + sourceType.get_DisplayName() + " " + sourceType.ID);
        foreach (IEventSource source in sourceType.Sources)
        {
          text.AppendLine("  Source: " + source.get_DisplayName() + " " + source.ID);
          foreach (KeyValuePair<string, string> eventType in s_EventTypes)
          {
            foreach (IEventBinding binding in source.GetBindingManager().Bindings(eventType.Value))
            {
              object ruleName = "Rule";
              text.AppendLine("    " + eventType.Key + ": " + binding.DisplayName + " " + binding.ID
                              + Environment.NewLine + "      SinkClass: " + binding.SinkClass
                              + Environment.NewLine + "      Rule: " + binding.SourceProperties.Item(ref ruleName)
                              + Environment.NewLine + "      Enabled: " + binding.Enabled);
            }
          }
        }
      }
      return text.ToString();
    }

    /// <summary>
    /// The bindings of the event pEvent of the SMTP service's source; EventSinkException when the
    /// SMTP service is not registered in SEO.
    /// </summary>
    private static IEventBindings GetBindings(string pEvent)
    {
      object sourceTypeId = cSmtpSourceType;
      object sourceId = new CEventUtil().GetIndexedGUID(cSmtpServiceSource, cVirtualServer);
      IEventSourceType sourceType = new CEventManager().SourceTypes.Item(ref sourceTypeId);
      IEventSource source = sourceType == null ? null : sourceType.Sources.Item(ref sourceId);
      if (source == null)
        throw new EventSinkException("The SMTP service (virtual server " + cVirtualServer + ") is not registered in SEO.", null);
      return source.GetBindingManager().Bindings(s_EventTypes[pEvent]);
    }

    private static List<IEventBinding> FindBindings(IEventBindings pBindings, string pName)
    {
      List<IEventBinding> found = new List<IEventBinding>();
      foreach (IEventBinding binding in pBindings)
      {
        if (binding.DisplayName == pName)
          found.Add(binding);
      }
      return found;
    }
  }
}
