/*
 * Checks only that TComputer.GetLocalIPAddress returns something non-null, not its format.
 */
using NUnit.Framework;

namespace EMS.Lib
{
    [TestFixture]
    public class Test_TComputer
    {
        [Test]
        public void test_GetLocalIPAddress()
        {
            Assert.IsNotNull(TComputer.GetLocalIPAddress());
        }
    }
}
