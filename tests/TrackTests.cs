/*
 * Checks the track pieces on bare objects after Engine.Clear, sending trigger and collision
 * messages by hand as the host would: booster, portal, resetter, mover and rotator, sticky object,
 * billboard and hover. Body builds the smallest body they act on, a Rigidbody with a Collider on
 * the same object, so attachedRigidbody finds it. Only the resetter test boots the full game,
 * since it needs a car with a spawn point. Most results are read after frames of fixed length.
 */
using UnityEngine;
using Xunit;

public class TrackTests
{
	/// <summary>
	/// The Collider's attachedRigidbody looks up from its own object, so the Rigidbody added beside
	/// it counts.
	/// </summary>
	static Collider Body(Vector3 position)
	{
		GameObject body = new GameObject("Body");
		body.transform.position = position;
		body.AddComponent<Rigidbody>();
		return body.AddComponent<Collider>();
	}

	[Fact]
	public void BoosterAddsItsDirectionOnceAndBoostsLateBodiesAfterTheCooldown()
	{
		Engine.Clear();
		GameObject booster = new GameObject("Booster");
		booster.AddComponent<Booster>().Direction = new Vector3(0f, 0f, 10f);
		GameObject particles = new GameObject("Particles");
		// The particle system sits on a child of the booster.
		particles.transform.SetParent(booster.transform);
		ParticleSystem ps = particles.AddComponent<ParticleSystem>();
		Collider first = Body(Vector3.zero), second = Body(Vector3.zero);

		booster.SendMessage("OnTriggerEnter", first);
		// One frame of 0.05 s applies the boost: 10 along z as a velocity change, and 5 particles.
		Setup.Frames(1, 0.05f);
		Assert.True(first.attachedRigidbody.velocity == new Vector3(0f, 0f, 10f));
		Assert.Equal(5, ps.particleCount);

		booster.SendMessage("OnTriggerEnter", second);
		// A body entering during the cooldown is not boosted in the next frame.
		Setup.Frames(1, 0.05f);
		Assert.True(second.attachedRigidbody.velocity == Vector3.zero);
		// After five more frames, 0.3 s after the first boost, the waiting body gets its boost
		// without entering again, and the first body is not boosted twice.
		Setup.Frames(5, 0.05f);
		Assert.True(second.attachedRigidbody.velocity == new Vector3(0f, 0f, 10f));
		Assert.True(first.attachedRigidbody.velocity == new Vector3(0f, 0f, 10f));
	}

	[Fact]
	public void PortalSendsTheBodyOutOfTheExitAtNineTenthsOfItsSpeed()
	{
		Engine.Clear();
		Portal entry = new GameObject("Entry").AddComponent<Portal>();
		Portal exit = new GameObject("Exit").AddComponent<Portal>();
		entry.ExitPortal = exit;
		exit.ExitLocation = new GameObject("Exit Location").transform;
		exit.ExitLocation.position = new Vector3(5f, 1f, 0f);
		exit.ExitLocation.rotation = Quaternion.Euler(0f, 90f, 0f);
		Collider body = Body(Vector3.zero);
		body.attachedRigidbody.velocity = new Vector3(0f, 0f, 10f);

		// The exit has no ExitPortal of its own, so entering it leaves the body untouched.
		exit.gameObject.SendMessage("OnTriggerEnter", body);
		Assert.True(body.transform.position == Vector3.zero);
		Assert.True(body.attachedRigidbody.velocity == new Vector3(0f, 0f, 10f));

		// Entry sends the body to the exit's ExitLocation at once, turned to its 90° yaw so
		// forward is +x; speed 10 × 0.9 = 9 goes along that new forward.
		entry.gameObject.SendMessage("OnTriggerEnter", body);
		Assert.True(body.transform.position == new Vector3(5f, 1f, 0f));
		Assert.True(body.transform.forward == Vector3.right);
		Assert.True(body.attachedRigidbody.velocity == new Vector3(9f, 0f, 0f));
	}

	[Fact]
	public void ResetterPutsCarsBackAndOtherBodiesAtTheFixedPointAndDestroysLayerEight()
	{
		Setup.Start();
		Program.GameManager.StartGame("map");
		Car car = CarManager.Cars[0];
		Resetter resetter = new GameObject("Resetter").AddComponent<Resetter>();
		// Below the track, with some motion, as after a fall.
		car.transform.position = new Vector3(3f, -20f, 3f);
		car.rb.velocity = car.rb.angularVelocity = new Vector3(1f, 2f, 3f);

		resetter.gameObject.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
		// A car returns 1 unit above its spawn point, facing its spawn rotation, with both
		// velocities zeroed.
		Assert.True(car.transform.position == car.SpawnPointLocation + new Vector3(0f, 1f, 0f));
		Assert.True(car.transform.forward == car.SpawnPointRotation * Vector3.forward);
		Assert.True(car.rb.velocity == Vector3.zero && car.rb.angularVelocity == Vector3.zero);

		Collider body = Body(new Vector3(7f, -20f, 1f));
		resetter.gameObject.SendMessage("OnTriggerEnter", body);
		// A body that is no car goes to (0, 2, 0), whatever its position.
		Assert.True(body.transform.position == new Vector3(0f, 2f, 0f));

		Collider debris = Body(Vector3.zero);
		debris.gameObject.layer = 8;
		resetter.gameObject.SendMessage("OnTriggerEnter", debris);
		// Layer 8 objects still exist at 1.9 s and are gone by 2.1 s, so they are destroyed about
		// 2 s after entering.
		Setup.Frames(19, 0.1f);
		Assert.True(debris.gameObject);
		Setup.Frames(2, 0.1f);
		Assert.True(debris.gameObject == null);
	}

	[Fact]
	public void MoverShuttlesWithPausesAndRotatorTurnsEachFrame()
	{
		Engine.Clear();
		GameObject platform = new GameObject("Platform");
		platform.AddComponent<Rigidbody>();
		Mover mover = platform.AddComponent<Mover>();
		mover.Speed = 10f;
		mover.WaitTime = 0.5f;
		// 2 units at speed 10 take 0.2 s, and each end has a 0.5 s pause.
		mover.LocationTo = new Vector3(0f, 0f, 2f);
		GameObject spinner = new GameObject("Spinner");
		spinner.AddComponent<Rigidbody>();
		spinner.AddComponent<Rotator>().Speed = 10f;

		Setup.Frames(2, 0.1f);
		// The rotator turns 10° per frame, not per second: two frames of 0.1 s give 20°.
		Assert.True(spinner.transform.forward == Quaternion.AngleAxis(20f, Vector3.down) * Vector3.forward);
		Setup.Frames(1, 0.1f);
		// After 0.3 s, the platform has reached its end.
		Assert.True(platform.transform.position == new Vector3(0f, 0f, 2f));
		Setup.Frames(4, 0.1f);
		// At 0.7 s, it is still in its pause.
		Assert.True(platform.transform.position == new Vector3(0f, 0f, 2f));
		Setup.Frames(5, 0.1f);
		// By 1.2 s, the pause is over and the platform is back at the start.
		Assert.True(platform.transform.position == Vector3.zero);
	}

	[Fact]
	public void StickyObjectJoinsOneCarOnce()
	{
		Engine.Clear();
		GameObject sticky = new GameObject("Sticky");
		sticky.AddComponent<StickyObject>();
		sticky.SendMessage("OnCollisionEnter", new Collision(Body(Vector3.zero)));
		// A body without a Car gets no joint.
		Assert.Empty(sticky.GetComponents<FixedJoint>());

		Collider car = Body(Vector3.zero);
		car.gameObject.AddComponent<Car>();
		sticky.SendMessage("OnCollisionEnter", new Collision(car));
		sticky.SendMessage("OnCollisionEnter", new Collision(car));
		// The second hit from the same car adds no second joint, and the joint gets a break torque
		// of 100 instead of the stub's infinity.
		FixedJoint joint = Assert.Single(sticky.GetComponents<FixedJoint>());
		Assert.Same(car.attachedRigidbody, joint.connectedBody);
		Assert.Equal(100f, joint.breakTorque);
	}

	[Fact]
	public void BillboardFacesLikeTheCameraAndHoverKeepsItsOffset()
	{
		Engine.Clear();
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.transform.rotation = Quaternion.Euler(40f, 60f, 0f);
		GameObject sign = new GameObject("Sign");
		sign.AddComponent<Billboard>();
		GameObject parent = new GameObject("Parent"), hover = new GameObject("Hover");
		hover.transform.SetParent(parent.transform);
		hover.AddComponent<Hover>().Offset = new Vector3(0f, 2f, 0f);
		parent.transform.position = new Vector3(3f, 0f, 1f);
		parent.transform.rotation = Quaternion.Euler(0f, 0f, 90f);

		Setup.Frames(1);
		// After one frame, the sign takes the camera's rotation, matching both forward and up.
		Assert.True(sign.transform.forward == camera.transform.forward);
		Assert.True(sign.transform.rotation * Vector3.up == camera.transform.rotation * Vector3.up);
		// Hover sits at the parent's position plus its offset in world axes, so the parent's 90°
		// roll doesn't turn the offset.
		Assert.True(hover.transform.position == new Vector3(3f, 2f, 1f));
	}
}
