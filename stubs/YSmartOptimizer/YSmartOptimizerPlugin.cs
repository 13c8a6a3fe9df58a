// Stand-in for YSmartOptimizerPlugin (Yahoo YSmartOptimizer native plug-in): no native optimizer, so its calls do nothing.
public class YSmartOptimizerPlugin
{
	public void startGrayModeAnimationOn()
	{
	}
}
