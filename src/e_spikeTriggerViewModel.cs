/*
 * Moves a group of spike colliders through a repeating cycle: stay up, move down, stay down, move
 * up. The cycle is keyed to the shared e_timeManagerViewModel clock plus a per-instance offset.
 * FixedUpdate takes the time modulo the cycle length, and UpdateStartUp picks the phase and places
 * the spikes. A Platformer_InitializeRound state change snaps them back to their starting
 * position.
 */
using UnityEngine;

public class e_spikeTriggerViewModel : MonoBehaviour {
    public bool startDown;
    public float offset;
    public float deltaMove = 0.3f;
    public float waitUp = 2;// time it kkeps the spike up not moving
    public float waitDown = 2;// time it kkeps the spike down not moving

    public CircleCollider2D[] spikes;
 

    SpikeTriggerState sts;
    float totalTime;
		
	Vector3 upLocalPos = Vector3.zero;
	Vector3 downLocalPos = Vector3.zero;

	/// <summary>
	/// Colliders turn off once the spikes are more than 60% of the way down, so they stop hurting
	/// before fully hidden.
	/// </summary>
	private float turnCollidersBackOnTreshold = 0.6f;

	private void MakeAllUp(){

		if (spikes != null) {
			for (int i = 0; i < spikes.Length; i++) {
				spikes [i].enabled = true;
				spikes [i].transform.localPosition = upLocalPos;
			}
		}

		sts = SpikeTriggerState.Up;
	}

	private void MakeAllDown(){

		if (spikes != null) {
			for (int i = 0; i < spikes.Length; i++) {
				spikes [i].enabled = false;
				spikes [i].transform.localPosition = downLocalPos;
			}
		}

		sts = SpikeTriggerState.Down;
	}

	private void MakeUpToDownFromRatio(float ratio){

		Vector3 lerpedPos = Vector3.Lerp (upLocalPos, downLocalPos, ratio);
		if (spikes != null) {
			for (int i = 0; i < spikes.Length; i++) {
				if (ratio > turnCollidersBackOnTreshold) {
					spikes [i].enabled = false;
				} else {
					spikes [i].enabled = true;
				}
				spikes [i].transform.localPosition = lerpedPos;
			}
		}
	}

	// Use this for initialization
	void Start () {

		downLocalPos = Vector3.down*GameData.squareWidth;
		// With the defaults, one cycle lasts 2 + 0.3 + 2 + 0.3 = 4.6 seconds.
		totalTime = waitUp + deltaMove + waitDown + deltaMove;

		if (startDown) {
			// Shifting by waitUp + deltaMove puts time 0 at the start of the down-wait phase,
			// matching the spikes placed down here.
			offset += waitUp + deltaMove;
			MakeAllDown ();
		} else {
			MakeAllUp ();
		}

	}


	void OnEnable(){
		Messenger.AddListener<GameState> (Message.OnGameStateChanged, OnGameStateChanged);
	}

	void OnDisable(){
		Messenger.RemoveListener<GameState> (Message.OnGameStateChanged, OnGameStateChanged);
	}


	private void OnGameStateChanged(GameState gs){
		if (gs == GameState.Platformer_InitializeRound) {
			if (startDown) {
				MakeAllDown ();
			} else {
				MakeAllUp ();
			}
		}
	}




	void FixedUpdate () {

		float fullT= e_timeManagerViewModel.currentTime;
		fullT += offset;
		// Example with defaults and offset 0: a clock of 5.0 gives t = 0.4, which is in the
		// stay-up phase.
		float t = fullT % totalTime;

		UpdateStartUp (t);
	}

	void UpdateStartUp(float t){

		// Stay Up
		if( t < waitUp && sts != SpikeTriggerState.Up)
		{
			// Both stay phases act only when the state differs, so positions are set once per
			// phase and not every step.
			MakeAllUp ();
		}
		else
		// Moviing Down
		if(t >= waitUp && t < waitUp + deltaMove)
		{
			sts = SpikeTriggerState.MovingDown;
			float ratio = t-waitUp;
			ratio = Mathf.Clamp01 (ratio / deltaMove);
			MakeUpToDownFromRatio (ratio);
		}
		else
		// Stay Down
		if(t >= (waitUp+deltaMove) && t < (waitUp+deltaMove)+waitDown && sts!=SpikeTriggerState.Down)
		{
			MakeAllDown ();
		}
		else
		// Moviing Up
		if(t >= (waitUp+deltaMove+waitDown)&& t < totalTime)
		{
			sts = SpikeTriggerState.MovingUp;
			float ratio = t-(waitUp+deltaMove+waitDown);
			ratio = Mathf.Clamp01 (ratio / deltaMove);
			// Passing 1 - ratio runs the same up-to-down interpolation backwards.
			MakeUpToDownFromRatio (1 - ratio);
		}
	}

}
