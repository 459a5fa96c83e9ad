/*
 * Clamps a panel's horizontal clip offset each frame, so scrolling stays within the panel's width
 * beyond the visible screen. It also moves the panel opposite to the offset.
 */
using UnityEngine;

public class CSPanelInRange : MonoBehaviour {
	
	public UIRoot uiRoot;
	
	private UIPanel panel;
	
	private void Start() {
		panel = GetComponent<UIPanel>();
	}
	
	private void LateUpdate() {
		Vector4 range = panel.clipRange;
		float x = range.x;
		
		// Visible width in UI units, computed with integer arithmetic; for example, 720 high on
		// 1280x720 gives 1280, so a 1600-wide panel may shift between -160 and 160.
		float width = uiRoot.activeHeight * Screen.width / Screen.height;
		float panelWidth = panel.clipRange.z;
		if(width > panelWidth) {
			panelWidth = width;
		}
		
		float minX = -(panelWidth - width) / 2f;
		float maxX = -minX;
		
		if(x < minX) {
			range.x = minX;
			panel.clipRange = range;
			panel.transform.localPosition = new Vector3(-minX, 32, 0);
		} else if(x > maxX) {
			range.x = maxX;
			panel.clipRange = range;
			panel.transform.localPosition = new Vector3(-maxX, 32, 0);
		}
	}
}
