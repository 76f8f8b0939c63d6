/// <summary>
/// The hub's coin counter.
/// </summary>
public class GUIPiece_HubCoinCount : GUIPiece
{
	public UILabel label;

	/// <summary>
	/// Shows the save's coins, once they have gone up.
	/// </summary>
	public void ShowCoinIncrease()
	{
		label.text = SaveGameManager.Current.Coins.ToString();
	}
}
