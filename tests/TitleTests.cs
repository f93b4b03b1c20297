/*
 * Checks the title menu's start prompt text, presses its start button, then expects the start
 * panel hidden and the bars and tutorial input shown.
 */
using Xunit;

namespace doodleRope.Tests {

public class TitleTests : Play {
	[Fact]
	public void startBeginsARunWithTheTapTutorial() {
		Assert.Equal("Tap to start", text("MainMenu/StartPanel/Text"));
		press("MainMenu/StartPanel/Buttons/StartGameButton");
		Assert.False(shown("MainMenu/StartPanel"));
		Assert.True(shown("MainMenu/InstrumentBar"));
		Assert.True(shown("MainMenu/BoostBar"));
		Assert.True(shown("MainMenu/TutorialPanel/InputState"));
	}
}
}
