namespace Example
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;
    using AxCodeLock;

    /// <summary>
    /// Hosts AxSecure on a form and runs each of its jobs. Arguments: file name id key password.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Form form = new Form();
            AxSecure secure = new AxSecure();
            ((ISupportInitialize)secure).BeginInit();
            form.Controls.Add(secure);
            ((ISupportInitialize)secure).EndInit();
            // Mono's AxHost can't create its window, so the form is not shown here.
            try
            {
                secure.RegistrationName();
            }
            catch ( AxHost.InvalidActiveXStateException e )
            {
                Console.WriteLine("RegistrationName before loading: " + e.GetType().Name);
            }
            // AxHost's part, which Mono's AxHost can't do: load the control (here the stand-in) into ocx.
            typeof(AxSecure).GetField("ocx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(secure, new CodeLock.Secure());
            Console.WriteLine("Initialize(): " + secure.Initialize());
            Console.WriteLine("Initialize(" + args[0] + "): " + secure.Initialize(args[0]));
            Console.WriteLine("Integrity: " + secure.Integrity());
            secure.UserName(args[1]);
            secure.UserID(args[2]);
            secure.UserKey(args[3]);
            Console.WriteLine("UserName, UserID, UserKey: set");
            Console.WriteLine("Register: " + secure.Register());
            Console.WriteLine("RegistrationName: \"" + secure.RegistrationName() + "\"");
            Console.WriteLine("Authenticate: \"" + secure.Authenticate(args[4]) + "\"");
            Console.WriteLine("Auth: \"" + secure.Auth(args[1]) + "\"");
            Console.WriteLine("Request: \"" + secure.Request(args[4]) + "\"");
            Console.WriteLine("GetUserData: \"" + secure.GetUserData() + "\"");
            Console.WriteLine("UserRoutine length: " + secure.UserRoutine(args[4]).Length);
            secure.Title("Example");
            secure.prog_data("example data");
            secure.Caving(true);
            Console.WriteLine("Title, prog_data, Caving(true): set");
            Console.WriteLine("GetString(1): \"" + secure.GetString(1) + "\"");
            secure.EndIt();
            Console.WriteLine("EndIt, then Integrity: " + secure.Integrity());
            form.Close();
        }
    }
}
