/*
 * Box that, the first time a hero enters its trigger, enables a floor collider and throws 10 to 19
 * pooled coins from its position; enabling or disabling it hides every coin under the coin holder.
 */
using UnityEngine;
using System;

public class Powerup_MysteryBox : MonoBehaviour {
	
	public GameObject[] mysteryCoinPrefab;
	public Transform mysteryBoxTransform;
	
	public Transform coinHolder;
	
	ObjectRecycler coinPool;

	public BoxCollider floorCollider;
	
	bool wasTriggered;
	
	public Animator anim;
	
	public Powerups parentController;
  
	void Awake() {
		coinPool = new ObjectRecycler(mysteryCoinPrefab, 20, coinHolder);
	}
      
	void OnEnable() {
		wasTriggered = false;
		floorCollider.enabled = false;
		anim.SetBool("isActive", true);
		
		CleanUpPool(coinPool);
	}
	
	void OnDisable() {
		CleanUpPool(coinPool);
		floorCollider.enabled = false;
	}
      
    void OnTriggerEnter(Collider col) {
    	if(wasTriggered) return;
    
    	BP_Hero hero = col.gameObject.GetComponent<BP_Hero>();
    	if(hero == null) return;
    	
    	// Mystery box triggered
    	OnMysteryCoinBox();
    	// OnTriggerBox sets wasTriggered, so later hero contacts return early.
    	OnTriggerBox();
    }
    
    
    void OnTriggerBox() {
    	SoundManager.instance.Play(SoundManager.instance.buttonClick, Vector3.zero);
    	anim.SetBool("isActive", false);
    	wasTriggered = true;
    }
    
    void OnMysteryCoinBox() {
    	floorCollider.enabled = true;
    	int amount =  UnityEngine.Random.Range(10, 20);

    	MysteryBox_Coin target;
    	for (int i = 0; i < amount; i++) {
    		target = coinPool.nextFree.GetComponent<MysteryBox_Coin>();
    		// Pool entries without a MysteryBox_Coin are skipped, so fewer coins than drawn may
    		// fly.
    		if(target == null) {
    			continue;
    		}
    		target.belongsTo = this;
    		target.Explode(mysteryBoxTransform.position);
    	}
    }
    
    void CleanUpPool(ObjectRecycler pool) {
    	// Deactivating each child of coinHolder also stops the coroutines of coins still in flight
    	// from an earlier use.
    	for (int i = 0; i < coinHolder.childCount; i++) {
    		coinHolder.GetChild(i).gameObject.SetActive(false);
    	}
    }
}
