/*
 * One pooled falling block. StageManager starts its fall and, in some patterns, a sideways drift,
 * each a coroutine moving it per fixed step at depth 95. FixedUpdate returns it to the pool below
 * y -7, BeautifulInvisible fades it at game end, and touching Circle.instance's object ends the
 * game.
 */
using UnityEngine;
using System.Collections;

public class square : MonoBehaviour {

	public TrailRenderer trail;

	public SpriteRenderer sprite;

	void FixedUpdate () {
		if (transform.position.y < -7 ) {
			StopAllCoroutines();
			StageManager.instance.GoInvisible(this);
		}
	}

	IEnumerator BeautifulInvisible () {

		yield return new WaitForSeconds(0.5f);

		// 40 steps of 0.025 take alpha from 0.975 down to 0.
		for (int i = 1 ; i <= 40 ; ++i) {
			sprite.color = new Color(1, 1, 1, 1-0.025f*i);

			yield return new WaitForFixedUpdate();
		}





		StageManager.instance.GoInvisible(this);
	}





	public void GoNemoDown (int nemoDownType) {
		// Type 2 picks 0 or 1 at random; 0 falls 0.15 per step, any other value falls in steps.
		int downType = nemoDownType == 2 ? Random.Range(0, 2) : nemoDownType;

		if (downType == 0) {
			StartCoroutine("NemoDown");
		} else {
			StartCoroutine("NemoDown2");
		}
	}

	IEnumerator NemoDown () {
		while (true) {
			transform.position = new Vector3(transform.position.x, transform.position.y - 0.15f, 95);
			yield return new WaitForFixedUpdate();
		}
	}	

	IEnumerator NemoDown2 () {
		// A random lead-in of 0 to 14 moves of 0.25 puts squares out of step with each other; then
		// each cycle pauses 10 steps and drops 3.75 over 15.
		int leadInSteps = Random.Range(0, 15);
		for (int i = 0; i < leadInSteps; ++i) {
			transform.position = new Vector3(transform.position.x, transform.position.y - 0.25f, 95);
			yield return new WaitForFixedUpdate();
		}

		while (true) {
			for (int i = 0; i < 10 ; ++i) {
				yield return new WaitForFixedUpdate();
			}

			for (int i = 0; i < 15; ++i) {
				transform.position = new Vector3(transform.position.x, transform.position.y - 0.25f, 95);
				yield return new WaitForFixedUpdate();
			}
		}
	}



	public IEnumerator NemoSide3 () {
		// Integers -2 to 2, so the drift is between -0.05 and 0.05 per step and can be zero.
		float moveX = Random.Range(-2, 3) * 0.025f;

		while (true) {
			transform.position = new Vector3(transform.position.x + moveX, transform.position.y, 95);
			yield return new WaitForFixedUpdate();
		}
	}

	public IEnumerator NemoSide1 () {
		// Unlike the other drifts, this always moves 0.025 per step, left or right.
		bool goLeft = Random.Range(0, 2) == 0;

		while (true) {
			if (goLeft) {
				transform.position = new Vector3(transform.position.x - 0.025f, transform.position.y, 95);
			} else {
				transform.position = new Vector3(transform.position.x + 0.025f, transform.position.y, 95);
			}
			yield return new WaitForFixedUpdate();
		}		
	}

	public IEnumerator NemoSide2 () {
		// -0.025, 0 or 0.025 per step.
		float moveX = Random.Range(-1, 2) * 0.025f;

		while (true) {
			transform.position = new Vector3(transform.position.x + moveX, transform.position.y, 95);
			yield return new WaitForFixedUpdate();
		}		
	}


    public void OnTriggerEnter2D (Collider2D cs) {
    	if (cs.gameObject == Circle.instance.gameObject) {
    		// gameEnd lets only the first touch start EndGame.
    		if (!StageManager.instance.gameEnd) {
    			StageManager.instance.EndGame();
    		}
    	}
    }


}
