/*
 * Presents a zone's ad offer in the hub: ShowForZone stores the zone and transitions here,
 * OnOpened requests the ad, and the ad's callback starts a countdown that OnUpdate uses to pop the
 * screen.
 */
using UnityEngine;

public class GUIScreen_HubOffer : GUIScreen
{
	string m_zoneId;
	float m_offerFinishedCloseTimer;

	[Header("Offer")]
	public float offerFinishedCloseDelay = 0.5f;

	public override bool UpdateCameraTarget(float deltaTime, float elapsedTime, CameraTarget initialTarget, ref CameraTarget currentTarget)
	{
		// Delegates to the shop screen so camera framing matches it.
		return GUIScreen.Get<GUIScreen_HubShop>().UpdateCameraTarget(deltaTime, elapsedTime, initialTarget, ref currentTarget);
	}

	public void ShowForZone(string zoneId)
	{
		m_zoneId = zoneId;

		GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo(this, "shop", false, false);
	}

	public override bool OnBack()
	{
		return false;
	}

	public override void OnOpening()
	{
		base.OnOpening();

		// Restart our timer
		m_offerFinishedCloseTimer = 0.0f;
	}

	public override void OnOpened()
	{
		base.OnOpened();

		AdManager.ShowAd(m_zoneId, AdType.Offer, OnShowOfferFinished);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// Update our close timer
		if (m_offerFinishedCloseTimer > 0.0f)
		{
			// Close the dialog
			m_offerFinishedCloseTimer -= Time.unscaledDeltaTime;
			// Zero means no close is pending; unscaled time keeps counting even when the time
			// scale is zero.
			if (m_offerFinishedCloseTimer <= 0.0f)
			{
				GUIScreenManager.PopScreen();
			}
		}
	}

	void OnShowOfferFinished(bool shown)
	{
		// Ignores shown, so the screen closes whether or not the ad appeared.
		m_offerFinishedCloseTimer = offerFinishedCloseDelay;
	}
}
