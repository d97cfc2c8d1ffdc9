/*
 * Scene 1, "MainScene": the world (MainSceneWorld) and the UI canvas (MainSceneUI), and the project
 * settings Unity would hold for it: which scripts wake first.
 */
using StandIn;

public static class MainScene
{
	public static void Build()
	{
		// InterfaceUtilily and ZALTANORoot before Game; every ad controller before AdsService.
		Engine.SetExecutionOrder(typeof(InterfaceUtilily), -300);
		Engine.SetExecutionOrder(typeof(ZALTANO.ZALTANORoot), -200);
		Engine.SetExecutionOrder(typeof(BaseController), -100);
		MainSceneWorld.Build();
		MainSceneUI.Build();
	}
}
