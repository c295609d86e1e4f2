/*
 * Builds the road as a chain of pooled section objects. Each new section is placed at the previous
 * one's attachment point and numbered in order, and every specialSectionEvery-th section after the
 * first comes from a separate special pool. ChangeSection follows GameManager's lanes-crossed
 * count: it returns the section five behind to the pool and appends a fresh one ahead. The first
 * phase of a retry resets the attachment point and counter, and FreeAllSections empties the list
 * so the road can be rebuilt from number zero.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SectionManager : MonoBehaviour {
	public GameObject[] sectionPrefabs;
	public GameObject[] specialSectionPrefabs;

	public int specialSectionEvery;
	public int lastCoin;

	/// <summary>
	/// Sections are only appended, so the list stays in ascending sectionNumber order even after
	/// removals.
	/// </summary>
	private List<BP_Section> sectionList = new List<BP_Section>();
	/// <summary>
	/// World position where the next section starts; each successful CreateSection moves it to the
	/// spawned section's attachment point.
	/// </summary>
	private Vector3 latestAttachmentPoint;
	private ObjectRecycler sectionRecycler;
	private SingleRecycler specialRecycler;
	/// <summary>
	/// Number for the next spawned section; it also decides when a special section is due.
	/// </summary>
	private int sectionNumber;

	private static SectionManager _instance;
	public static SectionManager instance {
		get {
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<SectionManager>();
			}

			return _instance;
		}
	}

	public void Awake(){
		GameManager.instance.onRetryGame += OnRetryGame;

		// Overwrites any inspector value with the configured spacing of special sections.
		specialSectionEvery = Constants.GAMEPLAY_SPECIALSECTIONS_NTH;


		if(sectionList.Count > 0)
			sectionList.Clear();

		sectionRecycler = new ObjectRecycler(sectionPrefabs, 7, null);
		specialRecycler = new SingleRecycler(specialSectionPrefabs);

	}

	/// <summary>
	/// Runs on the first retry phase (doneLoading false), so the next CreateSection starts again at
	/// the world origin with number 0.
	/// </summary>
	private void OnRetryGame (bool doneLoading) {
		if(!doneLoading){
			latestAttachmentPoint = Vector3.zero;
			sectionNumber = 0;
		}
	}

	public BP_Section currentSection {
		get {
			// The list must hold a section whose number equals lanesCrossed, because First throws
			// when nothing matches.
			return sectionList.Where(item => item.sectionNumber == GameManager.instance.lanesCrossed).First();
		}
	}

	public BP_Section[] allSections {
		get {
			// Active sections flagged as former revive lanes, leaving out the section the player
			// is on now.
			return sectionList.Where(item => item.gameObject.activeSelf 
				&& item.wasUsedAsReviveLane
				&& !(item.sectionNumber == GameManager.instance.lanesCrossed))
													.ToArray();
		}
	}

	public void CreateSection () {
		GameObject prefabObj = null;
		// specialSectionEvery must be nonzero or the modulo throws. Example with 10: sections 10,
		// 20 and 30 are special; 0 also divides evenly but is excluded below, so the road never
		// opens with a special section.
		bool specialSection = sectionNumber % specialSectionEvery == 0;

		if(specialSection && sectionNumber > 0){
			prefabObj = specialRecycler.nextRandomFree;
		}else{
			prefabObj = sectionRecycler.nextFree;
		}

		// If no object is returned, the spawn is abandoned before any state changes, so
		// sectionNumber and the attachment point stay as they were.
		if(prefabObj == null){
			Debug.LogError("GameObject = null!");
			return;
		}
		
		BP_Section spawnedSection = prefabObj.GetComponent<BP_Section>();
		// The section is moved first, so attachmentPoint.position is read only after the move.
		spawnedSection.transform.position = latestAttachmentPoint;

		latestAttachmentPoint = spawnedSection.attachmentPoint.position;
		spawnedSection.SetSectionNumber(sectionNumber);

		spawnedSection.OnSpawnSection();

		sectionList.Add(spawnedSection);
		sectionNumber ++;
	}

	public void ChangeSection () {
		// Example: with lanesCrossed 8, the section numbered 3 is removed; FirstOrDefault gives
		// null when that number is already gone.
		BP_Section sectionToRemove = sectionList.Where(item => item.sectionNumber == GameManager.instance.lanesCrossed -5 ).FirstOrDefault();

		if(sectionToRemove != null){
			sectionRecycler.FreeObject(sectionToRemove.gameObject);
			sectionToRemove.OnDespawnSection();
			
			for (int i = 0; i < sectionList.Count; i++)
			{
				if(sectionList[i] == sectionToRemove){
					sectionList.RemoveAt(i);
				}
			}
		}
		
		// No new section is appended until more than one lane has been crossed.
		if(GameManager.instance.lanesCrossed > 1){
			CreateSection();
		}
	}

	public void FreeAllSections () {
		// The active sections are freed, then the whole old road leaves sectionList.
		var activeSections = sectionList.Where(item => item.gameObject.activeSelf == true).ToArray();

		for (int i = 0; i < activeSections.Length; i++)
		{
			activeSections[i].OnDespawnSection();
			sectionRecycler.FreeObject(activeSections[i].gameObject);
		}
		sectionList.Clear();
	}

	/// <summary>
	/// Calls CheckForPreviousRespawnLane on each section returned by allSections.
	/// </summary>
	public void InitializePreviousReviveLanes () {
		var reviveSections = allSections;
		for (int i = 0; i < reviveSections.Length; i++)
		{
			reviveSections[i].CheckForPreviousRespawnLane();
		}
	}

}
