using galnonia;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Galnonia.Tests
{
    [Collection("Server")]
    public class MessagesTests
    {
        [Fact]
        public void ServerMessageClosedInItsBoxIsMarkedReadAndNotSentAgain()
        {
            Assert.Equal(1, DorreVia.User.Login("demo", "demo"));
            try
            {
                SynchronizationContext testContext = SynchronizationContext.Current;
                // As frmMain.CheckMesssages shows it: id, text, icon type, message type.
                object[] msg = DorreVia.ServerProxy.GetUserMessage(DorreVia.User.SessionID);
                Assert.Equal(1, msg[0]);
                using (frmMyMessageBox frm = new frmMyMessageBox((string)msg[2], null, (string)msg[1], "", -1, (int)msg[3], (int)msg[0]))
                {
                    frm.Show();
                    // Under the WinForms context the form installs, Mono's WCF client now and then waits out its
                    // timeout (calls from the program's UI thread too); the test makes its calls without it.
                    SynchronizationContext.SetSynchronizationContext(testContext);
                    ((Button)frm.Controls["btnOK"]).PerformClick();
                }
                Assert.Null(DorreVia.ServerProxy.GetUserMessage(DorreVia.User.SessionID));
                Assert.True(DorreVia.ServerProxy.IsConnected); // null was the answer, not a failed call
            }
            finally
            {
                DorreVia.User.Logout();
            }
        }
    }
}
