using System;
using Phoenix360.Shared;
using Xunit;

namespace talnenia.Tests.SystemMechanic
{
    /// <summary>
    /// The single-instance check AppUtils.AppStart makes: the first start holds the named mutex, a
    /// later one finds it.
    /// </summary>
    public class SingleInstanceTests
    {
        [Fact]
        public void TheFirstStartHoldsTheMutexAndALaterStartFindsIt()
        {
            string appGuid = Guid.NewGuid().ToString("B");

            Assert.False(SharedHelper.IsAppRunning(appGuid));
            Assert.True(SharedHelper.IsAppRunning(appGuid));
        }
    }
}
