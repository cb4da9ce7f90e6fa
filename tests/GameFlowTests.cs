using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest {
    [Fact]
    public void BootShowsTheMainMenu() {
        Boot();
        Assert.Equal("LEVELS", Find("CanvasGUI/MenuPanel/HeaderButton/Text").GetComponent<Text>().text);
        Assert.Null(GameObject.Find("LoadingCanvas"));
        Assert.True(Singleton<GameManager>.Inst.gui.graphicRaycaster.enabled);
    }
}
