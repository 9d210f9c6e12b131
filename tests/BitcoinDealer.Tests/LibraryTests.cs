/*
 * Checks two library helpers: that an ObusfactedLong hands back the value it was built from (zero,
 * positive, negative and a large value), and that HashHelper.GetHash returns a lowercase hex
 * digest and an empty string for empty input.
 */
using Branovia.BitcoinDealer.Library.Data;
using net.branovia.miner.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BitcoinDealer.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void ObusfactedLongKeepsItsValueAcrossSplits()
        {
            foreach (long value in new[] { 0L, 1L, 10000L, -1234567L, long.MaxValue / 4 })
                Assert.Equal(value, new ObusfactedLong(value).Value);
        }

        [Fact]
        public void HashHelperGivesTheMd5DigestAndEmptyForNothing()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashHelper.GetHash("abc"));
            Assert.Equal("", HashHelper.GetHash(""));
        }
    }
}
