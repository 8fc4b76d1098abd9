using UnityEngine;

/// <summary>
/// Types text into the SpriteText below this object, one character every secondsPerChar seconds
/// of game time. Start begins again from an empty line; Stop halts it where it is. A line typed to
/// its end tells the Dialog above it (NextConversation), so the next click goes on.
/// </summary>
public class Typewriter : MonoBehaviour {
	
	public string text = string.Empty;
	public float secondsPerChar = 0.03f;
	
	protected SpriteText spriteText;
	protected int charsShown;
	protected float timeSinceChar;
	protected bool isTyping;
	
	public void Start() {
		spriteText = GetComponentInChildren<SpriteText>();
		charsShown = 0;
		timeSinceChar = 0f;
		spriteText.Text = string.Empty;
		isTyping = true;
	}
	
	public void Stop() {
		isTyping = false;
	}
	
	void Update() {
		if(!isTyping) {
			return;
		}
		
		timeSinceChar += Time.deltaTime;
		int charsBefore = charsShown;
		while(timeSinceChar >= secondsPerChar && charsShown < text.Length) {
			timeSinceChar -= secondsPerChar;
			charsShown++;
		}
		
		if(charsShown != charsBefore) {
			spriteText.Text = text.Substring(0, charsShown);
		}
		
		if(charsShown >= text.Length) {
			isTyping = false;
			transform.parent.SendMessage("NextConversation");
		}
	}
}
