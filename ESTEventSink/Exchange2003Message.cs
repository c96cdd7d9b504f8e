/*
 * Wraps a message's transport property object so event sinks can read and change its properties,
 * recipients and content. Scalar properties go through the inherited GetStringA, GetDWORD and
 * PutDWORD calls with numeric property ids, and setters of message properties call Commit so the
 * change is saved with the message. RecipCollection and RecipEnumerator read recipients live
 * through GetRecip by index, and AddRCPT replaces the whole list and drops the cached views.
 * Content is read in 1024-byte chunks into a MemoryStream, and writes set the size, write from
 * offset zero and commit. ConvertToRFC822 passes the content through temp files into a Redemption
 * item, and Dispose releases that item, deletes the files and disposes the cached content stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox.EventSinks.Transport.EventWrappers;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExtensionMethods;
using Cysaren.IO;
using Cysaren.Net;
using Cysaren.Utils;
using Microsoft.Exchange.Transport.EventInterop;
using Redemption;
using Convert = System.Convert;
using DateTime = System.DateTime;
using MailMessage = System.Net.Mail.MailMessage;
using Path = Cysaren.IO.Path;
using Log = Cysaren.ComponentModel.Log;


namespace Cysaren.ExchangeServerToolbox
{
  /// <summary>
  /// The base PropertyAccessor holds the wrapped message as Msg and supplies the typed property
  /// reads and writes used by every property here.
  /// </summary>
  public class Exchange2003Message : PropertyAccessor, IExchangeMessage
  {

    /// <summary>
    /// Recipient view returned by Recipients. AddRCPT swaps in a new instance after writing a new
    /// list.
    /// </summary>
    [NonSerialized]
    private RecipCollection m_PrivateRecips;
    /// <summary>
    /// Cache of recipient SMTP addresses, built on the first SMTPRecipients read and set to null
    /// whenever the recipient list is rewritten, so the next read rebuilds it.
    /// </summary>
    private StringCollectionEx m_RcptList;
    [field: NonSerialized]
    private RDOMail m_RDOMail;
    /// <summary>
    /// Both temp file names are kept in fields so Dispose can delete the files later.
    /// </summary>
    private string m_rdoTempFileName ;
    private string m_rdoTNEFTempFileName;
    /// <summary>
    /// Copy of the message content, filled on the first ContentStream read and reused by later
    /// reads.
    /// </summary>
    private MemoryStream m_ContentStream;
    private ExchangeMessageClass m_MessageClass;

    public Exchange2003Message(object pMsg)
      : base((IMailMsgProperties)pMsg)
    {
      m_PrivateRecips = new RecipCollection(this);
      m_MessageClass = default(ExchangeMessageClass);
    }

    /// <summary>
    /// Synchronized locks this instance, so conversions on one message do not overlap. The method
    /// writes the given stream to a TNEF temp file and imports that file as RFC822 into a newly
    /// opened item. It also disposes the passed stream through the inner using block, so callers
    /// cannot use it afterwards. Example: on managed thread 7 with hash code 12345, the files are
    /// "EST_RDO7_12345.tmp" and "EST_RDO7_12345.tmp.TNEF".
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private RDOMail GetRDOMail(Stream pMailStream)
    {
      // Each call reads its stream into a new item; the item of an earlier call is released.
      if (m_RDOMail != null) ((IDisposable)m_RDOMail).Dispose();

      // The file name combines the managed thread id with this instance's hash code, so two
      // wrappers on different threads get distinct names; the same instance reuses one name.
      m_rdoTempFileName = "EST_RDO" + Thread.CurrentThread.ManagedThreadId + "_" + GetHashCode().ToString(CultureInfo.InvariantCulture) + ".tmp";
      m_RDOMail = RedemptionHelper.RDOSession.GetMessageFromMsgFile(
        m_rdoTempFileName,
        true);

      m_rdoTNEFTempFileName = m_rdoTempFileName + ".TNEF";
      // Create truncates a file left from an earlier call.
      using (var fs = new FileStream(m_rdoTNEFTempFileName, FileMode.Create))
      {
        using (Stream stream = pMailStream)
          stream.CopyToStream(fs);
      }
      m_RDOMail.Import(m_rdoTNEFTempFileName, RedemptionSaveAsType.olRFC822);

      return m_RDOMail;
    }

    #region PROPERTIES

    public string MessageID
    {
      // Reads the same property id as Rfc822MsgId.
      get { return GetStringA(4128u); }
    }

    /// <summary>
    /// The e-mail message class.
    /// </summary>
    public ExchangeMessageClass MessageClass
    {
      get
      {
        return m_MessageClass;
      }
    }

    public DateTime ReceivedTime
    {
      get
      {
        // Any value that DateTime.TryParse rejects under the current culture, including a missing
        // one, gives the current local time instead.
        DateTime dt;
        string val = GetStringA(4115u);
        if (!DateTime.TryParse(val, out dt))
        {
          dt = DateTime.Now;
        }
        return dt;
      }
    }
    public string CallerInfo
    {
      get { return m_CallerInfo; }
    }
    public string SpamReport
    {
      get { return m_SpamReport; }
      set { m_SpamReport = value; } 
    }
    public string CustomSMTPResponse
    {
      get { return m_CustomSMTPResponse; }
      set { m_CustomSMTPResponse = value; }
    }

    /// <summary>
    /// Gets/sets the RCPT-TO values of the message.
    /// </summary>
    public StringCollectionEx SMTPRecipients
    {
      get
      {
        if (m_RcptList == null)
        {
          m_RcptList = new StringCollectionEx();
          foreach (Recip item in Recipients)
          {
            m_RcptList.Add(item.SMTPAddress);
          }
        }
        return m_RcptList;
      }
      set
      {
        AddRCPT(value.ToArray(), false);
        m_RcptList = null;
      }
    }

    #region IMPLEMENTATION OF IExchange2003EventSinkMsg
    /// <summary>
    /// The status of the message in the categorizer pipeline.
    /// </summary>
    public uint MessageStatus
    {
      get
      {
        return InternalMessageStatus;
      }
      set
      {
        if ((ExchangeMessageStatus)value != ExchangeMessageStatus.Custom)
          InternalMessageStatus = value;

      }
    }

    #endregion

    public void SetCustomProperty(string pName, string pValue)
    {
    }

    public bool ContainsCustomProperty(string pName, string pValue)
    {
      return false;
    }
    /// <summary>
    /// Reads the content in 1024-byte chunks and stops at the first short chunk or at an
    /// EndOfStreamException. Example: for 2500 bytes it reads 1024, 1024 and 452 bytes, and the
    /// 452-byte chunk ends the loop. For exactly 2048 bytes, the third read returns nothing or
    /// throws, and either case ends the loop. The stream is rewound so callers read from the start.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void CopyContentToStream(Stream stream)
    {
      byte[] newPart;
      uint offset = 0;
      do
      {
        try
        {
          newPart = ReadContent(offset, 1024u);
        }
        catch (EndOfStreamException)
        {
          break; 
        }
        if (newPart.Length > 0)
          stream.Write(newPart, 0, newPart.Length);

        offset += (uint)newPart.Length;

      } while (newPart.Length == 1024);
      stream.Position = 0;
    }
    /// <summary>
    /// Every getter call returns the same cached stream, rewound to position zero, because callers
    /// share one instance. The setter resizes the content to the stream's length, writes it from
    /// offset zero and commits.
    /// </summary>
    public Stream ContentStream
    {
      get
      {
        if (m_ContentStream == null)
        {
          m_ContentStream = new MemoryStream();
          CopyContentToStream(m_ContentStream);
        }
        m_ContentStream.Position = 0;
        return m_ContentStream;
      }
      set
      {
        uint bWritten;
        uint newSize = (uint)value.Length;
        SetContentSize(newSize);
        WriteContent(0, newSize, out bWritten, value.ToArray());
        Commit();
      }
    }

    /// <summary>
    /// Unlike ContentStream, every read copies the content again, with no cache.
    /// </summary>
    public virtual byte[] ContentByteArray
    {
      get
      {
        using (var stream = new MemoryStream())
        {
          CopyContentToStream(stream);
          return stream.ToArray();
        }
      }
      set
      {
        uint bWritten;
        uint newSize = (uint)value.Length;
        SetContentSize(newSize);
        WriteContent(0, newSize, out bWritten, value);
        Commit();
      }
    }

    /// <summary>
    /// Only the first pActualLength bytes of the buffer become content, so a larger reused buffer
    /// can be passed. Example: a 4096-byte buffer with pActualLength 3000 sets the content size to
    /// 3000.
    /// </summary>
    public void SetContentByteArray(byte[] pMailContent, int pActualLength)
    {
      uint bWritten;
      uint newSize = (uint)pActualLength;
      SetContentSize(newSize);
      WriteContent(0, newSize, out bWritten, pMailContent);
      Commit();
    }

    /// <summary>
    /// Integer division gives whole kilobytes rounded down, so 1500 bytes report 1 and 1023 bytes
    /// report 0.
    /// </summary>
    public long InternalSize
    {
      get
      {
        return GetContentSize() / 1024;
      }

    }

    /// <summary>
    /// The signed value is stored as an unsigned property and cast back on read, so negative codes
    /// round-trip. Example: -1 is stored as 4294967295 and read back as -1. Every write is
    /// committed.
    /// </summary>
    public int HrCatStatus
    {
      get
      {
        return (int) GetDWORD(4122u);
      }
      set
      {
        PutDWORD(4122u, (uint) value);
        this.Commit();
      }
    }

    public Microsoft.Exchange.Transport.EventInterop.IMailMsgProperties MailMsg
    {
      get
      {
        return Msg;
      }
    }
    #endregion
  
    #region Internal members

    internal enum MessageStatusEnum : uint
    {
      Success = 0,
      Retry = 1,
      AbortDelivery = 2,
      BadMail = 3,
      Submitted = 4,
      Categorized = 5,
      AbandonDelivery = 6,
    }

    internal uint InternalMessageStatus
    {
      get
      { return GetDWORD(4116u);}

      set
      {
        this.PutDWORD(4116u, value);
        this.Commit();
      }
    }

    internal enum MsgClassEnum : uint
    {
      System = 0,
      Replication = 1,
      DeliveryReport = 2,
      NonDelieryReport = 3,
    }

    /// <summary>
    /// The raw number is cast without checking, so values outside MsgClassEnum are returned
    /// unchanged.
    /// </summary>
    internal MsgClassEnum MsgClass
    {
      get
      {
        return (MsgClassEnum)this.GetDWORD(4144u);
      }
      set
      {
        this.PutDWORD(4144u, (uint)value);
        this.Commit();
      }
    }

    /// <summary>
    /// Asked from the recipients interface on every access, so it always reflects the list
    /// currently written to the message.
    /// </summary>
    private uint RecipCount
    {
      get
      {
        uint count;
        ((IMailMsgRecipients)this.MailMsg).Count(out count);
        return count;
      }
    }

    /// <summary>
    /// A live view over the message: Count and the indexer call the message each time instead of
    /// holding a copy of the recipients.
    /// </summary>
    public class RecipCollection : RemotingObject, IEnumerable
    {
      Exchange2003Message msg;
      public RecipCollection(Exchange2003Message msg)
      {
        this.msg = msg;
      }

      public IEnumerator GetEnumerator()
      {
        return new RecipEnumerator(this.msg);
      }

      /// <summary>
      /// Returns the number of recipients in the recipient collection.
      /// </summary>
      public uint Count
      {
        get { return this.msg.RecipCount; }
      }

      /// <summary>
      /// Gets the recipient information for a recipient in the collection.
      /// </summary>
      /// <param name="index">Index (0 based) in recipient collection.</param>
      /// <returns></returns>
      public Recip this[uint index]
      {
        get { return this.msg.GetRecip(index); }
      }

      /// <summary>
      /// Destructor for RecipCollection
      /// </summary>
      ~RecipCollection()
      {
        Dispose(false);
      }

    }

    /// <summary>
    /// m_nPos starts at zero and advances only when GetRecip returns a recipient. A null result at
    /// an index past the end ends the enumeration. Current is null before the first MoveNext.
    /// </summary>
    public class RecipEnumerator : IEnumerator
    {
      Recip m_currentRecip;
      Exchange2003Message m_msg;
      uint m_nPos;

      public RecipEnumerator(Exchange2003Message msg)
      {
        this.m_msg = msg;
      }

      public bool MoveNext()
      {
        Recip recip = this.m_msg.GetRecip(this.m_nPos);
        if (recip != null)
        {
          this.m_currentRecip = recip;
          this.m_nPos++;
          return true;
        }
        else return false;

      }

      public void Reset()
      {
        this.m_nPos = 0;
      }

      public object Current
      {
        get { return this.m_currentRecip; }
      }
    }
    public RecipCollection Recipients
    {
      get
      {
        return m_PrivateRecips;
      }
    }
    #endregion



    #region transport event properties

    public virtual string RemoteIp
    {
      get
      {
        var ip = GetStringA(4105u);
        return string.IsNullOrEmpty(ip) ? "127.0.0.2" : ip;
      }
    }

    public string Rfc822BccAddress
    {
      get 
      { 
        return GetStringA(4133u); 
      }

    }

    public string Rfc822CcAddress
    {
      get 
      {
        return GetStringA(4132u);
      }
    }

    public string Rfc822FromAddress
    {
      get
      {
        return GetStringA(4130u);
      }
    }

    public string Rfc822MsgId
    {
      get { return GetStringA(4128u); }
    }

    public virtual string Rfc822MsgSubject
    {
      get
      {
        string value = GetStringA(4129u);
        // A missing subject gives an empty string instead of null.
        return value != null ? value : "";
      }
    }

    public string Rfc822ToAddress
    {
      get 
      {
        return GetStringA(4131u);
      }
    }

    public virtual string SenderAddress
    {
      get
      {
        return GetStringA(4140u);
      }
    }

    /// <summary>
    /// These start as empty strings. CallerInfo has no setter in this class.
    /// </summary>
    private string m_SpamReport = string.Empty;
    private string m_CustomSMTPResponse = string.Empty;
    private string m_CallerInfo = string.Empty;

    /// <summary>
    /// When property 4098 is empty, the sender falls back in turn to Rfc822FromAddress, then
    /// SenderAddress, then the From: header values joined with ";". Only a fallback value goes
    /// through first-address extraction, and if that yields nothing the fallback text is returned
    /// unchanged. Reading the headers fills the ContentStream cache.
    /// </summary>
    public virtual string SenderAddressSMTP
    {
      get
      {
        string value = GetStringA(4098u);
        if (string.IsNullOrEmpty(value))
        {
          value = Rfc822FromAddress;
          if (string.IsNullOrEmpty(value))
            value = SenderAddress;
        
          if (string.IsNullOrEmpty(value))
          {
            StringCollectionEx fromHeaders = MailHelpers.GetHeaderFieldValues(ESTUtils.GetHeader(ContentStream), "From:");
            value = fromHeaders.ToString(";");
          }
          string fromaddress = MailHelpers.ExtractFristEmailAddress(value);
          if (!string.IsNullOrEmpty(fromaddress))
            value = fromaddress;
        }
        return value;
      }
    }

    public string SenderAddressX500
    {
      get 
      { 
        return GetStringA(4099u); 
      }
      set
      {
        PutStringA(4099u, value);
        Commit();
      }
    }

    public string ContentType
    {
      get
      {
        return GetStringA(4145u);
      }
    }

    public string EncryptionType
    {
      get
      {
        return GetStringA(4146u);
      }
    }

    public string ConnectionIPAddress
    {
      get
      {
        return GetStringA(4105u);
      }
    }


    public uint SizeHint
    {
      get
      {
        return GetDWORD(4127u);
      }
      set
      {
        this.PutDWORD(4127u, value);
        this.Commit();
      }
    }
    #endregion

    /// <summary>
    /// Allocates a new, empty recipient list for the message.
    /// </summary>
    /// <returns>The new recipient list.</returns>
    public RecipsAdd AllocNewList()
    {
      IMailMsgRecipientsAdd recipsAddRef;
      ((IMailMsgRecipients)this.Msg).AllocNewList(out recipsAddRef);
      return new RecipsAdd(this, recipsAddRef);
    }

    /// <summary>
    /// Writes a new RCPT-TO list to the message.
    /// </summary>
    /// <param name="pRCPT">The recipients to add.</param>
    /// <param name="pKeepOriginalRCPT">Whether the original recipients are kept.</param>
    public void AddRCPT(string[] pRCPT, bool pKeepOriginalRCPT)
    {
      string[] originalRcpts = null;
      if (pKeepOriginalRCPT)
      {
        originalRcpts = new string[Recipients.Count];
        for (int i = 0; i < Recipients.Count; i++)
        {
          originalRcpts[i] = Recipients[(uint)i].SMTPAddress;
        }
      }
      RecipsAdd recipsAdd = AllocNewList();
      if (pKeepOriginalRCPT)
      {
        foreach (string rcpt in originalRcpts)
        {
          recipsAdd.AddSMTPRecipient(rcpt.Trim());
        }
      }
      foreach (string rcpt in pRCPT)
      {
        recipsAdd.AddSMTPRecipient(rcpt.Trim());
      }
      ((IMailMsgRecipients)this.MailMsg).WriteList(recipsAdd.RecipsAddRef);
      m_RcptList = null;
      m_PrivateRecips = new RecipCollection(this);
    }

    #region Content filtering
    /// <summary>
    /// Property ids for the content filter values are allocated as a range of cCfmpropsCount ids
    /// under this GUID.
    /// </summary>
    private readonly Guid GUID_ContentFilterProperties = new Guid("{7DCC70E8-F06A-42ed-89EE-DCD2FBAD95A4}");
    const uint cImmipCfmpContentFilterSCL = 0;
    const uint cCfmpropsCount = 100;

    /// <summary>
    /// SCL value of the message
    /// </summary>
    public int SCLValue
    {
      get
      {
        LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry("Getting SCL value ", EventLogEntryType.Information, true);
        uint propId = HrGetCFPropertyBase();
        int res = 0;
        try
        {
          res = (int) GetDWORD(propId);
        }
        catch (PropertyAccessor.PropNotSetException)
        { 
        }
        return res;
      }
      set
      {
        LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry("Setting SCL value to: " + value.ToString(CultureInfo.InvariantCulture), EventLogEntryType.Information, true);
        uint propId = HrGetCFPropertyBase();
        PutDWORD(propId, (uint) value);
        Commit();
      }
    }

    /// <summary>
    /// Returns the allocated message property number of the Additional Categorizer Filter's first property.
    /// </summary>
    /// <returns></returns>
    private uint HrGetCFPropertyBase()
    {
      return this.AllocPropIDRange(GUID_ContentFilterProperties, cCfmpropsCount);
    }   

    /// <summary>
    /// Returns the first id of the range the message assigns to this GUID and count.
    /// </summary>
    protected uint AllocPropIDRange(Guid guidProps, uint dwNumProps)
    {
      uint start;
      ((IMailMsgPropertyManagement)this.Msg).AllocPropIDRange(ref guidProps, dwNumProps, out start);
      return start;
    }
    #endregion

    /// <summary>
    /// Commits the message to the Exchange 2003 queue.
    /// </summary>
    /// <remarks>
    /// You need to commit the message for a change of the metadata to persist with the message. 
    /// You can change the status of the message only within the OnCategorize event sink.
    /// </remarks>
    public void Commit()
    {
      this.Msg.Commit(null);
    }

    /// <summary>
    /// GetRecip and CreateRecipInternal both go through this method, so a subclass that overrides
    /// it changes the Recip type returned everywhere in this class.
    /// </summary>
    protected virtual Recip CreateRecip(IMailMsgRecipientsBase pRecipBase, uint idx)
    {
      return new Recip(pRecipBase, idx);
    }
    public Recip CreateRecipInternal(IMailMsgRecipientsBase pRecipBase, uint idx)
    {
      return CreateRecip(pRecipBase, idx);
    }

    /// <summary>
    /// Forks the message's recipient list.
    /// </summary>
    /// <param name="msgNew">Gets the new e-mail message object. This message contains the forked e-mail recipients.</param>
    /// <param name="recipsAddNew">Gets the new instance of <see cref="RecipsAdd"/>.</param>
    public void ForkForRecipients(out Exchange2003Message msgNew, out RecipsAdd recipsAddNew)
    {
      MailMsg pMailMsgNew;
      IMailMsgRecipientsAdd pMailMsgRecipientsAddNew;
      this.Msg.ForkForRecipients(out pMailMsgNew, out pMailMsgRecipientsAddNew);
      msgNew = new Exchange2003Message(pMailMsgNew);
      recipsAddNew = new RecipsAdd(this, pMailMsgRecipientsAddNew);
    } 

    /// <summary>
    /// get content size in bytes
    /// </summary>
    /// <returns></returns>
    private uint GetContentSize()
    {
      uint size;
      this.Msg.GetContentSize(out size, null);  // S_OK is returned always
      return size;
    }

    private Recip GetRecip(uint idx)
    {
      // Returning null for an index at or past the count is what stops RecipEnumerator.
      if (idx >= this.RecipCount)
        return null;
      else
        return this.CreateRecip((IMailMsgRecipientsBase)this.MailMsg, idx);
    }

    /// <summary>
    /// Reads a portion of e-mail contents from the message stream.
    /// </summary>
    /// <param name="dwOffset">Offset in message stream.</param>
    /// <param name="dwLength">Length of message stream to be returned.</param>
    /// <returns>Content of message as byte array.</returns>
    public byte[] ReadContent(uint dwOffset, uint dwLength)
    {
      IntPtr ppbData = IntPtr.Zero;
      try
      {
        uint lengthRead = 0;
        ppbData = Marshal.AllocCoTaskMem((int) dwLength);
        try
        {
          Msg.ReadContent(dwOffset, dwLength, out lengthRead, ppbData, null); // S_OK is returned always
        }
        catch(EndOfStreamException eex)
        {
          throw new EndOfStreamException("Read over end of stream." + Environment.NewLine +
                                         "(Offset: " +
                                         dwOffset.ToString(CultureInfo.InvariantCulture) +
                                         "; Length: " +
                                         dwLength.ToString(CultureInfo.InvariantCulture) +
                                         "; LengthRead: " +
                                         lengthRead.ToString(CultureInfo.InvariantCulture) +
                                         ")", eex);
        }
        byte[] pbData = new byte[lengthRead];
        Marshal.Copy(ppbData, pbData, 0, (int) lengthRead);
        return pbData;
      }
      finally
      {
        if (ppbData != IntPtr.Zero)
          Marshal.FreeCoTaskMem(ppbData);
      }
    }

    /// <summary>
    /// This method is normally called by the event sink framework. 
    /// </summary>
    /// <param name="msgOrig">Original msg object.</param>
    /// <param name="storeDriver">Store driver.</param>
    public void RebindAfterFork(Exchange2003Message msgOrig, object storeDriver)
    {
      this.Msg.RebindAfterFork((MailMsg)msgOrig.Msg, storeDriver);
    }

    /// <summary>
    /// Sets the size of an existing message content stream.
    /// </summary>
    /// <param name="dwSize">integer amount in bytes</param>
    public void SetContentSize(uint dwSize)
    {
      this.Msg.SetContentSize(dwSize, null);  // S_OK is returned always
    }

    public override string ToString()
    {
      // Building this text reads SenderAddressSMTP, which may read and cache the message content.
      return "Microsoft.Exchange.Transport.Interop.Message: msgId = " + Rfc822MsgId
             + "; subject = " + Rfc822MsgSubject
             + "; 821 sender = " + SenderAddressSMTP
             + "; MessageStatus = " + MessageStatus;
    }

    /// <summary>
    /// Synchronized on this instance, like CopyContentToStream, so writes and chunked reads through
    /// these two methods do not interleave on one message.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void WriteContent(uint dwOffset, uint dwLength, out uint dwLengthWritten, byte[] rgb)
    {
      this.Msg.WriteContent(dwOffset, dwLength, out dwLengthWritten, rgb, null); // S_OK is returned always
    }

    public void WriteList(RecipsAdd ra)
    {
      ((IMailMsgRecipients)this.Msg).WriteList(ra.RecipsAddRef);
    }

    /// <summary>
    /// Converts the e-mail message to RFC822 format.
    /// </summary>
    /// <param name="pContent">The current e-mail contents.</param>
    /// <param name="pActualLength">The number of valid bytes in the contents.</param>
    /// <param name="pMailDirection">The direction of the e-mail.</param>
    /// <returns>The converted message.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public byte[] ConvertToRFC822(byte[] pContent, int pActualLength, MailDirection pMailDirection)
    {
      try
      {
        using (var tmpFile = new TempFile())
        {
          using (var stream = new MemoryStream(pContent))
          {
            stream.SetLength(pActualLength);
            GetRDOMail(stream).SaveAs(tmpFile.FilePath, RedemptionSaveAsType.olRFC822);
            
            return System.IO.File.ReadAllBytes(tmpFile.FilePath);
          }
        }
      }
      catch (Exception ex)
      {
        throw new IOException("Error on convertig TNEF message to RFC822. Message will be saved in Exchange Server TNEF format: " + ex.ToString(), ex);
      }
    }


    #region Disposable Pattern
    private bool m_disposed = false;
    /// <summary>
    /// Resources are released only on the first call made with disposing set to true. The item is
    /// released before its temp files are deleted. A failed delete is logged as a warning instead
    /// of thrown, so the remaining cleanup and the base Dispose call still run.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!m_disposed)
        if (disposing)
        {         
          if (m_RDOMail != null)
            ((IDisposable)m_RDOMail).Dispose();
          m_RDOMail = null;

          if (System.IO.File.Exists(m_rdoTNEFTempFileName))
          {
            try
            {
              System.IO.File.Delete(m_rdoTNEFTempFileName);
            }
            catch (Exception ex)
            {
              new Log(string.Empty, 
                      String.Format(CultureInfo.InvariantCulture,
                                    "Deleting temp file {0} failed: " + Environment.NewLine + "{1}",
                                    m_rdoTNEFTempFileName, ex.ToString()), null)
                      .WriteEntry(EventLogEntryType.Warning, LogLevel.Off);
            }

          }

          if (System.IO.File.Exists(m_rdoTempFileName))
          {
            try
            {
              System.IO.File.Delete(m_rdoTempFileName);
            }
            catch (Exception ex)
            {
              new Log(string.Empty,
                      String.Format(CultureInfo.InvariantCulture,
                                    "Deleting temp file {0} failed: " + Environment.NewLine + "{1}",
                                    m_rdoTempFileName, ex.ToString()), null)
                      .WriteEntry(EventLogEntryType.Warning, LogLevel.Off);
            }

          }

          if (m_ContentStream != null)
          {
            m_ContentStream.Dispose();
          }

        }
      m_disposed = true;
      base.Dispose(disposing);
    }

    #endregion
  }
}
