using Xunit;

namespace Tests
{
    /// <summary>A trap's config found by its ID (TrapInfoConfigManager through TrapReadInfo).</summary>
    public class TrapSupportTests
    {
        [Fact]
        public void ATrapIdGivesItsTrapsConfigWithItsRecordAndAMissingNextLevelGivesNone()
        {
            using TestScene scene = new TestScene("editor");

            TrapinfoConfigBase crossbow = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(7);
            Assert.IsType<TrapInfo_Crossbow>(crossbow);
            Assert.Equal(7, crossbow.BaseInfo.ID);
            Assert.Same(crossbow, TSingleton<TrapInfoConfigManager>.Instance.GetConfig(7));

            TrapinfoConfigBase spike = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(101);
            Assert.Equal(2, spike.BaseInfo.Level);
            // The last level's NextLevelID is 0, which finds no config: TrapOperationVM offers no upgrade.
            Assert.Null(TSingleton<TrapInfoConfigManager>.Instance.GetConfig(spike.BaseInfo.NextLevelID));
        }
    }
}
