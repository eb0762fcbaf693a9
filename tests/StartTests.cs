/*
 * Loads the boot scene and checks that Core exists and that the first recorded Android call is the
 * init call, then loads an empty scene to confirm BootStrap and Core survive the change.
 */
using core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootSceneStartsCoreAndSurvivesTheNextScene()
	{
		CoreFixture.Fresh();
		Example.Scenes.Register();
		SceneManager.LoadScene(Example.Scenes.BOOT);
		Host.RunFrames(1);

		Assert.NotNull(Object.FindObjectOfType<Core>());
		Assert.Equal("_Android_Init", AndroidDevice.Calls[0][0]);

		Host.RegisterScene("Empty", () => { });
		SceneManager.LoadScene("Empty");
		Host.RunFrames(1);
		Assert.NotNull(Object.FindObjectOfType<BootStrap>());
		Assert.NotNull(Object.FindObjectOfType<Core>());
	}
}
