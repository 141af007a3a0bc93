using galnonia;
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
            // As Program.Main: server calls from a thread with windows on it (see UISynchronizationContext).
            galnonia.Class.UISynchronizationContext.Install();
            Assert.Equal(1, DorreVia.User.Login("demo", "demo"));
            try
            {
                // As frmMain.CheckMessages shows it: id, text, icon type, message type.
                object[] msg = DorreVia.ServerProxy.GetUserMessage(DorreVia.User.SessionID);
                Assert.Equal(1, msg[0]);
                using (frmMyMessageBox frm = new frmMyMessageBox((string)msg[2], null, (string)msg[1], "", -1, (int)msg[3], (int)msg[0]))
                {
                    frm.Show();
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
