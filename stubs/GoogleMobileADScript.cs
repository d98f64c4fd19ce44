// Stand-in for the ad service: it shows no ad, it records what the game asked of it.
using UnityEngine;

public class GoogleMobileADScript : MonoBehaviour {
	public class Banner {
		public bool shown;
		public void Show() { shown = true; }
		public void Hide() { shown = false; }
	}
	Banner banner = new Banner();
	public int interstitials;
	public Banner GetBanner() { return banner; }
	public void ShowInterstitial() { interstitials++; }
}
