// Stand-in for NGUI, not NGUI: the panel, and a tween that records that it played.
using UnityEngine;

public class UIPanel : MonoBehaviour { }

public class TweenPosition : MonoBehaviour {
	public int played;
	public void PlayForward() { played++; }
}
