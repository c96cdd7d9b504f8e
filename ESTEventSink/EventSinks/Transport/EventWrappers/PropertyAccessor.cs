using System;
using System.Runtime.InteropServices;
using System.Text;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Microsoft.Exchange.Transport.EventInterop;

namespace Cysaren.ExchangeServerToolbox.EventSinks.Transport.EventWrappers
{
  /// <summary>
  /// Typed access to the properties (IMMPID numbers) of an IIS SMTP message: a string is held as
  /// its ANSI bytes with a closing 0, a DWORD as 4 bytes.
  /// </summary>
  public class PropertyAccessor : RemotingObject
  {
    private const int cPropNotFound = unchecked((int)0x800300FD);
    private const int cBufferTooSmall = unchecked((int)0x8007007A);
    private static readonly Encoding s_Ansi = Encoding.GetEncoding(28591);

    public PropertyAccessor(IMailMsgProperties pMsg)
    {
      Msg = pMsg;
    }

    /// <summary>
    /// The message whose properties are read and written.
    /// </summary>
    public IMailMsgProperties Msg { get; private set; }

    /// <summary>
    /// The string property pPropId, null when it is not set.
    /// </summary>
    public string GetStringA(uint pPropId)
    {
      byte[] value = GetProperty(pPropId);
      return value == null ? null : s_Ansi.GetString(value).TrimEnd('\0');
    }

    public void PutStringA(uint pPropId, string pValue)
    {
      byte[] value = s_Ansi.GetBytes(pValue + "\0");
      Msg.PutProperty(pPropId, (uint)value.Length, value);
    }

    /// <summary>
    /// The DWORD property pPropId; PropNotSetException when it is not set.
    /// </summary>
    public uint GetDWORD(uint pPropId)
    {
      byte[] value = GetProperty(pPropId);
      if (value == null)
        throw new PropNotSetException(pPropId);
      return BitConverter.ToUInt32(value, 0);
    }

    public void PutDWORD(uint pPropId, uint pValue)
    {
      Msg.PutProperty(pPropId, 4, BitConverter.GetBytes(pValue));
    }

    /// <summary>
    /// The bytes of property pPropId, null when it is not set.
    /// </summary>
    private byte[] GetProperty(uint pPropId)
    {
      byte[] value = new byte[256];
      uint length = 0;
      try
      {
        Msg.GetProperty(pPropId, (uint)value.Length, out length, value);
      }
      catch (COMException ex) when (ex.ErrorCode == cPropNotFound)
      {
        return null;
      }
      catch (COMException ex) when (ex.ErrorCode == cBufferTooSmall)
      {
        // length is the size the value needs.
        value = new byte[length];
        Msg.GetProperty(pPropId, length, out length, value);
      }
      Array.Resize(ref value, (int)length);
      return value;
    }

    /// <summary>
    /// Thrown when a property that is read is not set on the message.
    /// </summary>
    [Serializable]
    public class PropNotSetException : Exception
    {
      public PropNotSetException(uint pPropId)
        : base("Message property " + pPropId + " is not set.")
      {
      }
    }
  }
}
