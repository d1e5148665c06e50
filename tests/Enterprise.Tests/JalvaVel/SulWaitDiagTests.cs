using System.Threading;
using JalvaVel;
using Xunit;

namespace Enterprise.Tests.JalvaVel
{
    public class SulWaitDiagTests
    {
        // The POS start and its remote account fetches kill the wait dialog as soon as their work is done, which
        // may be before the dialog's own thread has shown it: closing it then must not take the program down.
        [Fact]
        public void AWaitDialogKilledBeforeItIsShownCloses()
        {
            for (int i = 0; i < 20; i++)
            {
                var wait = new SulWaitDiag("Loading remote accounts...", "POS");
                wait.kill();
                Thread.Sleep(50);
                Assert.False(wait.Visible);
            }
        }
    }
}
