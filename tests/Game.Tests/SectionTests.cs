// The special sections and the legacy section, in the World scene; the rules of the
// river's stepping-stone path.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SectionTests {

	static BP_Hero hero { get { return GameManager.instance.player; } }

	static void StartWorld () {
		Play.Start();
		Application.LoadLevel("World");
		Play.Do("wait 1");
	}

	/// <summary>The hero put at the point dies there, then revives on the current section.</summary>
	static void DieAtThenRevive (Vector3 point) {
		hero.transform.position = new Vector3(point.x, 0, point.z);
		Play.Until(() => hero.isDead, 1);
		GameManager.instance.RevivePlayer();
		Play.Do("wait 1");
		Assert.False(hero.isDead);
	}

	[Fact]
	public void SpecialSectionsPlayTheirParts () {
		StartWorld();
		HashSet<string> seen = new HashSet<string>();
		while (seen.Count < 3 && GameManager.instance.lanesCrossed < 300) {
			// Onto the next section's sidewalk, across its lane crosser.
			hero.transform.position = SectionManager.instance.currentSection.attachmentPoint.position - Vector3.forward * 2.75f;
			Play.Do("wait 0.1");
			BP_Section s = SectionManager.instance.currentSection;
			Assert.Equal(s.sectionNumber % 10 == 0, s.isSpecial);
			if (!s.isSpecial || !seen.Add(s.name)) {
				continue;
			}
			Section_Part_Border border = s.transform.FindChild("Border").GetComponent<Section_Part_Border>();
			Play.Until(() => border.anim.GetBool("nextState"), 3);

			if (s.transform.FindChild("Steps") != null) {
				RaycastHit hit;
				Assert.True(Physics.Raycast(new Ray(s.respawnPoint.position + Vector3.up, Vector3.down), out hit, 2, 1 << 9));
				Assert.Equal(-1, hit.collider.GetComponent<SectionPart_Step>().depth);
				Section_Part_Fish fish = s.transform.FindChild("Fish").GetComponent<Section_Part_Fish>();
				Play.Until(() => fish.anim.GetBool("Jump"), 5);
				// Water beyond the stones drowns; the revive is on the first stone, which holds.
				DieAtThenRevive(s.transform.position + new Vector3(12.2f, 0, 4));
				Assert.Equal(s.respawnPoint.position, hero.transform.position);
			}

			Section_Stomper stomper = s.GetComponent<Section_Stomper>();
			if (stomper != null) {
				bool moved = false, smashed = false;
				Play.Until(() => (moved |= stomper.stompers.Where((p, i) => Mathf.Abs(p.transform.localPosition.x + 9 - 6 * i) > 1).Any())
					& (smashed |= Play.Obj("thomperSmash") != null), 10);
				DieAtThenRevive(stomper.stompers[1].transform.position);
				Assert.All(stomper.stompers, p => Assert.False(p.gameObject.activeSelf));
				// Spawned again, then a revive there again stops them again.
				s.OnSpawnSection();
				DieAtThenRevive(stomper.stompers[1].transform.position);
				Assert.All(stomper.stompers, p => Assert.False(p.gameObject.activeSelf));
			}

			if (s.transform.FindChild("Shooter0") != null) {
				GameObject[] bullets = new[] { 0, 1 }.Select(i => s.transform.FindChild("Shooter" + i).GetComponent<Section_Part_ShootoutPerson>().bullet).ToArray();
				// A shot just fired: the hero stands in its way.
				Func<GameObject, bool> fired = b => b.activeSelf && Vector3.Distance(b.transform.position, b.transform.parent.position) < 3;
				Play.Until(() => bullets.Any(fired), 8);
				Transform bullet = bullets.First(fired).transform;
				DieAtThenRevive(bullet.position + bullet.forward * 1.5f);
				// Shots end on the other shooter or a wall, never past the walls.
				int ended = 0;
				bool[] was = new bool[2];
				for (int f = 0; f < 80; f++) {
					Play.Do("wait 0.1");
					for (int i = 0; i < 2; i++) {
						Assert.True(Mathf.Abs(bullets[i].transform.position.x) < 13.5f);
						ended += was[i] && !bullets[i].activeSelf ? 1 : 0;
						was[i] = bullets[i].activeSelf;
					}
				}
				Assert.True(ended >= 2);
			}
		}
		Assert.Equal(3, seen.Count);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StepsCreatorPathStaysInWidthKeepsTheWayBackAndEndsStraightBelow50 () {
		StartWorld();
		GameObject prefab = SectionManager.instance.specialSectionPrefabs.First(p => p.transform.FindChild("Steps") != null);
		BP_Section river = UnityEngine.Object.Instantiate(prefab).GetComponent<BP_Section>();
		river.transform.position = new Vector3(0, 0, 300);
		Section_StepsCreator creator = river.transform.FindChild("Steps").GetComponent<Section_StepsCreator>();
		bool windsAtTheEnd = false;
		foreach (int n in Enumerable.Range(11, 30).Concat(Enumerable.Range(50, 30))) {
			river.SetSectionNumber(n);
			river.OnSpawnSection();
			SectionPart_Step[] steps = Engine.ActiveObjects().Select(go => go.GetComponent<SectionPart_Step>()).Where(p => p != null).ToArray();
			ILookup<int, SectionPart_Step> rows = steps.ToLookup(p => p.depth);
			Assert.Equal(steps.Length, steps.Select(p => new Vector2(p.x, p.depth)).Distinct().Count());
			Assert.All(steps, p => Assert.InRange(p.x, -creator.maxX, creator.maxX));
			Assert.All(steps, p => Assert.InRange(p.transform.position.x, -12.5f + p.xzDimension / 2, 12.5f - p.xzDimension / 2));
			// Each row is entered from the one behind at one stone only, so no step blocks the way back.
			Assert.Single(rows[-1]);
			Assert.All(Enumerable.Range(0, creator.maxDepth - 1), d => Assert.Single(rows[d], p => rows[d - 1].Any(q => q.x == p.x)));
			RaycastHit hit;
			Assert.True(Physics.Raycast(new Ray(river.respawnPoint.position + Vector3.up, Vector3.down), out hit, 2, 1 << 9));
			Assert.Same(rows[-1].Single().gameObject, hit.collider.gameObject);
			// The last four rows: one stone each, in a line, below section 50.
			bool straightEnd = Enumerable.Range(creator.maxDepth - 5, 4).All(d => rows[d].Count() == 1 && rows[d].First().x == rows[creator.maxDepth - 5].First().x);
			Assert.True(straightEnd || n >= 50);
			windsAtTheEnd |= !straightEnd;
		}
		Assert.True(windsAtTheEnd);
		Assert.Empty(Engine.errors);
	}

	static Transform Point (float x, float z, float yaw) {
		Transform t = new GameObject("Point").transform;
		t.position = new Vector3(x, 0, z);
		t.rotation = Quaternion.Euler(0, yaw, 0);
		return t;
	}

	[Fact]
	public void LegacySectionFillsItsRowsUpToItsEndPoints () {
		StartWorld();
		BP_Section_Orig legacy = new GameObject("Legacy").AddComponent<BP_Section_Orig>();
		legacy.minMaxSpeed = new Vector2(3, 6);
		legacy.transformPointLaneR = Point(-22, 40, 90);
		legacy.endPointLaneR = Point(22, 40, 90);
		legacy.transformPointLaneL = Point(22, 42, -90);
		legacy.endPointLaneL = Point(-22, 42, -90);
		Play.Do("wait 0.02");

		BP_Vehicle[] vehicles = GameManager.instance.vehicleRecycler.getActive.Select(v => v.GetComponent<BP_Vehicle>()).ToArray();
		foreach (Transform begin in new[] { legacy.transformPointLaneR, legacy.transformPointLaneL }) {
			BP_Vehicle[] row = vehicles.Where(v => v.beginPoint == begin).OrderBy(v => Mathf.Abs(v.transform.position.x - begin.position.x)).ToArray();
			float toEnd = row[0].endPoint.position.x - begin.position.x;
			Assert.True(row.Length >= 2);
			Assert.InRange(row[0].speed, 3, 6);
			Assert.All(row, v => Assert.Equal(row[0].speed, v.speed));
			Assert.All(row, v => Assert.Equal(begin.position.z, v.transform.position.z, 2));
			Assert.All(row, v => Assert.Equal(Math.Sign(toEnd), v.direction.x));
			Assert.InRange(row[0].transform.position.x - begin.position.x, -0.5f, 0.5f);
			// Filled up to the end point: the farthest front is short of it by less than one more vehicle.
			float reach = (row.Last().frontPoint.position.x - begin.position.x) * Math.Sign(toEnd);
			Assert.InRange(reach, Mathf.Abs(toEnd) - 12.5f, Mathf.Abs(toEnd) + 0.5f);

			// The front vehicle despawned with respawn: one new vehicle, a gap behind the row's start.
			legacy.DespawnVehicle(row.Last(), true);
			BP_Vehicle[] now = GameManager.instance.vehicleRecycler.getActive.Select(v => v.GetComponent<BP_Vehicle>()).Where(v => v.beginPoint == begin).ToArray();
			BP_Vehicle rear = now.OrderBy(v => (v.transform.position.x - begin.position.x) * Math.Sign(toEnd)).First();
			Assert.Equal(row.Length, now.Length);
			Assert.Equal(begin.position.z, rear.transform.position.z, 2);
			Assert.InRange((begin.position.x - rear.transform.position.x) * Math.Sign(toEnd), 2.4f, 13f);
		}
		Assert.Empty(Engine.errors);
	}
}
