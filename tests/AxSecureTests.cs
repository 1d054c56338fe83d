namespace AxCodeLock.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class AxSecureTests
    {
        /// <summary>
        /// Does AxHost's part, which Mono's AxHost can't: it loads the control into AxSecure.
        /// </summary>
        private static AxSecure Loaded()
        {
            AxSecure secure = new AxSecure();
            // If the field is renamed, GetField returns null and SetValue throws
            // NullReferenceException.
            typeof(AxSecure).GetField("ocx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(secure, new CodeLock.Secure());
            return secure;
        }

        [Fact]
        public void CallsAreRefusedWhileNoControlIsLoaded()
        {
            using ( Form form = new Form() )
            {
                AxSecure secure = new AxSecure();
                ((System.ComponentModel.ISupportInitialize)secure).BeginInit();
                form.Controls.Add(secure);
                ((System.ComponentModel.ISupportInitialize)secure).EndInit();
                // The control is never loaded here, so even the first call must throw.
                Assert.Throws<AxHost.InvalidActiveXStateException>(() => secure.Initialize());
                Assert.Throws<AxHost.InvalidActiveXStateException>(() => secure.RegistrationName());
            }
        }

        [Fact]
        public void ProtectionSessionGuardsTheFileUntilEndIt()
        {
            AxSecure secure = Loaded();
            Assert.True(secure.Initialize());
            // A fresh GUID name under the temp folder names no file, so Initialize answers false.
            Assert.False(secure.Initialize(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
            string file = Path.GetTempFileName();
            try
            {
                Assert.True(secure.Initialize(file));
                Assert.True(secure.Integrity());
                // EndIt clears the guarded file, so Integrity has nothing left to find.
                secure.EndIt();
                Assert.False(secure.Integrity());
            }
            finally
            {
                // The file is deleted in finally so a failed assertion does not leave it behind.
                File.Delete(file);
            }
        }

        [Fact]
        public void RegistrationIsRefused()
        {
            AxSecure secure = Loaded();
            secure.UserName("name");
            secure.UserID("id");
            secure.UserKey("key");
            Assert.False(secure.Register());
            Assert.Equal("", secure.RegistrationName());
        }

        [Fact]
        public void AuthenticationAndSetUpAnswerInDeclaredTypes()
        {
            AxSecure secure = Loaded();
            secure.Title("title");
            secure.prog_data("data");
            secure.Caving(true);
            Assert.NotNull(secure.UserRoutine("pass"));
            Assert.NotNull(secure.Authenticate("pass"));
            Assert.NotNull(secure.Auth("text"));
            Assert.NotNull(secure.Request("pass"));
            Assert.NotNull(secure.GetUserData());
            Assert.NotNull(secure.GetString(1));
        }
    }
}
