// Stand-in for the outside test helper library: asserts on the argument exceptions that an action
// throws. Compiled into the test project.
using System;
using NUnit.Framework;

namespace LanlaTec.Common.Tests
{
    public static class ExceptionAssert
    {
        public static void AssertNullArgumentException(string parameterName, Action action)
        {
            var exception = Assert.Throws<ArgumentNullException>(() => action());
            Assert.AreEqual(parameterName, exception.ParamName);
        }

        /// <summary>
        /// Fails unless the action throws an ArgumentException itself, not a type derived from it
        /// such as ArgumentNullException.
        /// </summary>
        public static void AssertEmptyStringArgumentException(string parameterName, Action action)
        {
            var exception = Assert.Throws<ArgumentException>(() => action());
            Assert.AreEqual(parameterName, exception.ParamName);
        }
    }
}
