/*
 * These tests round-trip recovery data and registry integers through real persisted storage. Test
 * parallelization is turned off, so tests that share this storage and static state do not overlap.
 */
using GarriTra.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarriTra.Tests
{
    public class PersistenceTests
    {
        [Fact]
        public void RecoveryData_SavedThenConsumedByExceptionExitRecovery()
        {
            GlobalCurrentStatus.OriginalGameMode = GameMode.Beast;
            Optimize.Instance.SaveRecoveryDataFile();

            Assert.Equal(GameMode.Beast, RecoveryDataOperation.Read().OriginalGameMode);

            // Consuming the recovery data also removes it, so the next read gives null.
            Optimize.Instance.RecoveryDataForExceptionExit();
            Assert.Null(RecoveryDataOperation.Read());
        }

        [Fact]
        public void RegistryIntData_RoundTripsAndReadsZeroWhenUnset()
        {
            Assert.Equal(0, RegistryHelper.Instance.GetRegistryIntDataForKey("TestUnsetValue"));

            RegistryHelper.Instance.SetRegistryIntDataForKey("TestCount", 3);
            Assert.Equal(3, RegistryHelper.Instance.GetRegistryIntDataForKey("TestCount"));
            // This resets the value so a later run starts from zero.
            RegistryHelper.Instance.SetRegistryIntDataForKey("TestCount", 0);
        }
    }
}
