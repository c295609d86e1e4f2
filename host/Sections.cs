// The special sections of "World" (every 10th): a river crossed on stepping stones, a row of
// stompers, a shootout across the road. Each has an animated border.
using UnityEngine;

static partial class Scenes {

	static GameObject[] SpecialSections () {
		return new[] { River(), Stompers(), Shootout() };
	}

	/// <summary>
	/// A special section `length` long (the shared section geometry): the sidewalk at its start
	/// and a border; with ground on its whole length unless it says otherwise.
	/// </summary>
	static BP_Section Special (string name, float length, bool ground = true) {
		BP_Section s = Section(name, length);
		Transform t = s.transform;
		s.isSpecial = true;
		s.originPoint = Make.Obj("OriginPoint", t).transform;
		float groundLength = ground ? length : 2;
		Make.Box(Make.Obj("Ground", t), new Vector3(0, -0.5f, groundLength / 2 - 3), new Vector3(26, 1, groundLength), false, 9);
		Section_Part_Border border = Make.Obj<Section_Part_Border>("Border", t, new Vector3(-12, 0, length - 3.5f));
		border.anim = Make.Anim(border.gameObject, ("nextState", "OnFinishAnimation", 1.5f));
		return s;
	}

	/// <summary>
	/// Water (layer 11, below the ground's height) from the sidewalk to the section's end, as long
	/// as the path's rows of stones (layer 9; each reaches forward from its point, so the respawn
	/// point a unit ahead of the first is on it). Seven rows, a stone to either side: at any
	/// section the path never needs more than the creator's pool of 12 stones.
	/// </summary>
	static GameObject River () {
		GameObject step = Make.Prefab("Step");
		SectionPart_Step part = step.AddComponent<SectionPart_Step>();
		part.step = step.AddComponent<MeshRenderer>();
		float size = part.xzDimension, water = 7 * size;
		Make.Box(step, new Vector3(0, -0.5f, size / 2), new Vector3(size, 1, size), false, 9);

		BP_Section s = Special("SectionRiver", water + 2, false);
		Transform t = s.transform;
		Make.Box(Make.Obj("Water", t), new Vector3(0, -0.6f, water / 2 - 1), new Vector3(26, 1, water), false, 11);

		Section_StepsCreator steps = Make.Obj<Section_StepsCreator>("Steps", t);
		steps.parentSection = s;
		steps.step = new[] { step };
		steps.maxX = 1;
		steps.maxDepth = 7;
		steps.firstStep = Make.Obj("FirstStep", t, new Vector3(0, 0, -1)).transform;

		Section_Part_Fish fish = Make.Obj<Section_Part_Fish>("Fish", t);
		fish.anim = Make.Anim(fish.gameObject, ("Jump", "OnFinishJump", 1f));
		fish.fish = Make.Obj("FishBody", fish.transform).transform;
		fish.jumpLocations = Make.Obj("JumpLocations", fish.transform).transform;
		for (int i = 0; i < 3; i++) {
			Make.Obj("JumpLocation", fish.jumpLocations, new Vector3(-10 + 10 * i, -0.1f, 2 + 3 * i));
		}
		steps.fishAnimator = fish.anim;

		s.CallOnSpawn.AddPersistentListener(steps, "OnSpawn");
		s.CallOnDespawn.AddPersistentListener(steps, "OnDespawn");
		return s.gameObject;
	}

	/// <summary>
	/// Four stompers across the road; touching one kills. Their clips: "Up" rises (state Up, then
	/// UpIdle), "Down" smashes (state Down, the smash sound, then DownIdle).
	/// </summary>
	static GameObject Stompers () {
		BP_Section s = Special("SectionStompers", 7);
		Section_Stomper stomper = s.gameObject.AddComponent<Section_Stomper>();
		stomper.parentSection = s;
		stomper.stompers = new SectionPartStomper[4];
		for (int i = 0; i < 4; i++) {
			SectionPartStomper p = Make.Obj<SectionPartStomper>("Stomper" + i, s.transform, new Vector3(-9 + 6 * i, 0, 1.5f));
			p.animator = Make.Anim(p.gameObject, ("Down", "PlaySmashSound", 0.3f));
			p.animator.AddEvent("Up", "SetState", 0, (int)SectionPartStomper.animStates.Up);
			p.animator.AddEvent("Up", "SetState", 0.6f, (int)SectionPartStomper.animStates.UpIdle);
			p.animator.AddEvent("Down", "SetState", 0, (int)SectionPartStomper.animStates.Down);
			p.animator.AddEvent("Down", "SetState", 0.6f, (int)SectionPartStomper.animStates.DownIdle);
			Make.Box(p.gameObject, new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 1.5f), true);
			p.gameObject.AddComponent<DeathCollider>();
			stomper.stompers[i] = p;
		}
		s.CallOnSpawn.AddPersistentListener(stomper, "OnSpawnStomper");
		return s.gameObject;
	}

	/// <summary>
	/// Two shooters (obstacles, layer 10) on either side fire at each other across the road; a
	/// bullet kills the hero and ends on a shooter or a wall.
	/// </summary>
	static GameObject Shootout () {
		BP_Section s = Special("SectionShootout", 8);
		Section_Part_ShootoutPerson[] p = new Section_Part_ShootoutPerson[2];
		for (int i = 0; i < 2; i++) {
			p[i] = Make.Obj<Section_Part_ShootoutPerson>("Shooter" + i, s.transform, new Vector3(i == 0 ? -11 : 11, 0, 2));
			Make.Box(p[i].gameObject, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false, 10);
			p[i].weapon = Make.Obj("Weapon", p[i].transform, new Vector3(0, 0.8f, 1.2f)).transform;
			p[i].flash = Make.Obj("Flash", p[i].weapon);
			p[i].flash.SetActive(false);
			Bullet b = Make.Obj<Bullet>("Bullet", p[i].transform);
			Make.Box(b.gameObject, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), true);
			b.parent = p[i];
			p[i].bullet = b.gameObject;
			p[i].bullet.SetActive(false);
		}
		p[0].enemies = new[] { p[1].transform };
		p[1].enemies = new[] { p[0].transform };
		return s.gameObject;
	}
}
