using System.Linq;
using Xunit;

// The start: the scenes the example builds, and the resources they load.
public class StartTests
{
	[Fact]
	public void EditorStartsOnNewLevelAndButtonBoxSetsTheTool()
	{
		Run run = Run.Example("dump KeyboardGroup\nclick Button_box\ndump text_tool\nkey B\ndump text_tool");
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.DoesNotContain("KeyboardGroup (inactive)", run.Output);
		// B does nothing while the keyboard is open.
		Assert.Equal(2, run.Output.Split('\n').Count(l => l.Contains("Text text=\"box\"")));
	}

	[Fact]
	public void MenuSceneHoldsTheMenuLevel()
	{
		Run run = Run.Example("dump ObjectsMainMenu", "menu");
		Assert.DoesNotContain("[Exception]", run.Output);
		Assert.Contains("ObjectsMainMenu [Untagged] (139.76, 13.9, 0)", run.Output);
		Assert.Contains("  p [drag]", run.Output);
		Assert.Contains("  b [drag]", run.Output);
	}

	// A button whose listener throws is logged, and the editor goes on.
	[Fact]
	public void ThrowingButtonIsLoggedAndTheEditorGoesOn()
	{
		Run run = Run.Example("type a\nclick KeyboardEnter\nsend MainCamera set_CamMenu\ntick 0.3\nclick ButtonAcceptCamera\ndump Centr");
		Assert.Contains("at Draw_my.AcceptCamera()", run.Output);
		Assert.Contains("Centr [Untagged]", run.Output);
	}
}
