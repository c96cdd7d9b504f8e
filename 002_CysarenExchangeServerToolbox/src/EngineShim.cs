// TEMPORARY until branch engine lands: the engine members the sink calls. Delete on merge.
using System;
using System.IO;
using Cysaren.ExchangeServerToolbox.Interfaces;

namespace Cysaren.ExchangeServerToolbox
{
  [Flags]
  public enum ProcessMode { None = 0, EncryptSign = 1, Classify = 2, ClientLog = 4 }

  public static class ESTClientCannel
  {
    public static Action<IExchangeMessage, ProcessMode> Handler;
    public static void ProcessMessage(IExchangeMessage pMsg, ProcessMode pMode) { if (Handler != null) Handler(pMsg, pMode); }
  }

  public static class ESTUtils
  {
    public static string GetHeader(Stream pStream) { return Cysaren.Net.MailHelpers.GetMailHeader(new StreamReader(pStream, System.Text.Encoding.GetEncoding(28591)).ReadToEnd()); }
  }
}
