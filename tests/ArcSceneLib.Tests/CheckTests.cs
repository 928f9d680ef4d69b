using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArcSceneLib.Tests
{
    public class CheckTests
    {
        [Fact]
        public void CheckFieldNameAcceptsUnderscoreAndRejectsSpaceOrLength()
        {
            bool ok = false, spaced = true, longName = true;
            Assert.Equal(0, MessageBoxes.Count(() => ok = Input.Check.CheckFieldName("Dip_direct")));
            Assert.Equal(1, MessageBoxes.Count(() => spaced = Input.Check.CheckFieldName("Dip direct")));
            Assert.Equal(1, MessageBoxes.Count(() => longName = Input.Check.CheckFieldName("Dip_directi")));
            Assert.True(ok);
            Assert.False(spaced);
            Assert.False(longName);
        }
    }
}
