/*
 * Declares COM interop interfaces for an event-binding system and two managed classes that forward
 * their calls to a server object created by type name from an assembly named SEO. The interfaces
 * describe a navigation chain: IEventManager.SourceTypes leads to IEventSourceType, its Sources to
 * IEventSource, GetBindingManager to a binding manager, and Bindings(eventType) to IEventBinding
 * items. The ComImport interfaces carry GUIDs, vtable or dispatch layout and marshaling attributes
 * for crossing the COM boundary, while the plain interfaces are called as ordinary .NET
 * interfaces. CEventManager and CEventUtil each build their server once, at construction, through
 * CEventManager.CreateServer, then pass every call through unchanged.
 */
namespace SEOLib
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Collections;

    /// <summary>
    /// COM vtable interface (InterfaceIsIUnknown), so method order here must match the
    /// native vtable exactly; reordering or inserting members breaks every call after the change.
    /// </summary>
    [Guid("4915FB10-AF97-11D0-A9EB-00AA00685C74"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
    public interface IEventDatabasePlugin
    {
        /// <summary>
        /// The get_/let_/set_ methods form one COM property. SpecialName marks them as accessors,
        /// but they are not wrapped in a C# property, so callers invoke the methods directly. let_
        /// passes the interface by value, and set_ passes the caller's variable by reference.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        IEventPropertyBag get_Database();
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void let_Database([In, MarshalAs(UnmanagedType.Interface)] IEventPropertyBag ppDatabase);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Database([In, MarshalAs(UnmanagedType.Interface)] ref IEventPropertyBag ppDatabase);
        [return: MarshalAs(UnmanagedType.BStr)][SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        string get_Name();
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void let_Name([In, MarshalAs(UnmanagedType.BStr)] string pstrName);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Name([In, MarshalAs(UnmanagedType.BStr)] ref string pstrName);
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        IEventPropertyBag get_Parent();
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void let_Parent([In, MarshalAs(UnmanagedType.Interface)] IEventPropertyBag ppParent);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Parent([In, MarshalAs(UnmanagedType.Interface)] ref IEventPropertyBag ppParent);
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), Guid("C980F550-ED9E-11D0-AA10-00AA006BC80B"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEventDispatcher
    {
        /// <summary>
        /// [In] ref Guid marshals as a pointer to the caller's GUID, the COM reference-to-GUID
        /// form, so the event type must be passed as a variable, not a literal.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetContext([In] ref Guid guidEventType, [In, MarshalAs(UnmanagedType.Interface)] CEventRouter piRouter, [In, MarshalAs(UnmanagedType.Interface)] IEventBindings pBindings);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FHidden), Guid("58A90754-FB15-11D1-A00C-00C04FA37348"), ComImport]
    public interface IEventDispatcherChain
    {
        /// <summary>
        /// The out parameter comes back as an IUnknown wrapped in a runtime-callable wrapper; the
        /// caller must cast it to whatever interface it expects, and it may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPrevious([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevious, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkPreload);
    }

    [Guid("22E0F830-1E81-11D1-AA29-00AA006BC80B"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEventIsCacheable
    {
        /// <summary>
        /// With a void return, the returned HRESULT is checked by the runtime: failure codes throw,
        /// and success codes other than S_OK are not visible to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsCacheable();
    }

    /// <summary>
    /// Dual interface (FDual set), so the DispIds must stay in step with the type library for
    /// late-bound callers as well as for vtable order.
    /// </summary>
    [Guid("1B7058F0-AF88-11D0-A9EB-00AA00685C74"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IEventLock
    {
        /// <summary>
        /// DispIds run 0x60010000 to 0x60010003 in declaration order; dispatch callers bind by
        /// these numbers, so a renumbering must match the type library.
        /// </summary>
        [DispId(0x60010000), MethodImpl(MethodImplOptions.InternalCall)]
        void LockRead([In] int iTimeoutMS);
        [DispId(0x60010001), MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockRead();
        [DispId(0x60010002), MethodImpl(MethodImplOptions.InternalCall)]
        void LockWrite([In] int iTimeoutMS);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010003)]
        void UnlockWrite();
    }

    [Guid("5F6012B0-A651-11D0-A9EA-00AA00685C74"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IEventManager
    {
        /// <summary>
        /// The getter and the property share one DispId; the getter returns the collection of
        /// source types marshaled as an interface pointer.
        /// </summary>
        [DispId(0x60010000)]
        IEventSourceTypes SourceTypes { [return: MarshalAs(UnmanagedType.Interface)][DispId(0x60010000), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The sink comes back as a bare IUnknown typed object, so callers cast it to the sink
        /// interface they need; both arguments are passed through as interface pointers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(0x60010001), MethodImpl(MethodImplOptions.InternalCall)]
        object CreateSink([In, MarshalAs(UnmanagedType.Interface)] IEventBinding pBinding, [In, MarshalAs(UnmanagedType.Interface)] IEventDeliveryOptions pDeliveryOptions);
    }

    [Guid("08F4F2A0-DC5B-11D0-AA0F-00AA006BC80B"), TypeLibType(TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IEventNotifyBindingChange
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnChange();
    }

    [Guid("DC3D83B0-E99F-11D0-AA10-00AA006BC80B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IEventNotifyBindingChangeDisp
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void OnChange();
    }

    [ComVisible(false)]
    public delegate void IEventNotifyBindingChangeDisp_OnChangeEventHandler();

    [ComVisible(false)]
    public delegate void IEventNotifyBindingChange_OnChangeEventHandler();

    [Guid("E9311660-1A98-11D1-AA26-00AA006BC80B"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEventPersistBinding : IPersist
    {
        /// <summary>
        /// COM-imported interfaces do not inherit vtable slots from their base, so IPersist's
        /// GetClassID is declared again here to occupy the first slot before IsDirty, Load and
        /// Save.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetClassID(out Guid pClassID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] IEventBinding piBinding);
        /// <summary>
        /// A bool parameter marshals by default as a four-byte Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] IEventBinding piBinding, [In] bool fClearDirty);
    }

    /// <summary>
    /// DefaultMember("Item") together with DispId 0 on Item makes it the value member that
    /// late-bound callers reach with index syntax.
    /// </summary>
    [DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport, Guid("AABB23E0-A705-11D0-A9EA-00AA00685C74")]
    public interface IEventPropertyBag : IEnumerable
    {
        /// <summary>
        /// UnmanagedType.Struct marshals object as a VARIANT both ways; the key is passed by
        /// reference to match the native signature, and the result is whatever VARIANT the bag
        /// holds.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        object Item([MarshalAs(UnmanagedType.Struct), In] ref object pvarPropDesired);
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010001)]
        string Name([In] int lPropIndex);
        /// <summary>
        /// The value goes in as a VARIANT by reference under a BSTR name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010002)]
        void Add([In, MarshalAs(UnmanagedType.BStr)] string pszPropName, [MarshalAs(UnmanagedType.Struct), In] ref object pvarPropValue);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010003)]
        void Remove([MarshalAs(UnmanagedType.Struct), In] ref object pvarPropDesired);
        /// <summary>
        /// DispId -4 is the standard new-enum member, and the custom marshaler wraps the native
        /// IEnumVARIANT as an IEnumerator, so foreach works over the bag.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        IEnumerator GetEnumerator();
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeLibType(TypeLibTypeFlags.FHidden), Guid("1A00B970-EDA0-11D0-AA10-00AA006BC80B")]
    public interface IEventRouter
    {
        /// <summary>
        /// The binding manager is typed as CEventBindingManager, an interface declared further down
        /// that adds no members to IEventBindingManager.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        CEventBindingManager get_Database();
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void let_Database([In, MarshalAs(UnmanagedType.Interface)] CEventBindingManager ppBindingManager);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Database([In, MarshalAs(UnmanagedType.Interface)] ref CEventBindingManager ppBindingManager);
        /// <summary>
        /// Both GUIDs go in as pointers, and the dispatcher comes back as an IUnknown typed object
        /// that the caller must cast to the interface it requested.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetDispatcher([In] ref Guid iidEvent, [In] ref Guid iidDesired);
        [return: MarshalAs(UnmanagedType.IUnknown)][MethodImpl(MethodImplOptions.InternalCall)]
        object GetDispatcherByCLSID([In] ref Guid clsidDispatcher, [In] ref Guid iidEvent, [In] ref Guid iidDesired);
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetDispatcherByClassFactory([In] ref Guid clsidDispatcher, [In, MarshalAs(UnmanagedType.Interface)] IClassFactory piClassFactory, [In] ref Guid iidEvent, [In] ref Guid iidDesired);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("DA816090-F343-11D0-AA14-00AA006BC80B"), ComImport]
    public interface IEventRuleEngine
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Evaluate([In, MarshalAs(UnmanagedType.IUnknown)] object pEvent);
    }

    /// <summary>
    /// DefaultMember("OnEvent") makes OnEvent the default member for late-bound callers.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("BDF065B0-F346-11D0-AA14-00AA006BC80B"), ComImport, DefaultMember("OnEvent")]
    public interface IEventSinkNotify
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnEvent();
    }

    /// <summary>
    /// Dispatch-only (FDispatchable, InterfaceIsIDispatch), so calls go through IDispatch
    /// by DispId rather than the vtable.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("OnEvent"), TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("33A79660-F347-11D0-AA14-00AA006BC80B"), ComImport]
    public interface IEventSinkNotifyDisp
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnEvent();
    }

    [Guid("B1DCB040-A652-11D0-A9EA-00AA00685C74"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IEventSource
    {
        [DispId(0x60010000)]
        string ID { [return: MarshalAs(UnmanagedType.BStr)][DispId(0x60010000), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// get_, let_ and set_DisplayName all use DispId 0x60010001; through IDispatch they are
        /// told apart by the invoke kind (get, put, putref), not by number.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x60010001)]
        string get_DisplayName();
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010001)]
        void let_DisplayName([In, MarshalAs(UnmanagedType.BStr)] string pstrDisplayName);
        [DispId(0x60010001), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_DisplayName([In, MarshalAs(UnmanagedType.BStr)] ref string pstrDisplayName);
        /// <summary>
        /// The moniker moves as a raw IUnknown typed object, so callers must cast it before use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)][DispId(0x60010004), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        object get_BindingManagerMoniker();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010004), SpecialName]
        void let_BindingManagerMoniker([In, MarshalAs(UnmanagedType.IUnknown)] object ppUnkMoniker);
        [SpecialName, DispId(0x60010004), MethodImpl(MethodImplOptions.InternalCall)]
        void set_BindingManagerMoniker([In, MarshalAs(UnmanagedType.IUnknown)] ref object ppUnkMoniker);
        /// <summary>
        /// The binding manager obtained here is where Bindings(eventType) is called to reach this
        /// source's bindings.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][DispId(0x60010007), MethodImpl(MethodImplOptions.InternalCall)]
        CEventBindingManager GetBindingManager();
        /// <summary>
        /// The property bag is returned as an interface.
        /// </summary>
        [DispId(0x60010008)]
        IEventPropertyBag Properties { [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010008)] get; }
        [DispId(0x60010009), MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }

    [Guid("063A62E0-A652-11D0-A9EA-00AA00685C74"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IEventSourceType
    {
        [DispId(0x60010000)]
        string ID { [return: MarshalAs(UnmanagedType.BStr)][DispId(0x60010000), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The same three-way DisplayName accessor pattern as IEventSource, again sharing DispId
        /// 0x60010001.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x60010001)]
        string get_DisplayName();
        [DispId(0x60010001), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void let_DisplayName([In, MarshalAs(UnmanagedType.BStr)] string pstrDisplayName);
        [DispId(0x60010001), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_DisplayName([In, MarshalAs(UnmanagedType.BStr)] ref string pstrDisplayName);
        [DispId(0x60010004)]
        IEventTypes EventTypes { [return: MarshalAs(UnmanagedType.Interface)][DispId(0x60010004), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010005)]
        IEventSources Sources { [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010005)] get; }
        [DispId(0x60010006), MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }

    /// <summary>
    /// Enumerable through the same new-enum member and custom marshaler as IEventPropertyBag, so
    /// foreach yields IEventSourceType objects typed as object.
    /// </summary>
    [DefaultMember("Item"), Guid("CAF30FD0-A651-11D0-A9EA-00AA00685C74"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IEventSourceTypes : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        IEventSourceType Item([MarshalAs(UnmanagedType.Struct), In] ref object pvarDesired);
        /// <summary>
        /// Add takes the new source type's name as a BSTR and returns the created source type.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][DispId(0x60010001), MethodImpl(MethodImplOptions.InternalCall)]
        IEventSourceType Add([In, MarshalAs(UnmanagedType.BStr)] string pszSourceType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010002)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] ref object pvarDesired);
        /// <summary>
        /// Count is a read-only property; only its getter carries the DispId.
        /// </summary>
        [DispId(0x60010003)]
        int Count { [DispId(0x60010003), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        IEnumerator GetEnumerator();
    }

    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("73E8C930-A652-11D0-A9EA-00AA00685C74"), ComImport, DefaultMember("Item")]
    public interface IEventSources : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        IEventSource Item([In, MarshalAs(UnmanagedType.Struct)] ref object pvarDesired);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x60010001), MethodImpl(MethodImplOptions.InternalCall)]
        IEventSource Add([In, MarshalAs(UnmanagedType.BStr)] string pszSource);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60010002)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] ref object pvarDesired);
        [DispId(0x60010003)]
        int Count { [DispId(0x60010003), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        IEnumerator GetEnumerator();
    }

    [Guid("0000010C-0000-0000-C000-000000000046"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersist
    {
        /// <summary>
        /// The class identifier is returned through an out Guid, with failure raised as an
        /// exception rather than returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetClassID(out Guid pClassID);
    }

    /// <summary>
    /// The COM class factory, public here; its members are not called.
    /// </summary>
    [Guid("00000001-0000-0000-C000-000000000046"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClassFactory
    {
    }

    // The declarations below are written from their calls: their COM identities are not known
    // here, and without COM on Mono nothing marshals them, so they carry none. The coclasses that
    // callers create (CEventManager, CEventUtil) hand on to the seo.dll stand-in (stubs/SEO).

    /// <summary>
    /// Options of a sink's delivery; its members are not called.
    /// </summary>
    public interface IEventDeliveryOptions
    {
    }

    /// <summary>
    /// The event types of a source type; its members are not called.
    /// </summary>
    public interface IEventTypes
    {
    }

    /// <summary>
    /// A binding of a sink (SinkClass is its ProgID) to an event of a source; SourceProperties
    /// holds the source's filter, e.g. Rule "RCPT TO=*". Changes are kept by Save.
    /// </summary>
    public interface IEventBinding
    {
        string ID { get; }
        string DisplayName { get; set; }
        string SinkClass { get; set; }
        /// <summary>
        /// SourceProperties is read-only as a reference; filters are changed by adding to or
        /// removing from the returned bag, not by replacing it.
        /// </summary>
        IEventPropertyBag SourceProperties { get; }
        bool Enabled { get; set; }
        /// <summary>
        /// Edits to DisplayName, SinkClass, Enabled or the bag are kept only after Save is called
        /// on the binding.
        /// </summary>
        void Save();
    }

    /// <summary>
    /// The bindings of one event type; Item and Remove take a binding's ID, Add("") makes a binding
    /// with a new ID.
    /// </summary>
    [DefaultMember("Item")]
    public interface IEventBindings : IEnumerable
    {
        /// <summary>
        /// pvarDesired is an object passed by reference, so callers must pass a variable holding
        /// the ID.
        /// </summary>
        IEventBinding Item(ref object pvarDesired);
        IEventBinding Add(string strBinding);
        void Remove(ref object pvarDesired);
        int Count { get; }
        /// <summary>
        /// new hides IEnumerable.GetEnumerator, so member lookup and foreach on an IEventBindings
        /// reference bind to this declaration.
        /// </summary>
        new IEnumerator GetEnumerator();
    }

    public interface IEventBindingManager
    {
        /// <summary>
        /// The bindings of the event type with the GUID pszEventType.
        /// </summary>
        IEventBindings Bindings(string pszEventType);
    }

    /// <summary>
    /// Declared as an interface deriving from IEventBindingManager, this name can stand in
    /// signatures such as IEventSource.GetBindingManager while callers use IEventBindingManager's
    /// members.
    /// </summary>
    public interface CEventBindingManager : IEventBindingManager
    {
    }

    /// <summary>
    /// Like CEventBindingManager, it adds no members; IEventDispatcher.SetContext and IEventRouter
    /// use this name.
    /// </summary>
    public interface CEventRouter : IEventRouter
    {
    }

    public interface IEventUtil
    {
        /// <summary>
        /// The GUID of instance lValue of a source whose base GUID is strGuid.
        /// </summary>
        string GetIndexedGUID(string strGuid, int lValue);
    }

    /// <summary>
    /// The event manager: source types, their sources and bindings.
    /// </summary>
    public class CEventManager : IEventManager
    {
        /// <summary>
        /// The field initializer runs on each construction, so every new CEventManager loads the
        /// SEO assembly and creates its own SEO.EventManager. A missing type throws during
        /// construction, and an object that does not implement IEventManager throws
        /// InvalidCastException at this cast.
        /// </summary>
        private readonly IEventManager m_Server = (IEventManager)CreateServer("SEO.EventManager");

        public IEventSourceTypes SourceTypes
        {
            // Each read goes to the server; nothing is cached here.
            get { return m_Server.SourceTypes; }
        }

        public object CreateSink(IEventBinding pBinding, IEventDeliveryOptions pDeliveryOptions)
        {
            // Both arguments, including nulls, go to the server unchanged, and its result is
            // returned as is.
            return m_Server.CreateSink(pBinding, pDeliveryOptions);
        }

        /// <summary>
        /// Creates the class of seo.dll's stand-in (SEO.dll beside this assembly) by its name, as
        /// COM would create it by its CLSID.
        /// </summary>
        internal static object CreateServer(string pTypeName)
        {
            // The name is made assembly-qualified, e.g. "SEO.EventUtil" becomes "SEO.EventUtil,
            // SEO". throwOnError=true makes a missing assembly or type throw here instead of
            // returning null into CreateInstance. The type needs a public parameterless
            // constructor, or CreateInstance throws MissingMethodException.
            return Activator.CreateInstance(Type.GetType(pTypeName + ", SEO", true));
        }
    }

    public class CEventUtil : IEventUtil
    {
        /// <summary>
        /// CreateServer is static, so building a CEventUtil creates only an SEO.EventUtil server
        /// and no CEventManager. The same load and cast failures as in CEventManager occur during
        /// construction.
        /// </summary>
        private readonly IEventUtil m_Server = (IEventUtil)CEventManager.CreateServer("SEO.EventUtil");

        public string GetIndexedGUID(string strGuid, int lValue)
        {
            // The GUID string comes straight from the server; no validation of strGuid or lValue
            // happens in this wrapper.
            return m_Server.GetIndexedGUID(strGuid, lValue);
        }
    }
}
