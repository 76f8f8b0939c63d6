/// <summary>
/// The hub's shop.
/// </summary>
public class GUIScreen_HubShop : GUIScreen
{
	public Item SelectedItem { get; private set; }

	/// <summary>
	/// Keeps the camera at the target the shop opened with.
	/// </summary>
	public override bool UpdateCameraTarget(float deltaTime, float elapsedTime, CameraTarget initialTarget, ref CameraTarget currentTarget)
	{
		currentTarget = initialTarget;
		return true;
	}

	public void SelectItem(Item item)
	{
		SelectedItem = item;
	}
}
