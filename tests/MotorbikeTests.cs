using System.Collections.Generic;
using System.Reflection;
using RALNEVAN.OneClickMotorbikeCreator;
using UnityEngine;
using Xunit;

public class MotorbikeTests
{
	MotorbikeController bike;
	WheelCollider front, back;

	void Build()
	{
		Host.Reset();
		new MotorbikeScene().Build();
		bike = GameObject.Find("Motorbike").GetComponent<MotorbikeController>();
		front = bike.transform.Find("WheelCollider0").GetComponent<WheelCollider>();
		back = bike.transform.Find("WheelCollider1").GetComponent<WheelCollider>();
	}

	void Ride(int frames, params string[] held)
	{
		for (int i = 0; i < frames; i++)
		{
			Input.SetFrame(held, new Dictionary<string, float>(), Vector3.zero);
			Host.Frame(1f / 60f);
		}
	}

	// The controller's own state, read where a rider only hears or feels it.
	T Get<T>(string field) { return (T)Field(field).GetValue(bike); }
	/// <summary>
	/// The fields are looked up as private instance fields by name, so each name must match the
	/// controller's field exactly.
	/// </summary>
	FieldInfo Field(string name) { return typeof(MotorbikeController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance); }
	float Forward { get { return Vector3.Dot(bike.GetComponent<Rigidbody>().velocity, bike.transform.forward); } }

	void RideUntil(System.Func<bool> done, params string[] held)
	{
		// The condition is checked before each frame, so one already true rides no frame, and
		// after at most 1200 frames (20 s) the assert fails.
		for (int i = 0; i < 1200 && !done(); i++) Ride(1, held);
		Assert.True(done());
	}

	[Fact]
	public void Riding_AccelDrivesTheRearWheel_BrakeStopsThenReverses_IdleHolds()
	{
		Build();
		// With a second of no input the bike stays at z 0, both brakes hold at 1000, and the rear
		// wheel keeps some motor torque.
		Ride(60);
		Assert.Equal(0, bike.transform.position.z);
		Assert.True(back.motorTorque > 0 && back.brakeTorque == 1000 && front.brakeTorque == 1000);

		Ride(1, "Accel");
		// Acceleration grows by 400 a second: one frame gives 400/60, and 16 frames (about 106.7)
		// are capped at 100.
		Assert.Equal(400f / 60, Get<float>("actualAcceleration"), 3);
		Ride(15, "Accel");
		Assert.Equal(100, Get<float>("actualAcceleration"));
		Ride(44, "Accel");
		// Only the rear wheel drives: the front has no torque and neither wheel brakes.
		Assert.True(bike.Speed > 10 && Forward > 0 && back.rpm > 0 && Get<float>("wantedRPM") > 0);
		Assert.True(back.motorTorque > 0 && back.brakeTorque == 0 && front.motorTorque == 0);

		Ride(1, "Brake");
		// Brake makes acceleration negative and puts 8000 on both wheels. Once the gear reaches 0,
		// holding it backs the bike up with the rear wheel turning backward.
		Assert.True(Get<float>("actualAcceleration") < 0 && back.brakeTorque == 8000 && front.brakeTorque == 8000);
		RideUntil(() => Get<int>("actualGear") == 0, "Brake");
		Ride(30, "Brake");
		Assert.True(Forward < 0 && back.rpm < 0);
	}

	[Fact]
	public void Steering_KeysOrJoystickTurnTheFrontWheel_LessAsSpeedGrows_TheHandlebarFollows()
	{
		Build();
		Ride(1, "Left");
		Assert.Equal(-1, bike.Steer);
		// Full left steers the front wheel to -30 and leaves the rear straight, and the handlebar
		// shows the same angle a frame later.
		Assert.Equal(-30, front.steerAngle);
		Assert.Equal(0, back.steerAngle);
		Ride(1, "Left");
		Assert.Equal(-30, Mathf.DeltaAngle(0, bike.bikeSteer.localEulerAngles.y), 3);
		// A touch at 300,144 steers full right, the opposite way to the left key.
		Input.SetFrame(new string[0], new Dictionary<string, float>(), Vector3.zero, new[] { new Touch { position = new Vector2(300, 144) } });
		Host.Frame(1f / 60f);
		Assert.Equal(30, front.steerAngle);

		RideUntil(() => bike.Speed > 60, "Accel", "Right");
		// Past speed 60 the angle is 30 / (Speed / 30), which at speed 90 is 10, and with Accel
		// alone it returns to 0.
		Assert.Equal(30 / (bike.Speed / 30), front.steerAngle, 3);
		Ride(1, "Accel");
		Assert.Equal(0, front.steerAngle);
	}

	[Fact]
	public void Gears_GoUpOnHighRevsOnceASecond_AndDownOnLowRevsToFirst()
	{
		Build();
		List<float> ups = new List<float>();
		// Each change in 15 s of Accel must be up by one, from revs above 4000 at speed above 10.
		// Four changes play four sounds, at least a second apart.
		for (int i = 0; i < 900; i++)
		{
			int gear = Get<int>("actualGear");
			float revs = Get<float>("engineRPM");
			Ride(1, "Accel");
			if (Get<int>("actualGear") == gear) continue;
			Assert.Equal(gear + 1, Get<int>("actualGear"));
			Assert.True(revs > 4000 && bike.Speed > 10);
			ups.Add(Time.time);
		}
		Assert.Equal(4, ups.Count);
		Assert.Equal(4, bike.gearChangeSound.played.Count);
		for (int i = 1; i < ups.Count; i++) Assert.True(ups[i] - ups[i - 1] >= 1);

		// Coasting for 15 s, each change must be down by one from revs under 1500, ending in first
		// gear.
		for (int i = 0; i < 900; i++)
		{
			int gear = Get<int>("actualGear");
			float revs = Get<float>("engineRPM");
			Ride(1);
			if (Get<int>("actualGear") != gear) Assert.True(revs < 1500 && Get<int>("actualGear") == gear - 1);
		}
		Assert.Equal(1, Get<int>("actualGear"));
	}

	[Fact]
	public void Engine_EasesTowardWheelRevsTimesRatio_DropsUnderItsLimit_TorqueFromTheTable()
	{
		Build();
		RideUntil(() => Get<int>("actualGear") == 5 && bike.Speed > 200, "Accel");
		float before = Get<float>("engineRPM");
		Ride(1, "Accel");
		// In fifth gear the ratio is 3: each frame keeps 95% of the revs and adds 5% of rear rpm *
		// 3.
		Assert.Equal(before * .95f + .05f * back.rpm * 3, Get<float>("engineRPM"), 1);
		bool dropped = false;
		for (int i = 0; i < 300; i++)
		{
			Ride(1, "Accel");
			float revs = Get<float>("engineRPM");
			Assert.True(revs <= bike.engineLimit);
			// At the limit the revs fall back to 500 under it, and they never pass it.
			dropped |= revs == bike.engineLimit - 500;
			// The table cell is the revs divided by the step, truncated, and the torque is power *
			// ratio * that factor.
			float factor = BasicDefines.gearToEnginePerformanceHash[(int)(revs / BasicDefines.gearToEnginePerformanceHashStep)];
			Assert.Equal(bike.enginePower * 3 * factor, Get<float>("actualTorque"), 3);
		}
		Assert.True(dropped);

		// Past the table's last step (with a higher limit) the last factor is used.
		Build();
		// A limit of 9000 and revs of 8000 index past the table, and Debug.Messages stays empty.
		bike.engineLimit = 9000;
		Field("engineRPM").SetValue(bike, 8000f);
		Ride(1, "Accel");
		Assert.True(Get<float>("engineRPM") > 7000);
		float last = BasicDefines.gearToEnginePerformanceHash[BasicDefines.gearToEnginePerformanceHash.Length - 1];
		Assert.Equal(bike.enginePower * Get<float[]>("gearList")[Get<int>("actualGear")] * last, Get<float>("actualTorque"));
		Assert.Empty(Debug.Messages);
	}

	[Fact]
	public void Turbo_SpendsForTorqueAndWheelie_RecoversPast20BeforeReuse()
	{
		Build();
		RideUntil(() => Get<int>("actualGear") > 1 && bike.Speed > 60, "Accel");
		// Once in a gear above first past speed 60, half a second of LeftShift spends power, sets
		// torque to 150, plays the turbo sound and lifts the front, which shows as a negative
		// pitch of MainBody.
		Ride(30, "Accel", "LeftShift");
		Assert.True(Get<float>("powerShift") < 100 && Get<float>("curTorque") == 150 && bike.turboSound.isPlaying);
		Assert.True(Get<float>("actualWheelie") > 0 && Mathf.DeltaAngle(0, bike.MainBody.localEulerAngles.x) < 0);

		// When the power runs out, shifting ends and torque returns to enginePower. Holding the
		// key does nothing for a second, and turbo resumes only with power near 20.
		RideUntil(() => !Get<bool>("shifting"), "Accel", "LeftShift");
		Assert.False(Get<bool>("changeGear"));
		Assert.Equal(bike.enginePower, Get<float>("curTorque"));
		Ride(60, "Accel", "LeftShift");
		Assert.False(Get<bool>("shifting"));
		RideUntil(() => Get<bool>("shifting"), "Accel", "LeftShift");
		Assert.InRange(Get<float>("powerShift"), 19.5f, 20.5f);

		// Without the key, power recovers past 20, the wheelie returns to 0 and the turbo sound
		// stops.
		Ride(120, "Accel");
		Assert.True(Get<float>("powerShift") > 20 && Get<float>("actualWheelie") == 0 && !bike.turboSound.isPlaying);
	}

	[Fact]
	public void Sound_PitchIsOneAtIdleAndRisesWithRevs_VolumeStaysUnderATenth()
	{
		Build();
		AudioSource engine = bike.GetComponent<AudioSource>();
		Ride(1);
		// Pitch is 1 at idle and 1 + (rpm - 700) / 3300 above it, never under 1, so 4000 revs give
		// 2.
		Assert.Equal(1, engine.pitch);
		for (int i = 0; i < 200; i++)
		{
			Ride(1, "Accel");
			Assert.Equal(System.Math.Max(1, 1 + (Get<float>("engineRPM") - 700) / 3300), engine.pitch, 4);
			Assert.True(engine.volume <= 0.1f);
		}
		Assert.True(engine.pitch > 2);
	}

	[Fact]
	public void Crash_SwapsWheelColliders_FreesTheBody_StopsTheCamera_PlaysOnImpact()
	{
		Build();
		Ride(30, "Accel");
		Assert.True(bike.GetCameraUpdateAllowed() && bike.GetIsGrounded());
		// Setting CrashState swaps to the wheels' own colliders, frees rotation, resets the centre
		// of mass and stops the camera. Steering is then 0, and the crash sound waits for the
		// landing two frames later.
		bike.CrashState = true;
		Ride(1, "Accel", "Left");
		Rigidbody body = bike.GetComponent<Rigidbody>();
		Assert.True(!front.enabled && !back.enabled && bike.frontWheel.GetComponent<Collider>().enabled && bike.backWheel.GetComponent<Collider>().enabled);
		Assert.True(body.constraints == RigidbodyConstraints.None && body.centerOfMass == Vector3.zero);
		Assert.False(bike.GetCameraUpdateAllowed());
		Assert.Equal(0, bike.Steer);
		Assert.Empty(bike.crashingSound.played);
		Ride(2);
		Assert.NotEmpty(bike.crashingSound.played);
	}
}
