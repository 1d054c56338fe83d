/*
 * Hosts a COM control in Windows Forms through AxHost and forwards each public call to the
 * control's _Secure interface. AxHost creates the control from the class id. It then calls
 * AttachInterfaces to store that interface in ocx, and CreateSink to connect an
 * AxSecureEventMulticaster to the control's __Secure event source; DetachSink disconnects it.
 * Every forwarding method checks ocx first and throws InvalidActiveXStateException while it is
 * null, so calls only work after the control has been created and attached.
 */
namespace AxCodeLock
{
    using System;
    using System.Reflection;
    using System.ComponentModel;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using CodeLock;

    /// <summary>
    /// Carries the same class id that the constructor passes to AxHost, which uses it to create the
    /// control instance.
    /// </summary>
    [AxHost.ClsidAttribute("{686ec335-8830-4646-a803-9506ec6af7ae}")]
    [DesignTimeVisible(true)]
    public class AxSecure : AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces succeeds; every method below treats null as an
        /// unavailable control and throws.
        /// </summary>
        private _Secure ocx = null;
        /// <summary>
        /// Receives the control's events; it is created in CreateSink and handed to the connection
        /// point.
        /// </summary>
        private AxSecureEventMulticaster eventMulticaster = null;
        /// <summary>
        /// Connection to the control's event source; it stays null if CreateSink fails, and
        /// DetachSink disconnects it.
        /// </summary>
        private ConnectionPointCookie cookie;

        public AxSecure() : base("686ec335-8830-4646-a803-9506ec6af7ae") { }

        /// <summary>
        /// All forwarders follow this pattern: check ocx, name the method in the exception, then
        /// call through and cast the returned value to the wrapper's return type.
        /// </summary>
        public virtual string GetUserData()
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("GetUserData", ActiveXInvokeKind.MethodInvoke);
            }
            return (string)ocx.GetUserData();
        }

        public virtual System.Array UserRoutine(string pass)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("UserRoutine", ActiveXInvokeKind.MethodInvoke);
            }
            return (System.Array)ocx.UserRoutine(pass);
        }

        public virtual string Request(string pass)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Request", ActiveXInvokeKind.MethodInvoke);
            }
            return (string)ocx.Request(pass);
        }

        public virtual string GetString(short number)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("GetString", ActiveXInvokeKind.MethodInvoke);
            }
            return (string)ocx.GetString(number);
        }

        public virtual void Caving(bool enable)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Caving", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Caving(enable);
        }

        public virtual bool Integrity()
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Integrity", ActiveXInvokeKind.MethodInvoke);
            }
            return (bool)ocx.Integrity();
        }

        public virtual void EndIt()
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("EndIt", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.EndIt();
        }

        public virtual void UserKey(string key)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("UserKey", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UserKey(key);
        }

        public virtual void UserID(string iD)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("UserID", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UserID(iD);
        }

        public virtual void UserName(string name)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("UserName", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UserName(name);
        }

        public virtual string Auth(string text)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Auth", ActiveXInvokeKind.MethodInvoke);
            }
            return (string)ocx.Auth(text);
        }

        public virtual void prog_data(string text)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("prog_data", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.prog_data(text);
        }

        public virtual void Title(string text)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Title", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Title(text);
        }

        public virtual string RegistrationName()
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("RegistrationName", ActiveXInvokeKind.MethodInvoke);
            }
            return (string)ocx.RegistrationName();
        }

        public virtual string Authenticate(string pass)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Authenticate", ActiveXInvokeKind.MethodInvoke);
            }
            return (string)ocx.Authenticate(pass);
        }

        /// <summary>
        /// Calls the control's Initialize without supplying its argument, for callers with no
        /// protected file to name.
        /// </summary>
        public virtual bool Initialize()
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Initialize", ActiveXInvokeKind.MethodInvoke);
            }
            // Missing.Value in the single argument slot makes reflection use the parameter's
            // default value instead of a supplied one.
            object[] args = new object[1];
            args[0] = Missing.Value;
            // The method is looked up by name on _Secure, so this call goes through reflection
            // rather than the typed interface.
            MethodInfo methodInfo = typeof(_Secure).GetMethod("Initialize");
            return (bool)methodInfo.Invoke(ocx, args);
        }

        /// <summary>
        /// Passes protected_file straight to the control and returns its answer as a bool.
        /// </summary>
        public virtual bool Initialize(string protected_file)
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Initialize", ActiveXInvokeKind.MethodInvoke);
            }
            return (bool)ocx.Initialize(protected_file);
        }

        public virtual bool Register()
        {
            if ( ocx == null )
            {
                throw new AxHost.InvalidActiveXStateException("Register", ActiveXInvokeKind.MethodInvoke);
            }
            return (bool)ocx.Register();
        }

        /// <summary>
        /// Any exception while building the sink is swallowed, which leaves the control usable
        /// without events and cookie unset.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster keeps this wrapper as its parent.
                this.eventMulticaster = new AxSecureEventMulticaster(this);
                // Wire up the event listener
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(CodeLock.__Secure));
            }
            catch ( Exception ) { }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink never set cookie, this line throws and the catch absorbs it, so
                // teardown continues.
                this.cookie.Disconnect();
            }
            catch ( Exception ) { }
        }

        /// <summary>
        /// A failure here is swallowed and leaves ocx null, so the fault shows up later as
        /// InvalidActiveXStateException from the first forwarded call.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the underlying control object; if it does not implement _Secure
                // the cast throws and the catch absorbs it.
                this.ocx = (_Secure) this.GetOcx();
            }
            catch ( Exception ) { }
        }
    
    }
    
    /// <summary>
    /// Event sink object handed to the control's connection point for the __Secure interface; it
    /// stores the AxSecure that created it.
    /// </summary>
    public class AxSecureEventMulticaster : __Secure
    {
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        AxSecure parent;

        public AxSecureEventMulticaster(AxSecure parent)
        {
            this.parent = parent;
        }

    }

}
