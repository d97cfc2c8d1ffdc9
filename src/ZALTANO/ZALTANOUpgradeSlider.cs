/*
 * Derives from ZALTANOComponent; its empty Start and Update add no behaviour.
 */
using UnityEngine;
namespace ZALTANO {
public class ZALTANOUpgradeSlider : ZALTANOComponent {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
}
