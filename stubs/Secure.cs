// Stand-in for the ActiveX protection control (CLSID 686ec335-8830-4646-a803-9506ec6af7ae) and its
// interop types, which can't be had here. It answers as an unregistered copy: no key passes.
namespace CodeLock
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The control's interface, with the members that AxSecure calls.
    /// </summary>
    public interface _Secure
    {
        object GetUserData();
        object UserRoutine(string pass);
        object Request(string pass);
        object GetString(short number);
        void Caving(bool enable);
        object Integrity();
        void EndIt();
        void UserKey(string key);
        void UserID(string iD);
        void UserName(string name);
        object Auth(string text);
        void prog_data(string text);
        void Title(string text);
        object RegistrationName();
        object Authenticate(string pass);
        object Initialize([Optional] object protected_file);
        object Register();
    }

    /// <summary>
    /// The control's event interface.
    /// </summary>
    public interface __Secure
    {
    }

    /// <summary>
    /// The stand-in control. It guards the file that Initialize takes, and refuses every registration.
    /// </summary>
    public class Secure : _Secure
    {
        private string file = null;

        public object Initialize([Optional] object protected_file)
        {
            file = protected_file is Missing ? Environment.GetCommandLineArgs()[0] : (string)protected_file;
            return File.Exists(file);
        }

        public object Integrity()
        {
            return File.Exists(file);
        }

        public void EndIt()
        {
            file = null;
        }

        public object Register() { return false; }
        public object RegistrationName() { return ""; }
        public object GetUserData() { return ""; }
        public object Authenticate(string pass) { return ""; }
        public object Auth(string text) { return ""; }
        public object Request(string pass) { return ""; }
        public object UserRoutine(string pass) { return new string[0]; }
        public object GetString(short number) { return ""; }
        public void UserName(string name) { }
        public void UserID(string iD) { }
        public void UserKey(string key) { }
        public void Title(string text) { }
        public void prog_data(string text) { }
        public void Caving(bool enable) { }
    }
}
