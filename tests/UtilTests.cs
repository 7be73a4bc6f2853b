/*
 * Tests the JSON and text helpers and the automatic report, all without the native library.
 */
using GarriTra.Model;
using GarriTra.Util;
using Xunit;

namespace GarriTra.Tests
{
    public class UtilTests
    {
        [Fact]
        public void StringToObject_BrokenText_GivesNull()
        {
            // Truncated JSON yields null instead of throwing.
            Assert.Null(JsonHelper.StringToObject<GameCleanMemoryCompletedReceivedData>("{\"clearMemorySize\":"));
            Assert.Equal(12, JsonHelper.StringToObject<GameCleanMemoryCompletedReceivedData>("{\"clearMemorySize\":12}").clearMemorySize);
        }

        [Fact]
        public void GetTextLength_CountsWideCharactersTwice()
        {
            // "ab" counts 1 each and the two wide characters count 2 each, 1+1+2+2 = 6.
            Assert.Equal(6, Utils.GetTextLength("ab内存"));
        }

        [Fact]
        public void AutoReport_RunsWithoutNativeLibraryAndClearsFirstStart()
        {
            // EvvirioHelper is looked up by name in the assembly that holds Optimize.
            var evvirioHelper = typeof(Optimize).Assembly.GetType("GarriTra.EvvirioHelper");
            // The method is static, so the target and the argument list are both null.
            evvirioHelper.GetMethod("AutoReport").Invoke(null, null);

            Assert.False((bool)evvirioHelper.GetProperty("FirstStart").GetValue(null));
        }
    }
}
