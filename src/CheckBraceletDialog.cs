/// <summary>
/// Records in the world model whether a bracelet is present and swaps the current dialog to match;
/// Connect does nothing.
/// </summary>
public class CheckBraceletDialog : HanazukiDialog
{
	public void Skip()
	{
		GameContext.Instance.WorldModel.HasBracelet = false;
		DialogManager.ReplaceDialog("SkippedBracelet");
	}

	public void Connect()
	{
	}

	void ConnectionGoBack()
	{
		DialogManager.ReplaceDialog("CheckBracelet");
	}

	void ConnectionMoveOn()
	{
		GameContext.Instance.WorldModel.HasBracelet = true;
		DialogManager.ReplaceDialog("Game");
	}
}
