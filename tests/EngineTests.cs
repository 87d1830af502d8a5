using UnityEngine;
using Xunit;

public class ManagerTests : World
{
    [Fact]
    public void YieldMethodRunsOnceAfterItsDelay()
    {
        RegisterApp();
        int runs = 0;
        App.Mgr.MgrTool.YieldMethod(() => runs++, 1f);
        Run(0.9f);
        Assert.Equal(0, runs);
        Run(0.2f);
        Assert.Equal(1, runs);
        Run(2f);
        Assert.Equal(1, runs);
    }
}
