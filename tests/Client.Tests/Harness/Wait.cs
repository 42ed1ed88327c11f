using System;
using System.Threading.Tasks;
using Xunit;

namespace Client.Tests.Harness
{
    /// <summary>
    /// The client loads in async void methods; a test waits (up to 5 s) until what it checks holds.
    /// A condition that throws (a list still being filled) does not hold yet.
    /// </summary>
    public static class Wait
    {
        public static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !Holds(condition); i++)
            {
                await Task.Delay(25);
            }
            Assert.True(Holds(condition));
        }

        private static bool Holds(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
