/*
 * An empty behaviour: it adds nothing to its object.
 */
using UnityEngine;

public class cGameUI : MonoBehaviour {
}
