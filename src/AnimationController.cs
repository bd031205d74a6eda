/*
 * Drives a legacy Animation component on two layers. Every frame a looping base clip on layer 0,
 * picked by the public state index, is cross-faded in. PlayAnim starts a one-shot clip on layer 1,
 * and Update times that clip out. Clip names are cached once by initialize, so both state and the
 * index overload of PlayAnim refer to positions in the order the component enumerates its states.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

	public Animation characterAnimation;
	/// <summary>
	/// "NA" means no one-shot clip is running; Update resets to it when a clip without clamp
	/// finishes.
	/// </summary>
	private string currentAnimation = "NA";
	private string[] animationNames;
	public bool playing = false;
	private float animationTime;
	/// <summary>
	/// This is the clip length divided by the playback speed. For example, a 2 s clip at
	/// customSpeed 2 gives 1 s of real time.
	/// </summary>
	private float animationLength;
	private string animation_name = string.Empty;
	public int state = 0;
	private bool initialized = false;
	private float speed = 1;
	private float blend = 0.1f;
	private bool clamp = false;

	void Start(){
		if (!initialized) {
			initialize ();
		}
	}

	// Update is called once per frame
	void Update () {
		if (playing) {
			animationTime += Time.deltaTime;
			// Without clamp, the one-shot ends here and timing resets. With clamp, the clip time
			// is pinned to animationLength and playing stays true.
			if (animationTime >= animationLength) {
				if (!clamp) {
					animationTime = 0;
					playing = false;
					currentAnimation = "NA";
				} else {
					characterAnimation [currentAnimation].time = animationLength;
				}
			}
		}
		// This runs every frame, even while a one-shot plays; the one-shot sits on layer 1 and so
		// overrides this layer-0 clip. state must be a valid index into animationNames, or
		// indexing throws.
		animation_name = animationNames [state];
		characterAnimation [animation_name].wrapMode = WrapMode.Loop;
		characterAnimation [animation_name].layer = 0;
		characterAnimation [animation_name].speed = speed;
		characterAnimation.CrossFade (animation_name, blend);
	}

	public void PlayAnim(string name, float customSpeed = 1, float blendChosen = 0f){
		characterAnimation.Stop ();
		// PlayAnim can be called before Start, so the name cache is built here if it is still
		// missing.
		if (!initialized) {
			initialize ();
		}
		characterAnimation [name].layer = 1;
		characterAnimation [name].speed = customSpeed;
		if (clamp) {
			characterAnimation [name].wrapMode = WrapMode.ClampForever;
		} else {
			characterAnimation [name].wrapMode = WrapMode.Once;
		}
		animationTime = 0;
		// A customSpeed of 0 gives an infinite length, so the clip never times out in Update.
		animationLength = characterAnimation [name].length / customSpeed;
		currentAnimation = name;
		characterAnimation.CrossFade (name, blendChosen);
		playing = true;
	}

	public void PlayAnim(int index, float customSpeed = 1, float blendChosen = 0f){
		PlayAnim (animationNames[index], customSpeed, blendChosen);
	}

	private void initialize(){
		int count = this.characterAnimation.GetClipCount ();
		animationNames = new string[count];
		int counter = 0;
		// Names are stored in the component's enumeration order. The array is sized by
		// GetClipCount.
		foreach (AnimationState state in characterAnimation) {
			animationNames.SetValue (state.name, counter);
			counter++;
		}
		initialized = true;
	}
}
