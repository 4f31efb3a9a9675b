using DPhyGen;
using Xunit;

public class StartupTests {
    [Fact]
    public void StartsOfflineWithCommandSetLoaded() {
        var main = TestApp.Main;
        Assert.Same(main, G.mainFrm);
        Assert.NotNull(G.m_inst);
        Assert.NotNull(G.m_dsiToPG);
        Assert.Equal(0, G.m_serNum);
        Assert.Contains("DPhyGenCtl", main.Text);
    }
}
